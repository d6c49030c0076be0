/*
 * Four separate client tests, each of which sets up shared static state such as config XML,
 * pending socket requests, the loaded assembly or event handlers, then puts it back in a finally
 * block so later tests start clean. Each test drives a client manager or panel, answers its
 * outgoing request by command name, and checks the event raised or the UI shown.
 */
using System.Collections.Generic;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    public class ResearchFarmSettlementEquipTests : ServerTestBase
    {
        // The extended guild research table starts with research id 0, and the next pro reuses that id: each pro keeps its own.
        [Fact]
        public void ResearchTableStartingWithIdZeroLoadsEachProsResearch()
        {
            // Two rows for pro 1 with levels 1 and 2 give that research a maxLevel of 2, and the
            // single pro 2 row with the same researchId 0 must still load under its own pro.
            DefinedManager.xmls["researchExtend"] = "<root><row pro='1' researchId='0' level='1'/><row pro='1' researchId='0' level='2'/>"
                + "<row pro='2' researchId='0' level='1'/></root>";
            try
            {
                ResearchExtendDefined table = ResearchExtendDefined.GetInstance();
                Assert.Equal(2u, table.GetResearchDef(1, 0).maxLevel);
                Assert.Equal(2, table.GetResearchDef(2, 0).pro);
            }
            finally
            {
                // Loading an empty root through GetInstance before the key is removed leaves the
                // singleton holding none of these test rows.
                DefinedManager.xmls["researchExtend"] = "<root/>";
                ResearchExtendDefined.GetInstance();
                DefinedManager.xmls.Remove("researchExtend");
            }
        }

        // A spirit fed in a friend's garden whose answer comes after the player went on to another garden still counts as fed.
        [Fact]
        public void FeedAnsweredAfterVisitingAnotherGardenIsStillReported()
        {
            // Other is only a second garden to visit between the feed and its answer.
            const uint Friend = 990501, Other = 990502;
            var fed = new List<uint>();
            // The handler keeps the first argument, the user whose spirit was fed.
            System.Action<uint, uint> seen = (user, id) => fed.Add(user);
            // Emptying the queue first means each Answer can only match a request this test sent.
            SocketConnection.Pending.Clear();
            HomeworldFarmManager.OnReqFeedBack += seen;
            try
            {
                // The feed's answer (c4365) is held back until after the visit to Other has been
                // answered, which is the case under test.
                HomeworldFarmManager.ReqInitInfo();
                Answer("c4368", new SpTable("Level", 1));
                HomeworldFarmManager.ReqOtherInfo(Friend);
                Answer("c4367", new SpTable("GardenLevel", 1));
                HomeworldFarmManager.ReqFeedSeed(Friend, 3);
                HomeworldFarmManager.ReqOtherInfo(Other);
                Answer("c4367", new SpTable("GardenLevel", 1));
                Answer("c4365", new SpTable());

                // Exactly one report, and it is for Friend, not for the garden shown when the
                // answer arrived.
                Assert.Equal(new[] { Friend }, fed);
                // The feed log is read from the player's own farm info, keyed by the player's role
                // id.
                Assert.Contains(Friend, HomeworldFarmManager.GetInfo(UserManager.roleId).FeedLog);
            }
            finally
            {
                HomeworldFarmManager.OnReqFeedBack -= seen;
                HomeworldFarmManager.Clear();
                SocketConnection.Pending.Clear();
            }
        }

        // The settlement screen opened in the main city with no result (outside a replay) still sets up and shows the win.
        [Fact]
        public void SettlementScreenWithoutAResultShowsTheWin()
        {
            // The scene type is static, so it is saved here and restored in the finally block.
            int sceneType = SceneManager.currentType;
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                GlobalLogic.StartHotfix(loop);
                SceneManager.currentType = SceneType.MainCity;
                UIManager.ShowModule("AdventureResultPanel");
                // Stepping the loop one frame lets the opened panel run its setup before its
                // children are inspected.
                EngineLoop.Step(0.1f);

                Transform screen = UIManager.GetModule("AdventureResultPanel").transform;
                Assert.True(screen.Find("WinGroup").gameObject.activeSelf);
                // The replay button stays hidden because the screen was not opened from a replay.
                Assert.False(screen.Find("Panel/VcrButton").gameObject.activeSelf);
                UIManager.HideModule("AdventureResultPanel");
            }
            finally
            {
                SceneManager.currentType = sceneType;
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                // Clearing the static reference after Release keeps the next test from reaching a
                // stopped loop.
                GlobalLogic.hotfix = null;
            }
        }

        // An equipment piece in the bag (no hero) is ranked up: the request goes out, and its answer reports the rank-up.
        [Fact]
        public void RankUpOfEquipmentWithoutAHeroIsSentAndReported()
        {
            var upped = new List<uint>();
            // The handler keeps the second argument, the id that the piece was ranked up to.
            System.Action<uint, uint> seen = (id, next) => upped.Add(next);
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            EquipManager.OnEquipUp += seen;
            try
            {
                // The arguments are a null hero, the piece's id, an empty rank-up list and the id
                // that is expected to come back in the report.
                EquipManager.ReqEquipUp(null, 990601, new List<EquipRankUpInfo>(), 990602);
                Answer("c3504", new SpTable());

                Assert.Equal(new[] { 990602u }, upped);
            }
            finally
            {
                EquipManager.OnEquipUp -= seen;
                wxb.HotfixLoader.Release();
                SocketConnection.Pending.Clear();
            }
        }
    }
}
