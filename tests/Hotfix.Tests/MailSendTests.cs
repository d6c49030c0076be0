using System.Linq;
using Dalnoro.App.Friends;
using Dalnoro.App.Login;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The mail send screen's send button, as src's HotMailSendPanel checks the mail; the friends screen's tabs.
    public class MailSendTests : LoginTestBase
    {
        // A mail to a friend the game login's friend list brought, with no title, is not sent and shows src's tip; once
        // titled it is sent (src's IsCanSendMail).
        [Fact]
        public void TheSendButtonSendsTheMailOnlyOnceItHasATitleAndText()
        {
            LogOut();
            SignIn();
            Click("LoginBar", "_enterButton");
            Answer(LoginScene.GameLoginCommand, new SpTable());
            Answer(FriendsManager.ListCommand, new SpTable("FriendList", List(new SpTable("UserId", 12345, "Name", "Ann"))));
            try
            {
                UIManager.ShowModule("MailSendPanel");
                Transform panel = UIManager.GetModule("MailSendPanel").transform;
                panel.Find("_uIInputId").GetComponent<UIInput>().value = "12345";
                panel.Find("_uIInputContent").GetComponent<UIInput>().value = "Hi";
                GameObject send = panel.Find("_sendButton").gameObject;

                UIEventListener.Get(send).onClick(send);
                Assert.DoesNotContain(SocketConnection.Pending, r => r.Command == "mail.send");
                Assert.Equal("输入标题不合法", UIManager.ShownFloatTips.Last());

                panel.Find("_uIInputTitle").GetComponent<UIInput>().value = "Hello";
                UIEventListener.Get(send).onClick(send);
                SocketConnection.Request mail = SocketConnection.Pending.Single(r => r.Command == "mail.send");
                Assert.Equal("Hello", mail.Table["Title"].AsString());
                Assert.Equal("12345", mail.Table["UserId"].AsString());
            }
            finally
            {
                FriendsManager.myFriendsList.Clear();
                LogOut();
            }
        }

        // The friends screen opens on its friends tab; that tab clicked again stays shown. On the add-friends tab (the
        // friends tab hidden), a player accepted joins the friend list.
        [Fact]
        public void TheFriendsScreensShownTabClickedAgainStaysShown()
        {
            UIManager.ShowModule("FriendsPanel");
            try
            {
                Click("FriendsPanel", "_tabBar/item0");
                Assert.True(UIManager.GetModule("FriendsPanel").transform.Find("MyFriendsPanel").gameObject.activeSelf);

                Click("FriendsPanel", "_tabBar/item1");
                SocketConnection.Push(FriendsManager.ApplyCommand, new SpTable("UserId", 888));
                EngineLoop.Step(1f); // src refuses an accept within 0.6 s of the last (at first, of the clock's start)
                Click("FriendsPanel", "AddFriendsPanel/AcceptAllBtn");
                Answer(FriendsManager.AcceptCommand,
                    new SpTable("FriendList", List(new SpTable("UserId", 888, "Name", "Dee", "Level", 5))));
                Assert.Contains(FriendsManager.myFriendsList, f => f.userId == 888 && f.name == "Dee");
            }
            finally
            {
                FriendsManager.myFriendsList.Clear();
                UIManager.HideModule("FriendsPanel");
            }
        }
    }
}
