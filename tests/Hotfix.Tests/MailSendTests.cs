using System;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Friends;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using LORLALIN;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The mail send screen's send button, as src's HotMailSendPanel checks the mail.
    public class MailSendTests : IDisposable
    {
        readonly HotFixLoop loop = new HotFixLoop();

        public MailSendTests()
        {
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            SocketConnection.Pending.Clear();
        }

        public void Dispose()
        {
            UIManager.HideModule("MailSendPanel");
            FriendsManager.myFriendsList.Clear();
            SocketConnection.Pending.Clear();
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
        }

        // A mail to a friend with no title is not sent and shows src's tip; once titled it is sent (src's IsCanSendMail).
        [Fact]
        public void TheSendButtonSendsTheMailOnlyOnceItHasATitleAndText()
        {
            FriendsManager.myFriendsList.Add(new MyFriendInfo { userId = 12345, userInfo = new UserInfo { id = "12345" } });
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
    }
}
