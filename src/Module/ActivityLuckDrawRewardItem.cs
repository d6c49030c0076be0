/*
 * Shows one special reward box under the lucky-draw wheel, displaying the first award of its
 * definition. The panel toggles the box's highlight and claimed effect during a draw.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.Enums;
using Dalnoro.App.Utils;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class ActivityLuckDrawRewardItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Set by Init; SetSelect reads isSpecial from it, so Init must come first.
        /// </summary>
        public ActivityLuckDrawDefintion Def { get; private set; }
        public GameObject _select;
        public CommonIcon _icon;
        public GameObject _geted;
        public UILabel _labelItemName;

        public override void Awake()
        {
            _geted = transform.Find("effect").gameObject;
            _select = transform.Find("Select").gameObject;
            _labelItemName = transform.Find("ItemName").GetComponent<UILabel>();
        }

        public void Init(ActivityLuckDrawDefintion def)
        {
            if (_icon == null)
            {
                // The icon component is added on the first Init only and reused afterwards.
                _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon"));
            }
            Def = def;
            // Only the first award entry is shown, so the definition needs at least one.
            UIUtil.UpdateIconShow(_icon, def.getAwards.list[0].id, def.getAwards.list[0].type, def.getAwards.list[0].count,
                    false, _icon.gameObject);
        }

        public void SetSelect(bool isSelect)
        {
            // A box whose definition is special never shows the highlight.
            _select.SetActive(isSelect && !Def.isSpecial);
        }

        public void SetGeted(bool isGet)
        {
            _geted.SetActive(isGet);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (_icon != null)
            {
                // The tip registration is removed when hidden, and skipped before the first Init
                // has created the icon.
                TipsManager.UnRegister(_icon.gameObject);
            }
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
