using System;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Mail;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // A button of a shown screen, wired as the client wires it, runs src's click handler.
    public class WiredClickTests : IDisposable
    {
        const byte Guild = 3;
        readonly HotFixLoop loop = new HotFixLoop();

        public WiredClickTests()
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
            SocketConnection.Pending.Clear();
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
        }

        // On the guild mail tab holding a mail whose attachment is not taken, the get-all button asks the server for all the
        // guild mail's attachments (src's OnGetAllButtonClick).
        [Fact]
        public void TheMailPanelsGetAllButtonAsksForTheShownTypesAttachments()
        {
            UIManager.ShowModule("MailPanel", (object)new object[] { Guild });
            SocketConnection.Request list = SocketConnection.Pending.Single(r => r.Command == "mail.list");
            SocketConnection.Answer(list, new SpRpcResult(new SpTable("MailList", new SpList<SpObject>(new SpObject[] { new SpTable("Id", 8u, "Type", Guild,
                "Attachment", new SpList<SpObject>(new SpObject[] { new SpTable("Id", 1u, "Type", (byte)1, "Count", 5L) })) }))));

            GameObject button = UIManager.GetModule("MailPanel").transform.Find("_getAllButton").gameObject;
            UIEventListener.Get(button).onClick(button);

            SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == "mail.attachment");
            Assert.Equal(Guild, request.Table["Type"].AsByte());
            Assert.Equal(0u, request.Table["Id"].AsUint());
        }
    }
}
