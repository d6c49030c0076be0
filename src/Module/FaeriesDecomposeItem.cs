/*
 * Draws one reward cell in the decompose preview list. Init pulls the ItemGetInfo stored under the
 * key "info" in the row's extended dictionary. RefreshUI borrows a pooled icon and draws the
 * item's id, type and count on it. OnDisable gives the icon back.
 */
using Spine.Unity;
using Dalnoro.App.Cache;
using Dalnoro.App.Faeries;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class FaeriesDecomposeItem : IGameHotFixLoopItemInterface
    {
        private CommonIcon _icon;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private ItemGetInfo _info;

        public override void Awake()
        {
        }

        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // Cleared first, so a recycled cell whose row lacks "info" draws nothing instead of
            // repeating the previous item.
            _info = null;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("info", out var t_info))
            {
                _info = t_info as ItemGetInfo;
            }
        }
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (_icon!=null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }
        }

        public override void OnEnable()
        {

        }

        public override void OnItemSelected(bool flag)
        {
           
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            if (_info == null)
            {
                return;
            }
            // The icon is fetched lazily on the first refresh after enabling, and reused until
            // OnDisable drops it.
            if (_icon==null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(gameObject.transform.Find("Icon").gameObject);
            }
            UIUtil.UpdateIcon(_icon, _info.id, _info.type, _info.count, false, true, 0, null, TipsTriggerType.CLICK, 2);
        }

        public override void Start()
        {
           
        }
    }
}
