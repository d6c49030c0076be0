using Dalnoro.App.Award;
using Dalnoro.App.Light;
using Dalnoro.App.Login;
using Dalnoro.App.Net;
using Dalnoro.App.Popup;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The game login's answer takes the player from the login scene to the main city, whose scene starts on the next frame.
    public class MainCityTests : LoginTestBase
    {
        [Fact]
        public void TheGameLoginEntersTheMainCityWhoseStartQueuesTheMonthCardsDueTip()
        {
            LogOut();
            SignIn();
            // The server's state of the month card's ticket (award exchange 818): it ends in two days.
            SocketConnection.Push(AwardManager.ExchangeNotifyCommand, new SpTable("Id", 818, "Count", 1,
                "Time", TimeManager.serverLocalTimestamp - TimeManager.serverTimeZone + 2 * 86400));
            Click("LoginBar", "_enterButton");
            Answer(LoginScene.GameLoginCommand, new SpTable());
            EngineLoop.Step(0f);
            try
            {
                Assert.True(UIManager.IsModuleView("MainScenePanel"));
                Assert.True(UIManager.IsModuleView("ToolBar"));
                Assert.Null(UIManager.GetModule("LoginBar"));
                // src's MainCityScene.Start queued the due tip (priority 300) and turned the main volume on.
                Assert.Contains(PopupManager.modelList, p => p.Key == 300 && p.Value.name == "PrivilegeDueTipsPanel");
                Assert.True(LightManager.mainVolume.enabled);
            }
            finally
            {
                PopupManager.modelList.RemoveAll(p => p.Value.name == "PrivilegeDueTipsPanel");
                LogOut();
            }
        }
    }
}
