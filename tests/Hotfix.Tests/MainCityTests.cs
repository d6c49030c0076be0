using Dalnoro.App.Light;
using Dalnoro.App.Login;
using Dalnoro.App.Popup;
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
        public void TheGameLoginEntersTheMainCityWhoseStartTurnsTheMainVolumeOn()
        {
            LogOut();
            SignIn();
            Click("LoginBar", "_enterButton");
            Answer(LoginScene.GameLoginCommand, new SpTable());
            EngineLoop.Step(0f);
            try
            {
                Assert.True(UIManager.IsModuleView("MainScenePanel"));
                Assert.True(UIManager.IsModuleView("ToolBar"));
                Assert.Null(UIManager.GetModule("LoginBar"));
                // src's MainCityScene.Start turned the main volume on.
                Assert.True(LightManager.mainVolume.enabled);
            }
            finally
            {
                PopupManager.modelList.Clear();
                LogOut();
            }
        }
    }
}
