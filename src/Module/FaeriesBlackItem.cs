/*
 * A loop-list cell that shows one item reward. Init takes the list's base info and pulls an
 * ItemGetInfo from its "info" entry. RefreshUI borrows a pooled icon and draws the item's id, type
 * and count on it, and OnDisable returns that icon to the pool. Because of this, a cell that is
 * disabled and shown again gets a fresh icon on its next RefreshUI.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.App.FairArena;
using Dalnoro.App.Property;
using Dalnoro.App.Cache;

namespace Dalnoro.Module
{
    public class FaeriesBlackItem : IGameHotFixLoopItemInterface
    {
        private CommonIcon _icon;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private ItemGetInfo _info;

        public override void Awake()
        {
        }

        /// <summary>
        /// _info is cleared first so a reused cell whose data has no "info" entry does not keep the
        /// previous item.
        /// </summary>
        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            _info = null;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("info", out object info))
            {
                _info = info as ItemGetInfo;
            }
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Gives the icon back to the pool and forgets it, so the pooled icon is never held by two
        /// cells.
        /// </summary>
        public override void OnDisable()
        {
            if (_icon != null)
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

        /// <summary>
        /// Without item info it returns early and leaves any existing icon as it is. Otherwise it
        /// takes an icon from the pool only when none is held, then updates it with click-triggered
        /// tips.
        /// </summary>
        public override void RefreshUI()
        {
            if (_info == null) return;
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
            }
            UIUtil.UpdateIcon(_icon, _info.id, _info.type, _info.count, false, true, 0, null, TipsTriggerType.CLICK, 2);
        }

        public override void Start()
        {
        }
    }
}
