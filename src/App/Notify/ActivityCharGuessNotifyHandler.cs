/*
 * Sends notify refreshes for a character-guess activity and computes its 0-or-1 count. Init
 * subscribes to four handler events (choose, award show, liveness, pay), and Destroy removes the
 * same four. Each event dispatches with the activity id it carries. GetCountById returns 1 only
 * when the handler holds data for the id, the activity has at least one child definition, the
 * first child's showAwardTime is later than the current server-local hour, and the handler reports
 * chances above zero.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    class ActivityCharGuessNotifyHandler : ActivityNotifyHandle
    {
        public override void Init()
        {
            base.Init();

            Dalnoro.App.Activity.HotfixActivityManager.activityCharGuessHandler.OnReqChoose += OnReqChoose;
            Dalnoro.App.Activity.HotfixActivityManager.activityCharGuessHandler.OnAwardShow += OnAwardShow;
            Dalnoro.App.Activity.HotfixActivityManager.activityCharGuessHandler.OnLivenessUpdate += OnLivenessUpdate;
            Dalnoro.App.Activity.HotfixActivityManager.activityCharGuessHandler.OnPayUpdate += OnPayUpdate;
        }


        public override void Destroy()
        {
            base.Destroy();

            Dalnoro.App.Activity.HotfixActivityManager.activityCharGuessHandler.OnReqChoose -= OnReqChoose;
            Dalnoro.App.Activity.HotfixActivityManager.activityCharGuessHandler.OnAwardShow -= OnAwardShow;
            Dalnoro.App.Activity.HotfixActivityManager.activityCharGuessHandler.OnLivenessUpdate -= OnLivenessUpdate;
            Dalnoro.App.Activity.HotfixActivityManager.activityCharGuessHandler.OnPayUpdate -= OnPayUpdate;
        }

        void OnAwardShow(ActivityInfo obj)
        {
            DispatchNotifyWithId(obj.id);
        }

        void OnLivenessUpdate(ActivityInfo obj)
        {
            DispatchNotifyWithId(obj.id);
        }

        void OnPayUpdate(ActivityInfo obj)
        {
            DispatchNotifyWithId(obj.id);
        }

        void OnReqChoose(ActivityInfo obj)
        {
            DispatchNotifyWithId(obj.id);
        }

        public ActivityCharGuessNotifyHandler(int type) : base(type)
        {
        }

        /// <summary>
        /// Returns 0 straight away when the handler has no data for the id, so activity info is
        /// only read for ids the handler knows.
        /// </summary>
        public override int GetCountById(object id)
        {
            var nowid = GetUint(id);
            if (Activity.HotfixActivityManager.activityCharGuessHandler.GetData(nowid) == null)
            {
                return 0;
            }

            var info = Activity.ActivityManager.GetActivityInfo(nowid);
            if (info != null && info.definition.childList != null && info.definition.childList.Count > 0)
            {
                // Only the first child definition is read. It supplies the hour limit for the
                // whole activity.
                var chanceInfo = info.definition.childList[0] as ActivityCharGuessDefinition;
                var time = TimeManager.GetServerLocalDateTime();
                // showAwardTime is compared with the hour alone. For example, with showAwardTime
                // 20 the check passes at 19:59 (20 > 19) and fails from 20:00 on (20 > 20 is
                // false).
                if (chanceInfo.showAwardTime > time.Hour && Activity.HotfixActivityManager.activityCharGuessHandler.GetChance(info) > 0)
                {
                    return 1;
                }
            }
            return 0;
        }
    }
}
