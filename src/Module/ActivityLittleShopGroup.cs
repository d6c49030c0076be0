/*
 * Fills a scrolling grid with one shop entry for each matching shop definition of an activity, and
 * shows that activity's remaining time, refreshed every second. Init stores the activity, rebuilds
 * the list through RefreshRewardList and registers the per-second timer. Entries come from a pool:
 * GetItem hands out a parked entry or instantiates a new one, and RecycleAllItem parks every used
 * entry under the hidden node. Awake must run before Init, because the grid, scroll view, prefab
 * and labels it resolves are used there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame;
using Qingame.Utils;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    public class ActivityLittleShopGroup : IGameHotFixItemInterface
    {
        private UIScrollView _sv;
        private UIGrid _grid;
        private Dalnoro.Mount.PrefabMount _prefabMount;
        private GameObject ItemPrefab;
        private UILabel _timeLabel;
        private UILabel _desLabel;
        private ActivityInfo _activityInfo;
        private Transform _hideNode;
        /// <summary>
        /// Pooled entries parked under _hideNode; GetItem always takes the one at index 0.
        /// </summary>
        private List<ActivityLittleShopItem> unUseditems = new List<ActivityLittleShopItem>();
        private List<ActivityLittleShopItem> useditems = new List<ActivityLittleShopItem>();

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<Dalnoro.Mount.PrefabMount>();
            _sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            _grid = transform.Find("Scroll View/Table").GetComponent<UIGrid>();
            ItemPrefab = _prefabMount.GetGameObject("ActivityLittleShopItem");
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _hideNode = transform.Find("HideNode");
        }

        public void Init(ActivityInfo info)
        {
            _activityInfo = info;
            RefreshRewardList(info);
            
            // Called once directly so the label is filled before the first tick. Removing before
            // adding keeps a repeated Init from registering the callback twice. OnEnable does not
            // register it again, so after a disable the label resumes updating only on the next
            // Init.
            SecondsInvoke();
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        public ActivityLittleShopItem GetItem()
        {
            ActivityLittleShopItem temp;
            if (unUseditems.Count > 0)
            {
                temp = unUseditems[0];
                temp.transform.parent = _grid.transform;
                unUseditems.Remove(temp);
                useditems.Add(temp);
                return temp;
            }
            
            temp = UnityEngine.Object.Instantiate(ItemPrefab,_grid.transform.transform).transform.AddHotfixItemComponent<ActivityLittleShopItem>();
            useditems.Add(temp);
            return temp;
        }

        public void RecycleAllItem()
        {
            // Walks backwards so removing from useditems does not shift entries not yet visited;
            // entries land in unUseditems in reverse order of use.
            for (int i = useditems.Count-1; i >= 0; i--)
            {
                var item = useditems[i];
                item.transform.parent = _hideNode;
                useditems.Remove(item);
                unUseditems.Add(item);
            }
        }

        public void RefreshRewardList(ActivityInfo info)
        {
            RecycleAllItem();
            for (int i = 0; i < info.definition.childList.Count; i++)
            {
                var shopDef = info.definition.childList[i] as ActivityShopDefinition;
                // Only children that are ActivityShopDefinition instances whose id equals the
                // activity's own id get an entry.
                if (shopDef != null && shopDef.id == info.id)
                {
                    ActivityShopItemInfo itemInfo = new ActivityShopItemInfo();
                    itemInfo.activityInfo = info;
                    itemInfo.activityDef = shopDef;
                    var item = GetItem();
                    // first marks a child whose index in childList starts a grid row. With
                    // maxPerLine 3, indexes 0, 3 and 6 give true. A maxPerLine of 0 gives false
                    // for every child and avoids a modulo by zero.
                    bool first = _grid.maxPerLine != 0 && i % _grid.maxPerLine == 0;
                    item.Init(itemInfo, first);
                }
            }
            _grid.Reposition();
            _sv.ResetPosition();
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnEnable()
        {
        }

        private void SecondsInvoke()
        {
            string timeStr = string.Empty;
            ActivityManager.GetActivityTimeDes(out timeStr, _activityInfo, true);
            _timeLabel.text = timeStr;
        }
    }
}
