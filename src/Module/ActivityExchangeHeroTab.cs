/*
 * Runs one tab in the exchange panel's looping tab strip. Init unpacks the entry and the click
 * callback that ActivityExchangeHeroPanel.RefreshTabList stored under the "info" and
 * "clickCallback" keys. RefreshUI shows the entry's first required hero, taking the icon from the
 * shared cache on first use. A click reports the entry's subId and this tab's dataIndex back to
 * the panel, and the panel then highlights the tab through OnItemSelected.
 */
using System;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class ActivityExchangeHeroTab : IGameHotFixLoopItemInterface
    {
        CommonIcon heroIcon;
        ToggleButton selecter;
        public ActivityShopItemInfo info;
        public Action<uint, int> onClick;
        public override void Awake()
        {
            selecter = gameObject.GetComponent<ToggleButton>();
        }

        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo tmp = obj as HotfixCurrencyLoopBaseInfo;
            info = tmp.hotfixExtendedDict["info"] as ActivityShopItemInfo;
            onClick = tmp.hotfixExtendedDict["clickCallback"] as System.Action<uint, int>;

        }

        public override void RefreshUI()
        {
            if (heroIcon == null)
            {
                heroIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("icon").gameObject, heroIcon);
            }
            // With no required hero ids, the icon keeps whatever it showed before.
            if (info.activityDef.heroIds != null && info.activityDef.heroIds.Length > 0)
            {
                App.Property.HeroInfo m_heroInfo = new App.Property.HeroInfo();
                m_heroInfo.unitId = info.activityDef.heroIds[0];
                heroIcon.Init(m_heroInfo);
            }
        }

        public override void OnItemSelected(bool flag)
        {
            selecter.selected = flag;
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClick;
        }

        /// <summary>
        /// Returns the icon to the pool and nulls it, so the next RefreshUI fetches a fresh one.
        /// </summary>
        public override void OnDisable()
        {
            if (heroIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(heroIcon);
                heroIcon = null;
            }
            UIEventListener.Get(gameObject).onClick -= OnClick;
        }

        private void OnClick(UnityEngine.GameObject go)
        {
            onClick?.Invoke(info.activityDef.subId, dataIndex);
        }
    }
}
