using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Mail;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    public class MailTests
    {
        // The mail panel opened asks for its first tab's mail; the server's answer marks the type requested and reaches the
        // panel's list through the mail manager.
        [Fact]
        public void TheMailListAnswerReachesTheMailPanel()
        {
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                GlobalLogic.StartHotfix(loop);
                SocketConnection.Pending.Clear();

                UIManager.ShowModule("MailPanel");
                SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == "mail.list");
                Assert.Equal(MailType.System, request.Table["Type"].AsByte());
                SpObject mail = new SpTable("Id", 7u, "Type", MailType.System, "Title", "Hello");
                SocketConnection.Answer(request, new SpRpcResult(new SpTable("MailList", new SpList<SpObject>(new[] { mail }))));

                Assert.True(MailManager.isRequestedFirstSystem);
                MailItemSV list = UIManager.GetModule("MailPanel").transform.Find("_mailSystemSv").GetComponent<MailItemSV>();
                Assert.Equal("Hello", list.datasList.Single().mailInfo.mailTitle);
                UIManager.HideModule("MailPanel");
            }
            finally
            {
                MailManager.getList().Clear();
                MailManager.isRequestedFirstSystem = false;
                MailManager.canLoadNextPage = false;
                SocketConnection.Pending.Clear();
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
            }
        }
    }
}
