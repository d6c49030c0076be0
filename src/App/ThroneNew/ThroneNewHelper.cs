/*
 * Routes the throne entry points to one of the four handlers held by ThroneNewManager, then picks
 * a panel from that handler's stage number. Every open goes through OpenByState, which first makes
 * the handler the manager's current one, so panels and callbacks that read curHandler see the
 * handler whose screen is showing. The main-scene entry prefers the six-realm area contest while
 * it is running and this server qualifies, and otherwise uses the split three-throne contest. The
 * switch button points to the other kind. The remaining helpers format stage countdowns, time the
 * daily rank, and turn a robot definition into a UserInfo.
 */
using System;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.App.ThroneNew
{
    /// <summary>
    /// Opens the throne screens by the handler's state: 1 and 2 the draw panel, 3 the fight panel
    /// (old or new, as OldThroneAdropter says), 4 the show panel; 0 and 5 open nothing.
    /// </summary>
    public static class ThroneNewHelper
    {
        //主界面入口(功能155)：六界跨服王座进行中时显示它，否则显示三清分服王座
        public static BaseThroneNewHandler GetMainPanelShow()
        {
            // IsRunning needs stage 1 to 4 and a passing VerifyServerStartTime(false). In stage 0
            // or 5, or when that check fails, the split three-throne handler is returned whether
            // or not it is running itself.
            if (IsRunning(ThroneNewManager.SixAreaThroneManager))
            {
                return ThroneNewManager.SixAreaThroneManager;
            }
            return ThroneNewManager.SplitServerManager;
        }

        public static void TryToOpenPanelByMainScene(bool isShowTips)
        {
            // GetMainPanelShow yields a six-throne handler only when SixAreaThroneManager is
            // running, so only then does the main scene open the six-realm screens.
            if (GetMainPanelShow() is BaseSixThroneHandler)
            {
                TryOpenSixThroneSplitModule(isShowTips);
            }
            else
            {
                TryOpenThreeThroneSplitModule(isShowTips);
            }
        }

        /// <summary>
        /// Each opener binds one fixed handler. With isShowTips left false, an open in stage 0 or 5
        /// does nothing visible, although the handler still becomes current.
        /// </summary>
        public static void TryOpenThreeThroneAllModule(bool isShowTips = false)
        {
            OpenByState(ThroneNewManager.AllServerManager, isShowTips);
        }

        public static void TryOpenThreeThroneSplitModule(bool isShowTips = false)
        {
            OpenByState(ThroneNewManager.SplitServerManager, isShowTips);
        }

        public static void TryOpenSixThroneAllModule(bool isShowTips = false)
        {
            OpenByState(ThroneNewManager.SixThroneManager, isShowTips);
        }

        public static void TryOpenSixThroneSplitModule(bool isShowTips = false)
        {
            OpenByState(ThroneNewManager.SixAreaThroneManager, isShowTips);
        }

        //按当前三清王座的阶段重新打开界面
        public static void TryOpenThreeThroneShow(bool isShowTips)
        {
            // curThreeHandler is null when the current handler is a six-throne one or none is set,
            // so the split handler is the fallback. Re-opening after the all-server handler was
            // shown keeps that one.
            BaseThroneNewHandler handler = ThroneNewManager.curThreeHandler;
            OpenByState(handler ?? ThroneNewManager.SplitServerManager, isShowTips);
        }

        public static void TryOpenSixThroneShow(bool isShowTips)
        {
            // Mirrors the three-throne version: a null curSixThroneHandler (three-throne current,
            // or nothing set) falls back to the area handler.
            BaseThroneNewHandler handler = ThroneNewManager.curSixThroneHandler;
            OpenByState(handler ?? ThroneNewManager.SixAreaThroneManager, isShowTips);
        }

        private static void OpenByState(BaseThroneNewHandler handler, bool isShowTips)
        {
            // Set before any panel opens so a panel reading ThroneNewManager.curHandler during
            // setup sees this handler. It is set even when the state opens nothing.
            ThroneNewManager.SetCurHandler(handler);
            // Anything not derived from BaseSixThroneHandler is treated as three-throne for panel
            // and tip choice.
            bool isSix = handler is BaseSixThroneHandler;
            int state = handler.GetState();
            // Both draw stages and both contest kinds share one draw panel, which gets no argument
            // and so has only curHandler to tell them apart.
            if (state == 1 || state == 2)
            {
                UIManager.ShowModule(HotfixUIModuleName.ThreeThroneDrawPanel);
            }
            else if (state == 3)
            {
                if (isSix)
                {
                    // The fight panel is the only one handed the handler. UseOld picks the older
                    // or newer layout separately for each of the four handlers.
                    UIManager.ShowModule(UseOld(handler) ? HotfixUIModuleName.SixThronePanel : HotfixUIModuleName.SixThroneNewPanel, handler);
                }
                else
                {
                    UIManager.ShowModule(UseOld(handler) ? HotfixUIModuleName.ThreeThronePanel : HotfixUIModuleName.ThreeThroneNewPanel, handler);
                }
            }
            else if (state == 4)
            {
                UIManager.ShowModule(isSix ? HotfixUIModuleName.SixThroneShowPanel : HotfixUIModuleName.ThreeThroneShowPanel);
            }
            else if (isShowTips)
            {
                if (isSix)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText(state == 0 ? "六界王座还未开启" : "六界王座已结束"), 1);
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText(state == 0 ? "三清王座未开启" : "三清王座已结束"), 1);
                }
            }
        }

        /// <summary>
        /// Compares by reference with the manager's static instances. Any handler other than the
        /// first three, SixAreaThroneManager included, reads Split_Six_UseOld.
        /// </summary>
        private static bool UseOld(BaseThroneNewHandler handler)
        {
            if (handler == ThroneNewManager.AllServerManager)
                return OldThroneAdropter.All_Three_UseOld;
            if (handler == ThroneNewManager.SplitServerManager)
                return OldThroneAdropter.Split_Three_UseOld;
            if (handler == ThroneNewManager.SixThroneManager)
                return OldThroneAdropter.All_Six_UseOld;
            return OldThroneAdropter.Split_Six_UseOld;
        }

        //玩法进行中(抽签、战斗或展示期)且本服可参加
        private static bool IsRunning(BaseThroneNewHandler handler)
        {
            int state = handler.GetState();
            // Both must hold. For example, state 3 with a failing server check counts as not
            // running, which hides the switch button and the daily rank.
            return state >= 1 && state <= 4 && handler.VerifyServerStartTime(false);
        }

        /// <summary>
        /// The switch button leads to the split contest of the other kind: it shows that contest's
        /// name and time, and hides while that contest is not running.
        /// </summary>
        public static void SetBtnStateByCurManager(SwithThroneBtn btn, BaseThroneNewHandler handler)
        {
            // Six-throne current leads to the split three-throne contest under function id 155,
            // the main-entry function. Three-throne current leads to the six-realm area contest
            // under id 202.
            BaseThroneNewHandler other;
            uint funcId;
            if (handler is BaseSixThroneHandler)
            {
                other = ThroneNewManager.SplitServerManager;
                funcId = 155;
            }
            else
            {
                other = ThroneNewManager.SixAreaThroneManager;
                funcId = 202;
            }
            bool isOpen = IsRunning(other);
            // Visibility is set before the early return, so a closed contest hides the button and
            // leaves its labels untouched.
            btn.btnGameObject.SetActive(isOpen);
            if (!isOpen)
            {
                return;
            }
            FuncOpenTipsDefinition def = FuncOpenTipsDefined.GetInstance().GetDefinition(funcId);
            // A missing definition leaves the name empty instead of throwing.
            btn.btnName.text = def != null ? def.name : string.Empty;
            string timeText = "";
            string stageText = "";
            // Both strings start empty, so a handler that writes neither clears the two labels.
            other.GetMainPanelTimeShow(ref timeText, ref stageText);
            btn.timeLabel1.text = timeText;
            btn.timeLabel2.text = stageText;
        }

        /// <summary>
        /// Counts down to the end of the handler's current stage; seconds gets what is left (0 once
        /// it is over).
        /// </summary>
        public static void SetTimeLabelState(UILabel stateLabel, UILabel timeLabel, BaseThroneNewHandler handler, ref long seconds)
        {
            int state = handler.GetState();
            DateTime endTime;
            // Picks the moment the current stage ends. Stage 0 counts to start, 1 and 2 to fight
            // start, 3 to fight end, and 4 or higher (5 included) to show end.
            if (state == 0)
            {
                endTime = handler._startTime;
                stateLabel.text = LangDefined.GetText("开启");
            }
            else if (state < 3)
            {
                endTime = handler._fightStartTime;
                stateLabel.text = LangDefined.GetText("开始");
            }
            else if (state == 3)
            {
                endTime = handler._fightEndTime;
                stateLabel.text = LangDefined.GetText("结束");
            }
            else
            {
                endTime = handler._showEndTime;
                stateLabel.text = LangDefined.GetText("结束");
            }
            // The cast truncates fractional seconds toward zero.
            seconds = (long)(endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds;
            // Clamped so a passed moment, such as any time in stage 5 after the show end, shows
            // zero instead of a negative count.
            if (seconds < 0)
            {
                seconds = 0;
            }
            // Remaining seconds are dropped. Example: 93,780 s gives day 1, 93,780 % 86,400 =
            // 7,380 gives hour 2, and 93,780 % 3,600 = 180 gives minute 3. Below one day the day
            // part is left out, so 7,380 s shows 2 hours 3 minutes.
            long day = seconds / 86400;
            long hour = seconds % 86400 / 3600;
            long minute = seconds % 3600 / 60;
            if (day > 0)
            {
                timeLabel.text = string.Format(LangDefined.GetText("{0}天{1}小时{2}分"), day, hour, minute);
            }
            else
            {
                timeLabel.text = string.Format(LangDefined.GetText("{0}小时{1}分"), hour, minute);
            }
        }

        //每日排行只在分服/跨服大区玩法的战斗期有
        public static bool ShowDailyRankBtn(BaseThroneNewHandler handler)
        {
            // Compared by reference, so only these two static instances can ever show the button,
            // and then only while fighting on a qualifying server.
            if (handler != ThroneNewManager.SplitServerManager && handler != ThroneNewManager.SixAreaThroneManager)
            {
                return false;
            }
            return handler.GetState() == 3 && handler.VerifyServerStartTime(false);
        }

        /// <summary>
        /// The daily rank closes at the day's fight end (dailyEndTime); after it, tomorrow's, and
        /// never later than the fight period. DateTime.MinValue outside the fight period.
        /// </summary>
        public static DateTime ShowDailyRankEndTime(BaseThroneNewHandler handler)
        {
            // Unlike ShowDailyRankBtn, this does not check the server start time.
            if (handler.GetState() != 3)
            {
                return DateTime.MinValue;
            }
            DateTime now = TimeManager.GetServerLocalDateTime();
            // Read as hour, minute and second, so it needs at least three entries whose values the
            // DateTime constructor accepts.
            int[] endTime = handler.dailyEndTime;
            DateTime end = new DateTime(now.Year, now.Month, now.Day, endTime[0], endTime[1], endTime[2]);
            // Example: with a daily end of 22:00:00, at 21:00 the end is today at 22:00, and at
            // 23:10 it is tomorrow at 22:00. Exactly 22:00:00 still counts as today.
            if (now > end)
            {
                end = end.AddDays(1);
            }
            // The last fight day never runs past the fight stage's end.
            if (end > handler._fightEndTime)
            {
                end = handler._fightEndTime;
            }
            return end;
        }

        public static UserInfo GetRobotUserInfo(ThroneRobotDefintion robot)
        {
            // Lets code that expects a player's UserInfo show a robot. There is no head path, and
            // title and honor go into passHotData as strings under "TitleId" and "HonorId".
            UserInfo info = new UserInfo();
            info.userId = robot.id;
            info.nickName = robot.name;
            info.level = robot.level;
            info.headId = robot.headImg;
            info.headBorderId = robot.headBorder;
            info.headPath = string.Empty;
            info.passHotData["TitleId"] = robot.title.ToString();
            info.passHotData["HonorId"] = robot.honor.ToString();
            return info;
        }
    }
}
