/*
 * Computes a 0-or-1 notify count for daily gift-pile activities and refreshes it on activity
 * events. Init subscribes to three ActivityManager events and a named push event through
 * HotfixEventUtil. Each of these filters on the DailyGiftPile type, or on a non-null ActivityInfo
 * for the push, before dispatching with the activity id. GetCountById requires an open activity of
 * that type. It then returns 1 when either the main free gift or any child pile's second free gift
 * can be claimed and has not been.
 */
using System;
using Dalnoro.App.Activity;
using Dalnoro.Enums;
using Dalnoro.Utils;

namespace Dalnoro.App.Notify
{
    class ActivityDailyGiftPileNotifyHandler : ActivityNotifyHandle
    {
        /// <summary>
        /// The handler type is fixed here instead of being passed in as in the other handlers.
        /// </summary>
        public ActivityDailyGiftPileNotifyHandler() : base(10009)
        {
        }

        public override void Init()
        {
            base.Init();
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnActivityStateOver += OnActivityStateOver;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            // The string must match the name the push is raised with; Destroy removes the listener
            // by the same string.
            HotfixEventUtil.AddEventListener("ActivitDailyGiftPilePush", OnActivityPush);
        }

        void OnActivityPush(object obj)
        {
            ActivityInfo info = obj as ActivityInfo;
            if (info != null)
            {
                DispatchNotifyWithId(info.id);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnStateChange -= OnStateChange;
            ActivityManager.OnActivityStateOver -= OnActivityStateOver;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            HotfixEventUtil.RemoveEventListener("ActivitDailyGiftPilePush", OnActivityPush);
        }

        private void OnStateChange(uint id, string type)
        {
            if (type == HotfixActivityType.DailyGiftPile)
            {
                DispatchNotifyWithId(id);
            }
        }

        private void OnActivityStateOver(ActivityInfo info)
        {
            if (info != null)
            {
                if (info.definition.type == HotfixActivityType.DailyGiftPile)
                {
                    DispatchNotifyWithId(info.id);
                }
            }
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            if (type == HotfixActivityType.DailyGiftPile)
            {
                DispatchNotifyWithId(id);
            }
        }

        public override int GetCountById(object id)
        {
            // Convert.ToUInt32 turns a null id into 0, but it throws for values it cannot convert.
            // This call sits outside the try block below.
            var info = ActivityManager.GetActivityInfo(Convert.ToUInt32(id));
            if (info == null)
            {
                return 0;
            }

            if (ActivityManager.GetActivityOpenState(info.id) != ActivityOpenState.Open)
            {
                return 0;
            }

            if (info.definition.type != HotfixActivityType.DailyGiftPile)
            {
                return 0;
            }


            var data = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(info.id);

            // The main free gift is checked first; if it can be claimed, the per-pile loop is
            // skipped.
            if (data != null && data.IsAllowGetFree())
            {
                return 1;
            }

            // Any exception raised while walking the piles is swallowed, and the method then falls
            // through to return 0.
            try
            {
                if (data != null && data.info != null && data.info.definition != null && data.info.definition.childList != null)
                {
                    for (int i = 0; i < data.info.definition.childList.Count; i++)
                    {
                        var pile = data.info.definition.childList[i] as Dalnoro.Defined.ActivityDailyGiftPileDefinition;
                        if (pile != null)
                        {
                            // A pile counts only when its second free gift is allowed and not yet
                            // taken. Both checks go through data by the pile's subId.
                            if (data.IsAllowGetFree2(pile.subId) && !data.IsGettedFree2(pile.subId))
                            {
                                return 1;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return 0;
        }
    }
}
