/*
 * One entry in the guarantee hero scroll list. Init takes the hero id from the "id" entry of the
 * item's extended dictionary. RefreshUI attaches a pooled CommonIcon to the Icon child and draws
 * that hero unselected, and OnItemSelected forwards the highlight to the icon. OnDisable returns
 * the icon to the pool, so the next RefreshUI takes a fresh one.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroGachaSelectItem : IGameHotFixLoopItemInterface
    {
        private CommonIcon _icon;
        private HotfixCurrencyLoopBaseInfo _baseInfo;

        public uint heroId;

        public override void Awake()
        {
        }

        public override void Init(object obj)
        {
            gameObject.name = "HeroGachaSelectItem";
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // When the key is absent, heroId keeps whatever value it already had.
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.ContainsKey("id"))
            {
                heroId = (uint)_baseInfo.hotfixExtendedDict["id"];
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }
        }

        public override void OnEnable()
        {
        }

        public override void OnItemSelected(bool flag)
        {
            if (_icon != null)
            {
                _icon.isSelect = flag;
            }
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            // The icon is taken from the pool only once per enable cycle; later refreshes reuse
            // it.
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(gameObject.transform.Find("Icon").gameObject);
            }
            _icon.SetSize(85, 85);
            _icon.Init(0, heroId);
            _icon.isSelect = false;
        }

        public override void Start()
        {
        }
    }
}
