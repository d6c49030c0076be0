/*
 * Two end-to-end fights are driven through the started client's screens: an adventure level fought
 * from the main city's tool bar, and a daily challenge level fought through the fight setting.
 * Each test records the module names shown through UIManager.OnModuleShow and the result passed to
 * the handler's finish event, clicks buttons as a player does, and then answers the single pending
 * request to finish the fight. The asserts check the scene type, the passed level, the screens
 * shown in order and the request fields. The finally blocks unsubscribe first, clear the fight
 * state, return to the login scene and step the engine loop once so the switch runs, then restore
 * the saved scene type before releasing the hotfix and removing the tables and parsed rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.DailyChallenge;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    public class FightTests
    {
        [Fact]
        public void TheFightBarsBossButtonFightsTheAdventureLevelShowsItsResultLeavesToTheMainCityThenFightsTheNextLevel()
        {
            // Empties Pending before anything runs, so the Single lookups below can only match
            // this test's requests.
            SocketConnection.Pending.Clear();
            // Saved so that finally can put the scene type back after the fight and the return to
            // login have changed it.
            int sceneType = SceneManager.currentType;
            HotFixLoop loop = new HotFixLoop();
            var shown = new List<string>();
            // Keeps module names in the order they are shown; the count argument is ignored.
            Action<string, int> onShow = (name, count) => shown.Add(name);
            BattleResultInfo finished = null;
            // Holds the last result passed to the finish event. It stays null if the event never
            // fires, in which case the isWin assert throws.
            Action<BattleResultInfo> onFinish = info => finished = info;
            // A function that opens on passing this level (its open condition 2: section, difficulty, level): the settlement
            // screen notes it on a win; the adventure (1054) is open.
            DefinedManager.xmls[FuncOpenTipsDefined.Table] =
                "<root><row id='77' openDict2='10002,0,4' isNotice='1'/><row id='1054'/></root>";
            // The key is per role. The settlement writes the id of the function just opened under
            // it, which is asserted as 77 below and deleted in finally.
            string openFuncKey = Dalnoro.App.User.UserManager.roleId + "App.OpenFunc";
            // The section's levels 4 and 5 (in the copy table the copy list names for the section).
            DefinedManager.xmls[DuplicateListDefined.Table] =
                "<root><row sectionId='10002' duplicateName='adventureLevels'/></root>";
            // Two rows let the test check that the boss button moves from level 4 to level 5 once
            // level 4 is passed.
            DefinedManager.xmls["adventureLevels"] =
                "<root><row sectionId='10002' difficulty='0' id='4'/><row sectionId='10002' difficulty='0' id='5'/></root>";
            AdventureHandler adventure = DuplicateManager.adventureHandler;
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            try
            {
                GlobalLogic.StartHotfix(loop);
                adventure.OnAdventureFinish += onFinish;
                // Makes level 4 of section 10002, difficulty 0, the level being fought, which the
                // request asserts below expect.
                SocketConnection.Push(DuplicateManager.AdventureLevelCommand,
                    new SpTable("SectionId", 10002, "Difficulty", 0, "LevelId", 4));
                UIManager.ShowModule("ToolBar");
                // Subscribed after ToolBar is shown, so the list starts empty and only collects
                // screens opened by the fight.
                UIManager.OnModuleShow += onShow;

                // The bottom-right bar's adventure button turns the main city to its adventure view, with the fight bar.
                GameObject toAdventure =
                    UIManager.GetModule("ToolBar").transform.Find("BOTTOM_RIGHT/_adventureButton").gameObject;
                UIEventListener.Get(toAdventure).onClick(toAdventure);

                // The fight bar's boss button asks the server for the fight of the level being fought.
                GameObject boss = UIManager.GetModule("ToolBar").transform.Find("Centre/Fight/_bossButton").gameObject;
                UIEventListener.Get(boss).onClick(boss);
                // Single throws when there is no matching request or more than one, so a doubled
                // send fails here.
                var request = SocketConnection.Pending.Single(r => r.Command == "adventure.fight");
                Assert.Equal(10002u, request.Table["SectionId"].AsUint());
                Assert.Equal(4u, request.Table["LevelId"].AsUint());

                // The server's log of the fight: two rounds, a hit in the first and an added buff in the second.
                SpObject[] records =
                {
                    new SpTable("a", FightBaseDecode.RoundCode),
                    new SpTable("a", 7, "b", 11, "c", -300, "d", 1),
                    new SpTable("a", FightBaseDecode.RoundCode),
                    new SpTable("a", 23, "b", 1, "c", 11, "e", 1, "f", 3001),
                };
                // The log is pushed before the answer, so it is already held when the result
                // screen opens; its two RoundCode records mark the start of two rounds.
                SocketConnection.Push(FightManager.LogCommand,
                    new SpTable("Logs", new SpList<SpObject>(new SpList<SpObject>(records))));
                // Answering with a win finishes the fight: the scene is now the fight scene, the
                // finish event has fired and the result panel is shown.
                SocketConnection.Answer(request, new SpRpcResult(new SpTable("IsWin", true)));
                Assert.Equal(SceneType.FIGHT, SceneManager.currentType);
                var fight = (SceneFightInfo)SceneManager.currentInfo.extendData;
                Assert.Equal(FightWayType.AdventureFight, fight.fightWayType);
                Assert.True(finished.isWin);
                Assert.Equal(4u, finished.levelId);
                // The win marks level 4 as passed, and that is what later moves the boss button on
                // to level 5.
                Assert.True(adventure.GetLevelIsPass(10002, 0, 4));
                // The result panel is the only module shown since the subscription.
                Assert.Equal(new[] { "AdventureResultPanel" }, shown);
                // Function 77's open condition 10002,0,4 is exactly the level just passed, so its
                // id is the one stored.
                Assert.Equal(77, PlayerPrefs.GetInt(openFuncKey));

                // The result's statistics button shows the log's rounds.
                GameObject statistics = UIManager.GetModule("AdventureResultPanel").transform.Find("_dateBtnWin").gameObject;
                UIEventListener.Get(statistics).onClick(statistics);
                Transform panel = UIManager.GetModule("DamageStatisticsPanel2").transform;
                // Two RoundCode records in the log give a round count of 2.
                Assert.Equal("回合数:2", panel.Find("RoundLabel").GetComponent<UILabel>().text);

                // The result's close button leaves the fight scene for the main city.
                GameObject close = UIManager.GetModule("AdventureResultPanel").transform.Find("_closeButton").gameObject;
                UIEventListener.Get(close).onClick(close);
                Assert.Equal(SceneType.MainCity, SceneManager.currentType);

                // The level passed, the boss button, shown again by the main city's start in its adventure view, asks for
                // the fight of the next level listed.
                EngineLoop.Step(0f);
                // The zero-length step above let the main city's start run, and that start shows
                // the boss button again in the adventure view.
                Assert.True(boss.activeInHierarchy);
                // Cleared so that the Single below sees only the second fight's request.
                SocketConnection.Pending.Clear();
                UIEventListener.Get(boss).onClick(boss);
                request = SocketConnection.Pending.Single(r => r.Command == "adventure.fight");
                // Level 5 is the row after level 4 in adventureLevels.
                Assert.Equal(5u, request.Table["LevelId"].AsUint());
            }
            finally
            {
                // Unsubscribed first so that nothing the teardown shows or finishes reaches this
                // test's lists.
                UIManager.OnModuleShow -= onShow;
                adventure.OnAdventureFinish -= onFinish;
                adventure.SetCurrentFightDefinition(null);
                adventure.levelStatus.Clear();
                adventure.levelList.Clear();
                // The adventure view set by the tool bar click is static, so it is turned off
                // here.
                Dalnoro.App.MainCity.MainCityManager.isAdventure = false;
                FightManager.fightLogHandler.Clear();
                FightManager.statisticsHandler.Clear();
                // Going to the login scene and stepping once leaves the main city before the loop
                // is destroyed.
                SceneManager.GotoLogin();
                EngineLoop.Step(0f);
                SocketConnection.Pending.Clear();
                SceneManager.currentType = sceneType;
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                DefinedManager.xmls.Remove(FuncOpenTipsDefined.Table);
                DefinedManager.xmls.Remove(DuplicateListDefined.Table);
                DefinedManager.xmls.Remove("adventureLevels");
                // The parsed rows are removed by key as well as the XML, since the singletons keep
                // them after the XML entry is gone.
                DuplicateListDefined.GetInstance().sectionNames.Remove(10002);
                FuncOpenTipsDefined.GetInstance().funcMap.Remove(77);
                FuncOpenTipsDefined.GetInstance().funcMap.Remove(1054);
                PlayerPrefs.DeleteKey(openFuncKey);
                // Handlers the hotfix registered with FightManager are cleared before the hotfix
                // reference is dropped.
                FightManager.hotfixHandlers.Clear();
                GlobalLogic.hotfix = null;
            }
        }

        [Fact]
        public void ADailyChallengeLevelsChallengeFightsItThroughTheFightSettingAndJumpsBackToTheDailyChallenges()
        {
            SocketConnection.Pending.Clear();
            int sceneType = SceneManager.currentType;
            HotFixLoop loop = new HotFixLoop();
            var shown = new List<string>();
            Action<string, int> onShow = (name, count) => shown.Add(name);
            BattleResultInfo finished = null;
            Action<BattleResultInfo> onFinish = info => finished = info;
            // The diamond copy, with a time a day, and its level 4 (in the copy table the copy list names for its section).
            uint section = (uint)DailyChallengeType.DIAMOND_COPY;
            // The DIAMOND_COPY value is used as the section id in all three tables and in the
            // request asserts, with one challenge allowed a day.
            DefinedManager.xmls[DailyChallengeDefined.Table] = $"<root><row sectionId='{section}' dailyTimes='1'/></root>";
            DefinedManager.xmls[DuplicateListDefined.Table] =
                $"<root><row sectionId='{section}' duplicateName='dailyLevels'/></root>";
            // Difficulty 1, level 4 is the only level, so it is the grid's first row.
            DefinedManager.xmls["dailyLevels"] = $"<root><row sectionId='{section}' difficulty='1' id='4'/></root>";
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            try
            {
                GlobalLogic.StartHotfix(loop);
                DuplicateManager.dailyChallengeHandler.OnFinish += onFinish;

                // The level row's challenge opens the fight setting, whose go fights the level (src's GemDupFightHandler).
                UIManager.ShowModule("DailyChallengesPanel", DailyChallengeType.DIAMOND_COPY);
                Transform row = UIManager.GetModule("DailyChallengesPanel").transform.Find("_grid").GetChild(0);
                GameObject challenge = row.Find("ChallengeButton").gameObject;
                UIEventListener.Get(challenge).onClick(challenge);
                GameObject go = UIManager.GetModule("FightSettingPanel2").transform.Find("_saveButton").gameObject;
                // Subscribed after the fight setting opens and before go is clicked, so the list
                // starts with the screens the fight itself shows.
                UIManager.OnModuleShow += onShow;
                UIEventListener.Get(go).onClick(go);
                // The fight scene is entered on go, before any answer, and the finish request is
                // already pending at that point.
                Assert.Equal(SceneType.FIGHT, SceneManager.currentType);
                Assert.Equal(63, ((SceneFightInfo)SceneManager.currentInfo.extendData).fightWayType);
                var request = SocketConnection.Pending.Single(r => r.Command == "dailyChallenge.finish");
                Assert.Equal(section, request.Table["SectionId"].AsUint());
                Assert.Equal(4u, request.Table["LevelId"].AsUint());

                // The win is recorded for the level: finished carries level 4 and the manager
                // marks it as passed.
                SocketConnection.Answer(request, new SpRpcResult(new SpTable("IsWin", true)));
                Assert.True(finished.isWin);
                Assert.Equal(4u, finished.levelId);
                Assert.True(DailyChallengesManager.GetIsPass((int)section, 4));
                Assert.Equal(new[] { "AdventureResultPanel" }, shown);

                // The result's close button leaves the fight scene, which jumps back to the daily challenges.
                GameObject close = UIManager.GetModule("AdventureResultPanel").transform.Find("_closeButton").gameObject;
                UIEventListener.Get(close).onClick(close);
                Assert.Equal(SceneType.MainCity, SceneManager.currentType);
                // Closing the result adds the daily challenges panel after it, which is the jump
                // back.
                Assert.Equal(new[] { "AdventureResultPanel", "DailyChallengesPanel" }, shown);
            }
            finally
            {
                UIManager.OnModuleShow -= onShow;
                DuplicateManager.dailyChallengeHandler.OnFinish -= onFinish;
                // All three panels are hidden in case a failing assert left them open.
                foreach (string module in new[] { "AdventureResultPanel", "FightSettingPanel2",
                    "DailyChallengesPanel" })
                {
                    UIManager.HideModule(module);
                }
                // Clears the level being fought and the pass that the win added.
                DailyChallengesManager.fightLevelDefinition = null;
                DailyChallengesManager.passLevels.Remove(4);
                SceneManager.GotoLogin();
                EngineLoop.Step(0f);
                SocketConnection.Pending.Clear();
                SceneManager.currentType = sceneType;
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                DefinedManager.xmls.Remove(DailyChallengeDefined.Table);
                DefinedManager.xmls.Remove(DuplicateListDefined.Table);
                DefinedManager.xmls.Remove("dailyLevels");
                // The parsed daily-challenge and copy-list rows are removed by section.
                DailyChallengeDefined.GetInstance().dict.Remove(section);
                DuplicateListDefined.GetInstance().sectionNames.Remove(section);
                FightManager.hotfixHandlers.Clear();
                GlobalLogic.hotfix = null;
            }
        }
    }
}
