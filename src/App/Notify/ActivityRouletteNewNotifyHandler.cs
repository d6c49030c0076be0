/*
 * Computes the red point for roulette activities, addressed either directly or through a parent
 * activity whose relation ids include one. GetCountById records each roulette's cost item id in
 * _itemIds as it evaluates. OnCountChange later uses that list to refresh only when one of those
 * items changes count. State, join and state-over events dispatch with the activity id, while time
 * and list events dispatch with 0. Init clears the cost list and re-subscribes each handler after
 * removing it; Destroy clears the list and removes all handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Notify
{
    public class ActivityRouletteNewNotifyHandler : ActivityNotifyHandle
    {
        /// <summary>
        /// Holds cost item ids seen by GetCountById. It is filled lazily, so item changes are
        /// ignored until a count has been requested for that roulette.
        /// </summary>
        private List<uint> _itemIds = new List<uint>();

        public ActivityRouletteNewNotifyHandler(int type) : base(type) { }
        
        public override void Init()
        {
            base.Init();
            // Clearing here drops ids from an earlier session; they are added back the next time
            // GetCountById runs.
            _itemIds.Clear();
            ActivityManager.OnStateChange -= OnStateChange;
            ActivityManager.activityRouletteHandler.OnTimeEvent -= OnTimeEvent;
            ActivityManager.OnActivityStateOver -= OnActivityStateOver;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ItemManager.OnCountChange -= OnCountChange;
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.activityRouletteHandler.OnTimeEvent += OnTimeEvent;
            ActivityManager.OnActivityStateOver += OnActivityStateOver;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ItemManager.OnCountChange += OnCountChange;
        }

        public override void Destroy()
        {
            base.Destroy();
            _itemIds.Clear();
            ActivityManager.OnStateChange -= OnStateChange;
            ActivityManager.activityRouletteHandler.OnTimeEvent -= OnTimeEvent;
            ActivityManager.OnActivityStateOver -= OnActivityStateOver;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ItemManager.OnCountChange -= OnCountChange;
        }

        private void OnCountChange(uint id, long arg2)
        {
            if (_itemIds.Contains(id))
            {
                DispatchNotifyWithId(0);
            }
        }

        private void OnJoinActivityEvent(uint id, uint subId, string type, int? arg3)
        {
            if (type == "roulette")
            {
                DispatchNotifyWithId(id);
            }
        }

        void OnTimeEvent()
        {
            DispatchNotifyWithId(0);
        }

        private void OnGetActivityListInfo()
        {
            DispatchNotifyWithId(0);
        }
        void OnActivityStateOver(ActivityInfo info)
        {
            if (info != null && info.definition.type == "roulette")
                DispatchNotifyWithId(info.id);
        }
        private void OnStateChange(uint id, string type)
        {
            if (type == "roulette")
            {
                DispatchNotifyWithId(id);
            }
        }

        public override int GetCountById(object id)
        {
            uint activityId = GetUint(id);
            if (activityId == 0) return 0;
            ActivityInfo info = ActivityManager.GetActivityInfo(activityId);
            if (info == null) return 0;
            if ((HotfixActivityOpenState)ActivityManager.GetActivityOpenState(info) == HotfixActivityOpenState.open)
            {
                ActivityInfo ri = null;
                if (info.definition.type == "roulette")
                {
                    ri = info;
                }
                else
                {
                    // A non-roulette activity uses the first related activity that is loaded and
                    // of type roulette.
                    for (int i = 0; i < info.definition.relationIds.Length; i++)
                    {
                        // A related id with no loaded info is skipped.
                        ActivityInfo r = ActivityManager.GetActivityInfo(info.definition.relationIds[i]);
                        if (r != null && r.definition.type == "roulette")
                        {
                            ri = r;
                            break;
                        }
                    }
                }
                if (ri == null) return 0;
                // The roulette itself must also be open and have at least one child definition;
                // the first child holds the cost and limit settings.
                if ((HotfixActivityOpenState)ActivityManager.GetActivityOpenState(ri) == HotfixActivityOpenState.open && ri.definition.childList.Count > 0)
                {
                    ActivityRouletteDefinition definition = ri.definition.childList[0] as ActivityRouletteDefinition;
                    // Registering the cost item here is what lets OnCountChange refresh this point
                    // later; duplicates are skipped.
                    if (!_itemIds.Contains(definition.costId))
                    {
                        _itemIds.Add(definition.costId);
                    }
                    // With a positive timesLimit, any remaining spin lights the point before the
                    // item count is consulted.
                    if (definition.timesLimit > 0 && ActivityManager.activityRouletteHandler.GetLeftTimes(ri, definition) > 0)
                    {
                        return 1;
                    }
                    // The owned count must exceed the cost strictly: with a cost of 10, holding 10
                    // gives no point and holding 11 gives one.
                    if (ItemManager.GetItemCount(definition.costId) > HotActivityRouletteDefinitionUtil.GetCostNum(definition))
                    {
                        return 1;
                    }
                }
            }
            return 0;
        }
    }
}
