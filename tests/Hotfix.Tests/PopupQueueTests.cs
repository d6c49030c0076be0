using System;
using Dalnoro.App;
using Dalnoro.App.Award;
using Dalnoro.App.Login;
using Dalnoro.App.Net;
using Dalnoro.App.Popup;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The main city's start shows the popups src queued, one at a time, highest priority first; a popup's close shows
    // the next; a logout shows none of those queued and drops them.
    public class PopupQueueTests : LoginTestBase
    {
        readonly uint level = UserManager.level;

        [Fact]
        public void TheMainCityStartShowsTheMonthCardsDueTipAndItsCloseShowsTheNextQueuedPopup()
        {
            // The top arena opens at level 30: config the client reads at its start (the client restarted).
            DefinedManager.xmls[FuncOpenTipsDefined.Table] = "<root><row id='1000' openDict1='30'/></root>";
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            // The top arena's matches started today: its first week, an open one.
            ProjectDefined.GetInstance().Initialize(string.Format("<topArena matchStartTime=\"{0:yyyy,M,d},0,0,0\"/>",
                TimeManager.GetServerLocalDateTime()));
            AwardTimesInfo ticket = AwardManager.GetExchangeInfo(818);
            int times = ticket.times;
            DateTime lastTime = ticket.lastTime;
            try
            {
                // The month card's ticket ends in two days.
                LogOut();
                SignIn();
                SocketConnection.Push(AwardManager.ExchangeNotifyCommand, new SpTable("Id", 818, "Count", 1,
                    "Time", TimeManager.serverLocalTimestamp - TimeManager.serverTimeZone + 2 * 86400));
                EnterGame();
                Assert.True(UIManager.IsModuleView("PrivilegeDueTipsPanel"));
                Assert.True(PopupManager.isPopup);
                // A level up opens the top arena, whose handler queues its opening tip (priority 350) behind the shown tip.
                SocketConnection.Push(UserManager.PropertyCommand, new SpTable("Level", 30));
                Assert.Null(UIManager.GetModule("TopArenaOpenTipsPanel"));

                // A logout shows none queued, and the next login's main city shows none of them.
                LogOut();
                Assert.Null(UIManager.GetModule("TopArenaOpenTipsPanel"));
                Assert.False(PopupManager.isPopup);
                UserManager.level = level;
                SignIn();
                EnterGame();
                Assert.True(UIManager.IsModuleView("PrivilegeDueTipsPanel"));
                Assert.Null(UIManager.GetModule("TopArenaOpenTipsPanel"));

                SocketConnection.Push(UserManager.PropertyCommand, new SpTable("Level", 30));
                Click("PrivilegeDueTipsPanel", "_mask");
                Assert.Null(UIManager.GetModule("PrivilegeDueTipsPanel"));
                Assert.True(UIManager.IsModuleView("TopArenaOpenTipsPanel"));
                Assert.True(PopupManager.isPopup);
            }
            finally
            {
                LogOut();
                ForgetShownTips();
                ticket.times = times;
                ticket.lastTime = lastTime;
                ProjectDefined.GetInstance().Initialize("<topArena/>");
                DefinedManager.xmls.Remove(FuncOpenTipsDefined.Table);
                FuncOpenTipsDefined.GetInstance().funcMap.Remove(1000);
                UserManager.level = level;
            }
        }

        // The bar's enter and the game login; the role's tips earlier logins showed today (each shows once a day) are
        // forgotten before its main city starts.
        static void EnterGame()
        {
            Click("LoginBar", "_enterButton");
            Answer(LoginScene.GameLoginCommand, new SpTable());
            ForgetShownTips();
            EngineLoop.Step(0f);
        }

        static void ForgetShownTips()
        {
            PlayerPrefs.DeleteKey(UserManager.roleId + "App.PrivilegeDueTips");
            PlayerPrefs.DeleteKey(UserManager.roleId + "App.TopArenaOpenTips");
        }
    }
}
