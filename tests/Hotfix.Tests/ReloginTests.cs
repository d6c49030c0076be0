using System;
using System.Linq;
using Dalnoro.App.Login;
using Dalnoro.App.Net;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    // A logout, then the login again: the hot-fix drops the account (ReLogining), src's login start shows the channel login
    // screen, where the agreement must be ticked, and the login bar's enter brings the player back into the game.
    public class ReloginTests : LoginTestBase
    {
        [Fact]
        public void AfterALogoutASignInWithTheAgreementTickedAndTheBarsEnterBringThePlayerBackIntoTheGame()
        {
            Func<bool> loopHearsNotifyInit = () => NotifyManager.OnNewInitEvent != null
                && NotifyManager.OnNewInitEvent.GetInvocationList().Any(d => d.Target == loop);
            LogOut();
            Assert.False(loopHearsNotifyInit());

            // The agreement not ticked: src's choice of a login type shows the tip and signs nobody in.
            UIToggle agreement = UIManager.GetModule("EnterLoginPanel").transform.Find("_userToggle").GetComponent<UIToggle>();
            agreement.value = false;
            int tips = UIManager.ShownFloatTips.Count;
            Click("EnterLoginPanel", "_loginGrid/" + ChannelLoginType.Guest);
            Assert.Equal(tips + 1, UIManager.ShownFloatTips.Count);
            Assert.False(ChannelManager.script.isLogin);

            agreement.value = true;
            SignIn();
            Click("LoginBar", "_enterButton");
            Answer(LoginScene.GameLoginCommand, new SpTable());

            // src's EnterGame took the player to the main city, the hot-fix's InitAppHandler ran again, and src asks for the
            // skins before the heroes.
            Assert.Equal(SceneType.MainCity, SceneManager.currentType);
            Assert.True(loopHearsNotifyInit());
            Answer("c4186", new SpObject());
            Assert.Contains(SocketConnection.Pending, r => r.Command == HeroManager.ListCommand);
        }
    }
}
