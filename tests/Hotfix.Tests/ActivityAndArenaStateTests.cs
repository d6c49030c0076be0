/*
 * Tests the client's activity and arena state after it starts and after server answers and pushes
 * arrive. The constructor seeds two activity rows and the link game's config before loading the
 * Hotfix assembly and starting the hot-fix loop, so the started client reads them. Dispose stops
 * the loop and releases the assembly. It then removes everything stored under the two ids from the
 * static maps, lists and handlers, which outlive the test. The tests cover a hero call push, the
 * link game board fill, a list holding a treasury with no claims, and the top arena's defence
 * requests.
 */
using System;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Arena;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // Activities and arenas of the started client, as the server's answers and pushes leave them.
    public class ActivityAndArenaStateTests : ServerTestBase, IDisposable
    {
        /// <summary>
        /// The seeded activity rows use these ids, and Dispose removes every entry stored under
        /// them.
        /// </summary>
        const uint HeroCall = 990971, Treasury = 990972;
        readonly HotFixLoop loop = new HotFixLoop();

        public ActivityAndArenaStateTests()
        {
            DefinedManager.xmls[ActivityDefined.Table] = "<root><row id='990971' type='ghostGacha'/><row id='990972' type='treasury'/></root>";
            // The link game's board: 8 by 6, its first and last columns and its first row left empty.
            DefinedManager.xmls[ProjectDefined.Table] = "<project><linkGame time='60' cellX='8' cellY='6' unitScore='1' refreshCost='1'"
                + " timeScore='1' passX='0,7' passY='0' card='1,2' grade='0' gradeDes='a' des='d'/></project>";
            // Emptied before the start, so the pending list holds only requests the started client
            // sends.
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(ActivityDefined.Table);
            DefinedManager.xmls.Remove(ProjectDefined.Table);
            ActivityDefined.GetInstance().activityMap.Remove(HeroCall);
            ActivityDefined.GetInstance().activityMap.Remove(Treasury);
            ActivityManager.list.RemoveAll(p => p.id == HeroCall || p.id == Treasury);
            HotfixActivityManager.activityHeroCallHandler.Reset();
            HotfixActivityManager.activityTreasuryHandler.Reset();
            HotfixArenaManager.topArenaHandler.Reset();
            SocketConnection.Pending.Clear();
        }

        [Fact]
        public void AHeroCallPushWithItsClaimsKeepsTheDrawCounts()
        {
            // The push's "m" becomes allTimes and its "n" becomes usetimes. The claims in GotJson
            // must leave both counts as the push set them.
            SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", HeroCall, "Json", "{\"m\":5,\"n\":2}", "GotJson", "{\"1\":1}"));

            HeroCallData data = HotfixActivityManager.activityHeroCallHandler.GetDataById(HeroCall);
            Assert.Equal(5, data.allTimes);
            Assert.Equal(2, data.usetimes);
        }

        [Fact]
        public void ALinkGameBoardWithMorePassColumnsThanRowsIsFilledWhole()
        {
            // The handler reads the seeded board config in Init. Start and End then run one round,
            // after which the cards are counted.
            ActivityLinkGameHandler game = new ActivityLinkGameHandler();
            game.Init();
            game.Start();
            game.End();

            int cards = 0;
            for (int x = 0; x < game.cellX; x++)
            {
                for (int y = 0; y < game.cellY; y++)
                {
                    cards += game.GetCard(x, y) != 0 ? 1 : 0;
                }
            }
            // An 8 by 6 board has 48 cells. Leaving columns 0 and 7 and row 0 empty leaves 6
            // columns by 5 rows, so 30 cards.
            Assert.Equal(30, cards);
        }

        [Fact]
        public void ATreasuryWithNoClaimsYetLetsTheActivityListReadOn()
        {
            // The treasury entry, whose GotJson is an empty array, comes before the hero call. The
            // hero call is still read after it.
            Answer(ActivityManager.ListCommand, new SpTable("List", List(
                new SpTable("Id", Treasury, "Step", 10, "GotJson", "[]"),
                new SpTable("Id", HeroCall, "Json", "{\"m\":5}"))));

            Assert.Equal(5, HotfixActivityManager.activityHeroCallHandler.GetDataById(HeroCall).allTimes);
        }

        [Fact]
        public void AnEmptyDefenceAnswerLetsTheNextTopArenaDefenceRequestGo()
        {
            ArenaDefenceInfo info;
            HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(7u, out info);
            // Each defence request is followed by one zero-time step of the engine loop before the
            // pending list is read.
            EngineLoop.Step(0f);
            Answer("c3107", List());
            // After the empty answer, error 1702 is no longer counted as ignored.
            Assert.False(SocketConnection.IsIgnoredError(1702));

            HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(8u, out info);
            EngineLoop.Step(0f);

            // Single fails unless exactly one defence request is pending, and that request must
            // carry the second user id, 8.
            Assert.Equal(8u, SocketConnection.Pending.Single(r => r.Command == "c3107").Table["UserId"].AsUint());
        }
    }
}
