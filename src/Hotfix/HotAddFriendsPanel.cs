/*
 * Wraps AddFriendsPanel's refresh button with a cooldown of HotProjectDefined.FriendChangeCd
 * seconds and a daily cap tracked by award FixedChangeLimitAward. OnEnable stores the panel in the
 * static Source and registers RefreshTime to run every second. RefreshTime then draws the
 * countdown label and gray state until the cooldown ends, and after that it unregisters itself. A
 * click that passes both checks runs the wrapped handler, stamps lastTime and restarts the
 * per-second ticking. RefreshTime reads Source, so it relies on OnEnable having run first.
 */
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;
using System;
using Dalnoro;
using Qingame;
using Dalnoro.App;
using Object = UnityEngine.Object;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.App.UI;
using Qingame.Utils;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(AddFriendsPanel))]
    [AutoInitAndRelease]
    class HotAddFriendsPanel
    {
        /// <summary>
        /// Holds the most recently enabled panel; it stays null until OnEnable and is not cleared
        /// in OnDisable.
        /// </summary>
        static AddFriendsPanel Source = null;

        static wxb.Hotfix __Hotfix_OnRefreshClick;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        static void OnRefreshClick(AddFriendsPanel source, GameObject go)
        {
            // Remaining cooldown = lastTime + cd − now; for example, with cd 10, lastTime 100 and
            // now 104, 6 seconds remain and the click is refused.
            if (lastTime + (float)HotProjectDefined.FriendChangeCd - UnityEngine.Time.time > 0)
            {
                UIManager.ShowFloatTips("操作太频繁，请稍后再试");
                return;
            }

            bool isLimit;
            // When isLimit is false there is no daily cap, and the returned maximum is not
            // checked.
            int maxLimit = AwardManager.GetAwardIsLimit(FixedChangeLimitAward, out isLimit);
            int currentLimit = AwardManager.GetTimes(FixedChangeLimitAward);
            if (isLimit && maxLimit <= currentLimit)
            {
                UIManager.ShowFloatTips("今日刷新次数已用尽");
                return;
            }

            // The wrapped handler runs before the cooldown is stamped, so a refused click never
            // reaches it.
            __Hotfix_OnRefreshClick.Invoke(source, go);
            isCd = true;
            Tick.AddSecondsInvoke(RefreshTime);
            lastTime = UnityEngine.Time.time;
            // Calling this at once shows the full countdown without waiting for the first tick.
            RefreshTime();
        }

        [ReplaceFunction]
        static void OnEnable(AddFriendsPanel source)
        {
            Source = source;
            __Hotfix_OnEnable.Invoke(source);
            Tick.AddSecondsInvoke(RefreshTime);
            RefreshTime();
        }

        [ReplaceFunction]
        static void OnDisable(AddFriendsPanel source)
        {
            __Hotfix_OnDisable.Invoke(source);
            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        static void RefreshTime()
        {
            var labelComp = Source.transform.Find("RefreshBtn/Label");
            if (labelComp != null)
            {
                var label = labelComp.GetComponent<UILabel>();
                var gray = Source.transform.Find("RefreshBtn").GetComponent<UIWidget>();

                // ToString("0") rounds the seconds, so 5.6 seconds remaining shows as "6".
                float time = lastTime + (float)HotProjectDefined.FriendChangeCd - UnityEngine.Time.time;
                if (time > 0)
                {
                    gray.SetGray(true);
                    label.text = string.Format(LangDefined.GetText("换一批({0})"), time.ToString("0"));
                    return;
                }

                bool isLimit;
                int maxLimit = AwardManager.GetAwardIsLimit(FixedChangeLimitAward, out isLimit);
                int currentLimit = AwardManager.GetTimes(FixedChangeLimitAward);
                // Once the cooldown is over, the button stays gray only if the daily cap has been
                // reached.
                if (isLimit && maxLimit <= currentLimit)
                {
                    gray.SetGray(true);
                }
                else
                {
                    gray.SetGray(false);
                }

                isCd = false;
                label.text = string.Format(LangDefined.GetText("换一批"));

                // Stops the per-second ticking once there is nothing left to count down.
                Tick.RemoveSecondsInvoke(RefreshTime);
            }
        }

        private static bool isCd = false;

        /// <summary>
        /// Starting at -float.MaxValue makes the remaining cooldown hugely negative, so the first
        /// click is never blocked.
        /// </summary>
        private static float lastTime = -float.MaxValue;

        public static uint FixedChangeLimitAward = 63;
    }
}
