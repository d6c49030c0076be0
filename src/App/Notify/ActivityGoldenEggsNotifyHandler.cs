/*
 * Flags a golden-eggs activity when the player holds its play currency, when the grand prize is
 * due, or when any random gift can be claimed. Cost item ids are learned lazily: GetCountById
 * records each activity's cost item in costList, and OnCountChange refreshes only when one of
 * those items changes. Item changes therefore trigger nothing until the count has been queried
 * once. Every event handler here dispatches id 0 rather than a specific activity id.
 */
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.App.Notify;
using Dalnoro.App.Quest;
using Dalnoro.Enums;
using System;

namespace Dalnoro.App.Notify
{
    class ActivityGoldenEggsNotifyHandler : ActivityNotifyHandle
    {
        /// <summary>
        /// Filled only by GetCountById and emptied on Init and Destroy. It never holds duplicates,
        /// because each add is guarded by Contains.
        /// </summary>
        public List<uint> costList = new List<uint>();
        public ActivityGoldenEggsNotifyHandler(int type) : base(type) { }

        public override void Init()
        {
            base.Init();
            this.costList.Clear();
            // Each handler is removed before it is added, so calling Init twice does not register
            // it twice.
            ItemManager.OnCountChange -= this.OnCountChange;
            ActivityManager.OnGetActivityAwardEvent -= this.OnGetActivityAwardEvent;
            HotfixActivityManager.activityGoldenEggsHandler.OnActivityGoldenEggsCard -= ActivityGoldenEggsCard;
            HotfixActivityManager.activityGoldenEggsHandler.OnActivityGoldenEggsReset -= ActivityGoldenEggsReset;
            ItemManager.OnCountChange += this.OnCountChange;
            ActivityManager.OnGetActivityAwardEvent += this.OnGetActivityAwardEvent;
            HotfixActivityManager.activityGoldenEggsHandler.OnActivityGoldenEggsCard += ActivityGoldenEggsCard;
            HotfixActivityManager.activityGoldenEggsHandler.OnActivityGoldenEggsReset += ActivityGoldenEggsReset;
        }

        private void ActivityGoldenEggsCard(object obj)
        {
            this.DispatchNotifyWithId(0);
        }
        private void ActivityGoldenEggsReset()
        {
            this.DispatchNotifyWithId(0);
        }

        private void OnGetActivityAwardEvent(uint arg1, uint arg2, string type)
        {
            if (type == HotfixActivityType.GoldenEggs)
            {
                this.DispatchNotifyWithId(0);
            }
        }

        /// <summary>
        /// The second argument is ignored; only whether the item id is in costList matters.
        /// </summary>
        private void OnCountChange(uint id, long arg2)
        {
            if (this.costList.Contains(id))
            {
                this.DispatchNotifyWithId(0);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            this.costList.Clear();
            ItemManager.OnCountChange -= this.OnCountChange;
            ActivityManager.OnGetActivityAwardEvent -= this.OnGetActivityAwardEvent;
            HotfixActivityManager.activityGoldenEggsHandler.OnActivityGoldenEggsCard -= ActivityGoldenEggsCard;
            HotfixActivityManager.activityGoldenEggsHandler.OnActivityGoldenEggsReset -= ActivityGoldenEggsReset;
        }

        public override int GetCountById(object id)
        {
            var activityId = GetUint(id);
            // An id that converts to 0 is treated as no activity.
            if (activityId == 0)
            {
                return 0;
            }
            var info = ActivityManager.GetActivityInfo(activityId);
            if (info == null)
            {
                return 0;
            }
            if (ActivityManager.GetActivityOpenState(info) == ActivityOpenState.Doing)
            {
                var data = HotfixActivityManager.activityGoldenEggsHandler.GetInfo(info);
                if (data != null)
                {
                    // Recording the cost item here is what lets OnCountChange react to later
                    // changes of that item.
                    if (!costList.Contains(data.costId))
                    {
                        costList.Add(data.costId);
                    }
                    //大奖游戏币足够玩
                    if (ItemManager.GetItemCount(data.costId) > 0)
                    {
                        return 1;
                    }
                    //大奖可领取
                    if (data.finalDef != null && !ActivityManager.IsGetAwardOver(info, data.finalDef))
                    {
                        // The grand prize needs a card count of at least maxCard. With maxCard 9,
                        // eight cards give no dot from this branch and nine cards do.
                        if (data.cardList.Count >= data.maxCard)
                        {
                            return 1;
                        }
                    }
                    //随机礼物可领取
                    for (int i = 0; i < data.defList.Count; i++)
                    {
                        var def = data.defList[i];
                        // Gifts already fully collected are skipped; the first remaining gift that
                        // the handler reports as claimable returns 1.
                        if (!ActivityManager.IsGetAwardOver(info, def))
                        {
                            if (HotfixActivityManager.activityGoldenEggsHandler.IsCanGet(data, def))
                                return 1;
                        }
                    }

                }
            }

            return 0;
        }
    }
}
