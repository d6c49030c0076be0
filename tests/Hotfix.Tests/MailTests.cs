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

        // New GM mail pushed by the server counts on the GM tab's red dot (src's 10019 handle) and tells the red dots.
        [Fact]
        public void NewMailPushedCountsOnItsTabsRedDot()
        {
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            int told = 0;
            System.Action<int, object> onChanged = (type, id) => told += type == 10019 ? 1 : 0;
            try
            {
                GlobalLogic.StartHotfix(loop);
                NotifyManager.OnNotifyValueChanged += onChanged;
                SocketConnection.Push(MailManager.NewMailCommand, new SpTable("Type", (byte)2, "Count", 1));
                Assert.Equal(1, told);
                Assert.Equal(1, NotifyManager.GetCount(10019, null));
            }
            finally
            {
                NotifyManager.OnNotifyValueChanged -= onChanged;
                MailManager.SetUnReadCount(2, 0, 0);
                MailManager.GetNewCountByType(2).count = 0;
                SocketConnection.Pending.Clear();
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
            }
        }
    }
}
