/*
 * The constructor starts the client and switches the throne manager to its all-servers handler;
 * Dispose restores the handler captured before that. The test opens the detail panel for a holder
 * with one line-up, answers its c4075 request so that line-up becomes known, then reopens the
 * panel with a second one and inspects the new request.
 */
using System;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.UI;
using Dalnoro.Module;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    // The three thrones of all servers, and a holder (990134) of the first throne with his line-ups.
    public class ThroneHolderLineUpTests : ServerTestBase, IDisposable
    {
        const uint MirrorA = 990132, MirrorB = 990133, Holder = 990134;
        readonly HotFixLoop loop = new HotFixLoop();
        /// <summary>
        /// This is captured as the instance is built, before the constructor changes the current
        /// handler.
        /// </summary>
        readonly BaseThroneNewHandler handler = ThroneNewManager.curHandler;

        public ThroneHolderLineUpTests()
        {
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            ThroneNewManager.SetCurHandler(ThroneNewManager.AllServerManager);
        }

        public void Dispose()
        {
            UIManager.HideModule("ThroneDetailNewPanel");
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            ThroneNewManager.AllServerManager.Clear();
            ThroneNewManager.SetCurHandler(handler);
            SocketConnection.Pending.Clear();
        }

        static SpObject Mirror(uint id)
        {
            // The mirror JSON names the same user id as Holder.
            return new SpTable("id", id, "mirror", "{\"Type\":1,\"UserId\":990134}");
        }

        static ThronePlayerFormationOpenParm Holding(params uint[] mirror)
        {
            return new ThronePlayerFormationOpenParm { roleId = Holder, pos = ThroneNewManager.YuQing, nickName = "Lin", mirror = mirror };
        }

        // The holder's first line-up was seen before, his second was not: it is asked for.
        [Fact]
        public void AHolderWhoseFirstLineUpIsKnownAndSecondIsNotHasTheSecondAskedFor()
        {
            UIManager.ShowModule("ThroneDetailNewPanel", Holding(MirrorA));
            // Answering with MirrorA makes that line-up known to the client before the panel is
            // opened again.
            Answer("c4075", List(Mirror(MirrorA)));
            UIManager.HideModule("ThroneDetailNewPanel");

            UIManager.ShowModule("ThroneDetailNewPanel", Holding(MirrorA, MirrorB));

            // The fresh request's id list must include MirrorB, the line-up that was never
            // answered.
            Assert.Contains(MirrorB, SocketConnection.Pending.Single(r => r.Command == "c4075").Table["id"].ToUintArray());
        }
    }
}
