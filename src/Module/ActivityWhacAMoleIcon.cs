/*
 * Shows one item reward icon with an optional effect. Awake finds and hides the Effect child. Init
 * attaches a CommonIcon to the Icon child, fills it from the ItemGetInfo with press-triggered
 * tips, and shows the effect only when isShowEffect is true.
 */
using Dalnoro.App.Property;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class ActivityWhacAMoleIcon : IGameHotFixItemInterface
    {
        private CommonIcon _icon;
        private GameObject _effectObj;
        private ItemGetInfo _info;
        private bool _isShowEffect;

        public override void Awake()
        {
            _effectObj = transform.Find("Effect").gameObject;
            _effectObj.SetActive(false);
        }

        public void Init(ItemGetInfo info, bool isShowEffect)
        {
            _info = info;
            _isShowEffect = isShowEffect;
            // The icon component is created on the first Init only. Later Init calls on a recycled
            // item refill that same icon.
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(this.transform.Find("Icon"));
            }

            UIUtil.UpdateIconShow(_icon, info.id, info.type, info.count, false, _icon.gameObject, TipsTriggerType.PRESS);
            _icon.isTrigger = true;
            _effectObj.SetActive(_isShowEffect);

        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
