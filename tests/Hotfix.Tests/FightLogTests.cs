using System;
using System.Linq;
using System.Reflection;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    public class FightLogTests : IDisposable
    {
        private readonly int _sceneType = SceneManager.currentType;
        private readonly HotFixLoop _loop = new HotFixLoop();

        public FightLogTests()
        {
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(_loop);
        }

        [Fact]
        public void TheServersFightLogGivesTheResultPanelsStatisticsItsRounds()
        {
            // The server's log of the fight: two rounds, a hit in the first and an added buff in the second (no unit
            // records: each unit gets a statistics row, which the screen's row prefab, not here, cannot show).
            SpObject[] records =
            {
                new SpTable("a", FightBaseDecode.RoundCode),
                new SpTable("a", 7, "b", 11, "c", -300, "d", 1),
                new SpTable("a", FightBaseDecode.RoundCode),
                new SpTable("a", 23, "b", 1, "c", 11, "e", 1, "f", 3001),
            };
            SpObject logs = new SpList<SpObject>(new SpList<SpObject>(records));
            SocketConnection.Push(DuplicateManager.AdventureLevelCommand, new SpTable("SectionId", 10002, "Difficulty", 0,
                "LevelId", 5));
            UIManager.ShowModule("ToolBar", true);
            GameObject boss = UIManager.GetModule("ToolBar").transform.Find("Centre/Fight/_bossButton").gameObject;
            UIEventListener.Get(boss).onClick(boss);
            SocketConnection.Push(FightManager.LogCommand, new SpTable("Logs", logs));
            var request = SocketConnection.Pending.Single(r => r.Command == "adventure.fight");
            SocketConnection.Answer(request, new SpRpcResult(new SpTable("IsWin", true)));
            EngineLoop.Step(0.1f);

            GameObject statistics = UIManager.GetModule("AdventureResultPanel").transform.Find("_dateBtnWin").gameObject;
            UIEventListener.Get(statistics).onClick(statistics);
            Transform panel = UIManager.GetModule("DamageStatisticsPanel2").transform;
            Assert.Equal("回合数:2", panel.Find("RoundLabel").GetComponent<UILabel>().text);
        }

        public void Dispose()
        {
            UIManager.HideModule("DamageStatisticsPanel2");
            UIManager.HideModule("AdventureResultPanel");
            UIManager.HideModule("ToolBar");
            EngineLoop.Step(0f);
            DuplicateManager.adventureHandler.SetCurrentFightDefinition(null);
            DuplicateManager.adventureHandler.levelStatus.Clear();
            FightManager.fightLogHandler.Clear();
            FightManager.statisticsHandler.Clear();
            SocketConnection.Pending.Clear();
            SceneManager.currentType = _sceneType;
            _loop.OnDestroy();
            wxb.HotfixLoader.Release();
            FightManager.hotfixHandlers.Clear();
            GlobalLogic.hotfix = null;
        }
    }
}
