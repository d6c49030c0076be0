/*
 * Each test writes the definition tables it needs as XML strings into DefinedManager.xmls, loads
 * the Hotfix assembly and starts the hotfix with a new HotFixLoop. It then drives one screen and
 * checks either its buttons or the requests left in SocketConnection.Pending. Tables are written
 * before StartHotfix so the started client can read them. The finally blocks first destroy the
 * loop and release the loader, then clear the static state. They remove each XML entry together
 * with the rows already parsed into the definition singletons and managers, because those statics
 * outlive the test and the next test would otherwise see them.
 */
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // Screens of the started client, opened and clicked as a player does, while the server answers and pushes.
    public class FastFightDailyPayRankUpTests : ServerTestBase
    {
        /// <summary>
        /// Id of the gacha row passed to WithStartedClient; the push, the lookup and the cleanup
        /// all find the activity by this id.
        /// </summary>
        const uint Gacha = 990981;

        /// <summary>
        /// Wraps the given row elements in a root element to form the activity table, then runs
        /// body on a started client. The finally block runs even when an assertion in body throws,
        /// so a failing test still leaves no started hotfix or gacha activity behind.
        /// </summary>
        static void WithStartedClient(string activities, System.Action body)
        {
            DefinedManager.xmls[ActivityDefined.Table] = "<root>" + activities + "</root>";
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                // Drops requests left by an earlier test, so assertions on Pending see only this
                // test's requests.
                SocketConnection.Pending.Clear();
                GlobalLogic.StartHotfix(loop);
                body();
            }
            finally
            {
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(ActivityDefined.Table);
                // Removes the gacha from both the manager's list and the parsed definition map and
                // resets the gacha handler. Otherwise a later test reusing the same id would find
                // it still there.
                ActivityManager.list.RemoveAll(p => p.id == Gacha);
                ActivityDefined.GetInstance().activityMap.Remove(Gacha);
                ActivityManager.activityGachaHandler.Reset();
                // Cleared once more so requests sent during this test don't reach the next one.
                SocketConnection.Pending.Clear();
            }
        }

        [Fact]
        public void TheFastFightScreenWithFreeSweepsLeftAndNoneBoughtShowsItsFastFightButton()
        {
            // One free sweep a day; no sweep to buy. The adventure is at level 7 of its section.
            DefinedManager.xmls[ProjectDefined.Table] =
                "<project><duplicate duplicateFreeTimes='1' buyTimes='0'/></project>";
            // The copy list names the table that holds section 10081's levels, and that name is
            // then used as its own key in xmls.
            DefinedManager.xmls[DuplicateListDefined.Table] =
                "<root><row sectionId='10081' duplicateName='fastFightLevels'/></root>";
            DefinedManager.xmls["fastFightLevels"] = "<root><row sectionId='10081' difficulty='0' id='7'/></root>";
            AdventureHandler adventure = DuplicateManager.adventureHandler;
            // These project values are saved before the hotfix starts and written back in finally,
            // so the one-free-sweep table given here leaves nothing in these statics for other
            // tests.
            int freeTimes = ProjectDefined.GetInstance().duplicateFreeTimes, buyTimes = HotProjectDefined.duplicateBuyTime;
            int autoGetTime = HotProjectDefined.duplicateAutoGetTime;
            uint sweepAward = HotProjectDefined.duplicateSweepAwardId;
            int[] startLevel = HotProjectDefined.duplicateStartLevel, endLevel = HotProjectDefined.duplicateEndLevel;
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            SocketConnection.Pending.Clear();
            try
            {
                GlobalLogic.StartHotfix(loop);
                // Section 10081, difficulty 0 and level 7 match the only row of fastFightLevels,
                // so the panel is shown for a listed level.
                SocketConnection.Push(DuplicateManager.AdventureLevelCommand,
                    new SpTable("SectionId", 10081, "Difficulty", 0, "LevelId", 7));
                UIManager.ShowModule("AdventureFastFightAlertNewPanel", adventure.GetCurrentFightingDefinition());

                GameObject fastFight =
                    UIManager.GetModule("AdventureFastFightAlertNewPanel").transform.Find("FastButton").gameObject;
                // With one free sweep and zero sweeps to buy, the button must still be active, so
                // sweeping does not depend on having sweeps to buy.
                Assert.True(fastFight.activeSelf);
                UIManager.HideModule("AdventureFastFightAlertNewPanel");
            }
            finally
            {
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(ProjectDefined.Table);
                DefinedManager.xmls.Remove(DuplicateListDefined.Table);
                DefinedManager.xmls.Remove("fastFightLevels");
                ProjectDefined.GetInstance().duplicateFreeTimes = freeTimes;
                HotProjectDefined.duplicateBuyTime = buyTimes;
                HotProjectDefined.duplicateAutoGetTime = autoGetTime;
                HotProjectDefined.duplicateSweepAwardId = sweepAward;
                HotProjectDefined.duplicateStartLevel = startLevel;
                HotProjectDefined.duplicateEndLevel = endLevel;
                // Clears the fight position and the level list that the push and the table filled
                // in.
                adventure.SetCurrentFightDefinition(null);
                adventure.levelList.Clear();
                SocketConnection.Pending.Clear();
            }
        }

        [Fact]
        public void TheDailyPayScreenOpenWithoutItsActivityLetsAnotherActivitysPushThrough()
        {
            // No daily top-up activity is running; a gacha is.
            WithStartedClient("<row id='990981' type='gacha'/>", () =>
            {
                // Opened with no argument while the activity table holds no daily-pay row.
                UIManager.ShowModule("DailyPayPanel");
                try
                {
                    // The push arrives while that panel is open. The assert checks that the gacha
                    // still reached ActivityManager instead of being stopped by the panel.
                    SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", Gacha, "Json", "{}"));

                    Assert.NotNull(ActivityManager.GetActivityInfo(Gacha));
                }
                finally
                {
                    // Hidden inside WithStartedClient's body, so it is closed before the teardown
                    // destroys the loop.
                    UIManager.HideModule("DailyPayPanel");
                }
            });
        }

        [Fact]
        public void TheOneKeyRankUpStillOffersAHeroWhoseCopiesAnotherHerosFailedTryHadTaken()
        {
            // Camp 2: unit 181 (three rank-4 copies), whose rank 5 costs a rank-4 and a rank-3 hero of the camp, of which
            // the player has none of rank 3; unit 182 (two rank-4 copies), whose rank 5 costs one rank-4 hero of the camp.
            DefinedManager.xmls[UnitDefined.Table] =
                "<root><row id='181' camp='2' rank='4'/><row id='182' camp='2' rank='4'/></root>";
            // Trace: all five heroes are camp 2 and rank 4. Unit 181's rank 5 needs one rank-4 and
            // one rank-3 hero, and there is no rank-3 hero, so it fails whichever rank-4 copy it
            // takes. Unit 182's rank 5 needs one rank-4 hero, which any of the other four can
            // give, including copies of 181 that the failed try may have held.
            DefinedManager.xmls[HeroUpgradeDefined.RankUpTable] = "<root>"
                + "<row uintId='181' rank='5' heroIds='0,0' heroCamps='2,2' costs='1,1' heroRanks='4,3'/>"
                + "<row uintId='182' rank='5' heroIds='0' heroCamps='2' costs='1' heroRanks='4'/></root>";
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            SocketConnection.Pending.Clear();
            GlobalLogic.StartHotfix(loop);
            try
            {
                SocketConnection.Push(HeroManager.AddHeroCommand, new SpTable("HeroList", new SpList<SpObject>(new SpObject[]
                {
                    new SpTable("Uid", 81u, "UnitId", 181u, "Rank", (byte)4, "Level", 30u),
                    new SpTable("Uid", 82u, "UnitId", 181u, "Rank", (byte)4, "Level", 20u),
                    new SpTable("Uid", 83u, "UnitId", 181u, "Rank", (byte)4, "Level", 10u),
                    new SpTable("Uid", 84u, "UnitId", 182u, "Rank", (byte)4, "Level", 20u),
                    new SpTable("Uid", 85u, "UnitId", 182u, "Rank", (byte)4, "Level", 10u),
                })));

                // The hero list's one-key rank button offers unit 182's rank-up; its confirm asks the server for it.
                UIManager.ShowModule("HeroListPanel");
                GameObject rank = UIManager.GetModule("HeroListPanel").transform.Find("OnePutRankBtn").gameObject;
                UIEventListener.Get(rank).onClick(rank);
                Assert.NotNull(UIManager.GetModule("HeroQuickyRankPanel"));
                GameObject sure = UIManager.GetModule("HeroQuickyRankPanel").transform.Find("SureBtn").gameObject;
                UIEventListener.Get(sure).onClick(sure);

                // Exactly one request, the one for unit 182; zero would mean 182 was dropped after
                // 181 failed, and two would mean a second rank-up was sent.
                Assert.Single(SocketConnection.Pending, r => r.Command == "c4184");
            }
            finally
            {
                // Both panels are hidden before the loop is destroyed.
                UIManager.HideModule("HeroQuickyRankPanel");
                UIManager.HideModule("HeroListPanel");
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(UnitDefined.Table);
                DefinedManager.xmls.Remove(HeroUpgradeDefined.RankUpTable);
                // The parsed unit and rank-up rows are removed by id, and the heroes added by the
                // push are cleared with the hero list.
                UnitDefined.GetInstance().list.RemoveAll(d => d.id == 181 || d.id == 182);
                HeroUpgradeDefined.GetInstance().rankUpDict.Remove(181);
                HeroUpgradeDefined.GetInstance().rankUpDict.Remove(182);
                HeroManager.GetList().Clear();
                HeroManager.ClearHeroGet();
                SocketConnection.Pending.Clear();
            }
        }
    }
}
