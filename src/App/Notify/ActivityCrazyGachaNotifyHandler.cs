/*
 * Sends notify refreshes for a crazy-gacha activity and computes whether any of its sub-entries
 * should show a 0-or-1 count. Init registers a daily time-reset listener and three gacha events
 * (save, back, get award). Each gacha event dispatches with the activity id it carries. A
 * zero-hour reset dispatches with id 0. GetCountById walks the activity's child definitions and
 * returns 1 at the first one that can be claimed now, or that still has draws left and has not
 * been claimed.
 */
using System;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    public class ActivityCrazyGachaNotifyHandler : ActivityNotifyHandle
    {
        public ActivityCrazyGachaNotifyHandler(int type) : base(type)
        {

        }

        public override void Init()
        {
            base.Init();
            // The listener and events are removed before being added, so calling Init again does
            // not leave duplicate subscriptions that would dispatch twice per event.
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaSave -= OnGachaSave;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaBack -= OnGachaBack;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaGetAward -= OnGachaGetAward;
            TimeManager.AddTimeResetListener(TimeResetListener);
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaSave += OnGachaSave;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaBack += OnGachaBack;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaGetAward += OnGachaGetAward;
        }

        public override void Destroy()
        {
            base.Destroy();
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaSave -= OnGachaSave;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaBack -= OnGachaBack;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaGetAward -= OnGachaGetAward;
        }

        void OnGachaGetAward(uint id, uint arg2)
        {
            DispatchNotifyWithId(id);
        }

        void OnGachaSave(uint id, uint arg2)
        {
            DispatchNotifyWithId(id);
        }

        void OnGachaBack(uint id, uint arg2)
        {
            DispatchNotifyWithId(id);
        }

        void TimeResetListener(TimeResetType obj)
        {
            // Only the Zero reset type triggers a refresh; all other reset types are ignored.
            if (obj == TimeResetType.Zero)
            {
                DispatchNotifyWithId(0);
            }
        }

        public override int GetCountById(object id)
        {
            uint nowid = GetUint(id);
            // An id that GetUint turns into 0 is treated as no activity, so the count is 0.
            if (nowid == 0)
            {
                return 0;
            }
            var info = ActivityManager.GetActivityInfo(nowid);
            if (info == null)
            {
                return 0;
            }
            // A missing definition or an empty child list means there is nothing to count.
            if (info.definition == null || info.definition.childList == null || info.definition.childList.Count <= 0)
            {
                return 0;
            }
            var state = ActivityManager.GetActivityOpenState(info);
            if (state == ActivityOpenState.Open)
            {
                // Fetched once per call and shared by every child; each child reads its own
                // sub-info through def.subId.
                var activityInfo = HotfixActivityManager.activityCrazyGachaHandler.GetInfo(info);
                for (int i = 0; i < info.definition.childList.Count; i++)
                {
                    // Children that are not ActivityCrazyGachaDefinition are skipped by the null
                    // check.
                    var def = info.definition.childList[i] as ActivityCrazyGachaDefinition;
                    if (def != null)
                    {
                        var subInfo = activityInfo.GetSubInfo(def.subId);
                        if (HotfixActivityManager.activityCrazyGachaHandler.IsCanGet(subInfo, def))
                        {
                            return 1;
                        }
                        else
                        {
                            // Second route to 1: used times below the definition's limit and not
                            // yet claimed. For example, def.times 3 with subInfo.times 1 and
                            // IsGeted false returns 1; at subInfo.times 3 this route is closed.
                            if (subInfo.times < def.times)
                            {
                                if (!HotfixActivityManager.activityCrazyGachaHandler.IsGeted(def))
                                {
                                    return 1;
                                }
                            }
                        }
                    }
                }

            }
            return 0;
        }
    }
}
