/*
 * Tracks claimable rewards of the seven-day login activities, meaning loginDay activities whose
 * sub type is subSevenNew or subSevenOld, with one count per activity id. Init subscribes to
 * award, state and list events, and Destroy removes them. On a list refresh, every matching
 * activity is dispatched with its own id. State and award events dispatch only the id they name,
 * and only if that activity is loaded and has a matching sub type. GetCountById then compares the
 * days reached against the claimed awards.
 */
using Qingame.Utils;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    public class ActivitySevenDayLoginNotifyHandler : MultiNotifyHandle
    {
        public ActivitySevenDayLoginNotifyHandler(int type) : base(type)
        {

        }

        public override void Init()
        {
            base.Init();

            ActivityManager.OnGetActivityAwardEvent += OnGetAward;
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
        }

        public override void Destroy()
        {
            base.Destroy();

            ActivityManager.OnGetActivityAwardEvent -= OnGetAward;
            ActivityManager.OnStateChange -= OnStateChange;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
        }
        private void OnGetActivityListInfo()
        {
            // Each matching activity gets its own dispatch, so every seven-day activity id is
            // evaluated again after the list arrives.
            List<ActivityInfo> infoList = ActivityManager.GetActivityListByType("loginDay", true);

            for (int i = 0; i < infoList.Count; i++)
            {
                if (infoList[i].definition.subType == HotfixActivityType.subSevenNew
                    || infoList[i].definition.subType == HotfixActivityType.subSevenOld)
                {
                    DispatchNotifyWithId(infoList[i].id);
                }
            }
        }

        /// <summary>
        /// 活动状态改变,是否需要红点表现
        /// </summary>
        /// <param name="id">活动id</param>
        /// <param name="type">活动类型</param>
        private void OnStateChange(uint id, string type)
        {
            // The type string is not used; the sub type of the loaded activity decides, and an
            // unknown id dispatches nothing.
            ActivityInfo activityInfo = ActivityManager.GetActivityInfo(id);
            if (activityInfo != null)
            {
                if (activityInfo.definition.subType == HotfixActivityType.subSevenNew
                    || activityInfo.definition.subType == HotfixActivityType.subSevenOld)
                {
                    DispatchNotifyWithId(id);
                    return;
                }
            }
        }

        /// <summary>
        /// 活动领取奖励之后,是否需要红点表现
        /// </summary>
        /// <param name="id">活动id</param>
        /// <param name="type">活动类型</param>
        private void OnGetAward(uint id, uint subid, string type)
        {
            // Uses the same filtering as OnStateChange: a claim is refreshed only for loaded
            // seven-day activities.
            ActivityInfo activityInfo = ActivityManager.GetActivityInfo(id);
            if (activityInfo != null)
            {
                if (activityInfo.definition.subType == HotfixActivityType.subSevenNew
                    || activityInfo.definition.subType == HotfixActivityType.subSevenOld)
                {
                    DispatchNotifyWithId(id);
                    return;
                }
            }
        }

        public override int GetCountById(object id)
        {
            if (id == null)
            {
                UnityEngine.Debug.Log("id空");
                return 0;
            }
            // The cast unboxes, so id must arrive as a boxed uint; a null id is caught just above
            // and returns 0.
            ActivityInfo activityInfo = ActivityManager.GetActivityInfo((uint)id);
            if (activityInfo != null && (HotfixActivityOpenState)ActivityManager.IsShowActivity(activityInfo) == HotfixActivityOpenState.open)
            {
                if (activityInfo.definition.subType == HotfixActivityType.subSevenNew
                    || activityInfo.definition.subType == HotfixActivityType.subSevenOld)
                {
                    List<BaseChildActivityDefinition> childList = activityInfo.definition.childList;
                    for (int i = 0; i < childList.Count; i++)
                    {
                        // Each child is read as a login-day definition holding the day number on
                        // which it unlocks.
                        ActivityLoginDayDefinition activityLoginDayDefinition = childList[i] as ActivityLoginDayDefinition;
                        // A day counts when the activity step has reached it and its award is not
                        // yet claimed; with step 3, an unclaimed day-2 reward returns 1 while day
                        // 4 is skipped.
                        if (activityInfo.step >= activityLoginDayDefinition.day
                            && !ActivityManager.IsGetAwardOver(activityLoginDayDefinition))
                        {
                            Debugger.Log(string.Format("七日登录,有奖励未领取,第{0}天", activityLoginDayDefinition.day));
                            return 1;
                        }
                    }
                }
            }
            // Reached when the activity is missing or hidden, is not a seven-day sub type, or
            // every reached day is already claimed.
            Debugger.Log("七日登录，没有可领取奖励");
            return 0;
        }
    }
}
