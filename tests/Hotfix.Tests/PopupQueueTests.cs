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
    // the next.
    public class PopupQueueTests : LoginTestBase
    {
        // The top arena opens at level 30: config the client reads at its start (the base's constructor).
        readonly string arenaConfig =
            DefinedManager.xmls[FuncOpenTipsDefined.Table] = "<root><row id='1000' openDict1='30'/></root>";
        readonly uint level = UserManager.level;

        [Fact]
        public void TheMainCityStartShowsTheMonthCardsDueTipAndItsCloseShowsTheNextQueuedPopup()
        {
            // The top arena's matches started today: its first week, an open one.
            ProjectDefined.GetInstance().Initialize(string.Format("<topArena matchStartTime=\"{0:yyyy,M,d},0,0,0\"/>",
                TimeManager.GetServerLocalDateTime()));
            // What earlier tests' starts queued, never shown (src queues the top arena's tip at a start in an open week).
            PopupManager.modelList.Clear();
            LogOut();
            SignIn();
            SocketConnection.Push(AwardManager.ExchangeNotifyCommand, new SpTable("Id", 818, "Count", 1,
                "Time", TimeManager.serverLocalTimestamp - TimeManager.serverTimeZone + 2 * 86400));
            Click("LoginBar", "_enterButton");
            Answer(LoginScene.GameLoginCommand, new SpTable());
            // The role's tips earlier tests showed today (each shows once a day).
            ForgetShownTips();
            EngineLoop.Step(0f);
            try
            {
                Assert.True(UIManager.IsModuleView("PrivilegeDueTipsPanel"));
                Assert.True(PopupManager.isPopup);
                // A level up opens the top arena, whose handler queues its opening tip (priority 350) behind the shown tip.
                SocketConnection.Push(UserManager.PropertyCommand, new SpTable("Level", 30));
                Assert.Null(UIManager.GetModule("TopArenaOpenTipsPanel"));

                Click("PrivilegeDueTipsPanel", "_mask");
                Assert.Null(UIManager.GetModule("PrivilegeDueTipsPanel"));
                Assert.True(UIManager.IsModuleView("TopArenaOpenTipsPanel"));
                Assert.True(PopupManager.isPopup);
            }
            finally
            {
                PopupManager.modelList.Clear();
                LogOut();
                ForgetShownTips();
                ProjectDefined.GetInstance().Initialize("<topArena/>");
                DefinedManager.xmls.Remove(FuncOpenTipsDefined.Table);
                FuncOpenTipsDefined.GetInstance().funcMap.Remove(1000);
                UserManager.level = level;
            }
        }

        static void ForgetShownTips()
        {
            PlayerPrefs.DeleteKey(UserManager.roleId + "App.PrivilegeDueTips");
            PlayerPrefs.DeleteKey(UserManager.roleId + "App.TopArenaOpenTips");
        }
    }
}
