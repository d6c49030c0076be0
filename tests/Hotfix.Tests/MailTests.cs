using System;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Mail;
using Dalnoro.App.Net;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    // The mail panel and its tabs' red dots, as src's HotMailPanel and HotNewMailNotifyHandle patch them.
    public class MailTests : IDisposable
    {
        const byte Gm = 2, Guild = 3;
        readonly HotFixLoop loop = new HotFixLoop();

        public MailTests()
        {
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            SocketConnection.Pending.Clear();
        }

        public void Dispose()
        {
            UIManager.HideModule("MailPanel");
            MailManager.getList().Clear();
            MailManager.canLoadNextPage = false;
            MailManager.SetUnReadCount(Guild, 0, 0);
            MailManager.GetNewCountByType(Guild).count = 0;
            SocketConnection.Pending.Clear();
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
        }

        static void AnswerMailList(byte type, SpObject mail)
        {
            SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == "mail.list");
            Assert.Equal(type, request.Table["Type"].AsByte());
            SocketConnection.Answer(request, new SpRpcResult(new SpTable("MailList", new SpList<SpObject>(new[] { mail }))));
        }

        // The mail panel opened on the GM tab asks for GM mail; the server's answer fills the GM list.
        [Fact]
        public void TheGmMailListAnswerReachesTheMailPanelsGmList()
        {
            UIManager.ShowModule("MailPanel", (object)new object[] { Gm });
            AnswerMailList(Gm, new SpTable("Id", 7u, "Type", Gm, "Title", "Hello", "Content", "Hi"));

            MailItemSV list = UIManager.GetModule("MailPanel").transform.Find("MailGmView").GetComponent<MailItemSV>();
            Assert.Equal("Hello", list.datasList.Single().mailInfo.mailTitle);
        }

        // The guild mail's red dot (10020) counts the unread guild mail, a new one pushed, and each loaded one whose attachment
        // is not taken.
        [Fact]
        public void NewMailAndAttachmentsNotTakenCountOnTheGuildMailRedDot()
        {
            UIManager.ShowModule("MailPanel", (object)new object[] { Guild });
            AnswerMailList(Guild, new SpTable("Id", 8u, "Type", Guild, "Title", "Gift",
                "Attachment", new SpList<SpObject>(new SpObject[] { new SpTable("Id", 1u, "Type", (byte)1, "Count", 5L) })));
            SocketConnection.Push(MailManager.NewMailCommand, new SpTable("Type", Guild, "Count", 1));

            Assert.Equal(2, NotifyManager.GetCount(10020, null));
        }
    }
}
