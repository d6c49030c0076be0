using System;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Net;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // An arena fight fought from the matching screen ends in the arena's settlement, which src's arena-fights quest counts.
    public class ArenaFightTests : ServerTestBase, IDisposable
    {
        const uint Quest = 990301;
        readonly HotFixLoop loop = new HotFixLoop();

        static void Click(GameObject button)
        {
            UIEventListener.Get(button).onClick(button);
        }

        public ArenaFightTests()
        {
            // The client's arena-fights quest (1002: the stand-in's number of its type, QuestProcessManager's
            // PvpTimesProcessType).
            DefinedManager.xmls[AchieveDefined.Table] = "<root><row id='990301' processType='1002' stepMax='5'/></root>";
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            UIManager.HideModule("ItemGetPanel");
            UIManager.HideModule("AdventureResultPanel");
            UIManager.HideModule("FightSettingPanel2");
            UIManager.HideModule("ArenaMatchingPanel");
            ArenaManager.arenaHandler.opponentList.Clear();
            SocketConnection.Pending.Clear();
            QuestProcessManager.ClearList();
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(AchieveDefined.Table);
            AchieveDefined.GetInstance().list.RemoveAll(d => d.id == Quest);
            QuestManager.Reset();
            // src's quest manager listens for the day's reset from its Initialize on; the client drops that at re-login.
            TimeManager.RemoveTimeResetListener((Action<TimeResetType>)ClassPrivateTool.GetDelegate(
                typeof(Action<TimeResetType>), "OnResetTime", Type.GetType("Dalnoro.Hotfix.HotQuestManager, Hotfix")));
        }

        [Fact]
        public void ARivalChallengedFromTheMatchingScreenCountsForTheArenaFightsQuest()
        {
            var none = new SpList<SpObject>(new SpObject[0]);
            Answer(QuestManager.ListCommand, new SpTable("QuestStatusList", none, "ProcessStatusList", none));

            // The matching screen's rematch gets one rival; its row's attack opens the fight setting, whose go challenges
            // it.
            UIManager.ShowModule("ArenaMatchingPanel", ArenaMainType.Arena);
            Transform screen = UIManager.GetModule("ArenaMatchingPanel").transform;
            Click(screen.Find("_matchingButton").gameObject);
            Answer("c3105", new SpTable("UserList", new SpList<SpObject>(new SpObject[] { new SpTable("UserId", 7u) })));
            Click(screen.Find("_grid").GetChild(0).Find("AttackButton").gameObject);
            Click(UIManager.GetModule("FightSettingPanel2").transform.Find("_saveButton").gameObject);
            Assert.Equal(7u, SocketConnection.Pending.Single(r => r.Command == ArenaHandler.ChallengeCommand)
                .Table["UserId"].AsUint());

            // The fight is lost: it still counts.
            Answer(ArenaHandler.ChallengeCommand, new SpTable("IsWin", false,
                "Drops", new SpList<SpObject>(new SpObject[] { new SpTable("Id", 1u, "Type", (byte)1, "Count", 5) })));
            Assert.Equal(1, QuestManager.GetQuestInfo(Quest).CurrentStep);
        }
    }
}
