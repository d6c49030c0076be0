using System.Collections.Generic;
using System.Linq;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Gacha;
using Dalnoro.App.Net;
using Dalnoro.App.Notify;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    public class NotifyTests
    {
        const long Noon = 1772712000;

        static void Answer(string command, SpObject data)
        {
            SocketConnection.Answer(SocketConnection.Pending.Single(r => r.Command == command), new SpRpcResult(data));
        }

        [Fact]
        public void TeamInviteDotCountsLiveInvitesUntilThePlayerHasATeam()
        {
            TimeManager.UpdateServerTimestamp(Noon);
            SocketConnection.Pending.Clear();
            HotProjectDefined.teamInvitationTime = 3600;
            HotProjectDefined.teamMaxInvitation = 5;
            // The client starts the hot-fix: NotifyManager takes the hot-fix's red-dot handlers and starts them.
            HotFixLoop loop = new HotFixLoop();
            GlobalLogic.StartHotfix(loop);
            var dispatched = new List<int>();
            System.Action<int, object> seen = (type, id) => dispatched.Add(type);
            NotifyManager.OnNotifyValueChanged += seen;
            try
            {
                FriendTeamManager.ReqInvationList();
                Answer("c4255", new SpTable("InviteList", new SpList<SpObject>(new SpObject[]
                {
                    new SpTable("Id", 1, "Time", Noon - 60),
                    new SpTable("Id", 2, "Time", Noon - 600),
                    new SpTable("Id", 3, "Time", Noon - 7200), // older than the hour an invite lives
                })));

                Assert.Contains(10086, dispatched);
                Assert.Equal(2, NotifyManager.GetCount(10086, null));

                // Once the player is in a team, pending invites no longer light the dot.
                FriendTeamManager.ReqTeamData();
                Answer("c4256", new SpTable("Name", "Crew", "Id", 7));
                Assert.Equal(0, NotifyManager.GetCount(10086, null));
            }
            finally
            {
                NotifyManager.OnNotifyValueChanged -= seen;
                FriendTeamManager.Reset();
                loop.OnDestroy();
                GlobalLogic.hotfix = null;
            }
        }

        [Fact]
        public void SeniorGachaQuestCountsOnlySeniorDrawsToItsStepMax()
        {
            const int SeniorGacha = 10001;
            var def = new AchieveDefinition { id = 990001, processType = SeniorGacha, stepMax = 10 };
            AchieveDefined.GetInstance().list.Add(def);
            // The client starts the hot-fix; QuestProcessManager then asks it for the process of each quest's type.
            HotFixLoop loop = new HotFixLoop();
            GlobalLogic.StartHotfix(loop);
            SocketConnection.Pending.Clear();
            try
            {
                QuestManager.Initialize(new SpRpcResult(new SpTable()));
                QuestProcessManager.Initialize();
                QuestInfo quest = QuestManager.GetQuestInfo(def.id);

                GachaManager.RequestHeroToServer(1, 10);
                Answer(GachaManager.LotteryCommand, new SpTable("Type", (byte)1));
                Assert.Equal(0, quest.CurrentStep);

                GachaManager.RequestHeroToServer((byte)GachaDefine.EPoolType.Senior, 9);
                Answer(GachaManager.LotteryCommand, new SpTable("Type", (byte)GachaDefine.EPoolType.Senior));
                Assert.False(quest.IsStepComplete);
                GachaManager.RequestHeroToServer((byte)GachaDefine.EPoolType.Senior, 1);
                Answer(GachaManager.LotteryCommand, new SpTable("Type", (byte)GachaDefine.EPoolType.Senior));
                Assert.Equal(10, quest.CurrentStep);
                Assert.True(quest.IsStepComplete);

                // OnDestroy takes the process back, so later draws no longer count.
                loop.OnDestroy();
                GachaManager.RequestHeroToServer((byte)GachaDefine.EPoolType.Senior, 1);
                Answer(GachaManager.LotteryCommand, new SpTable("Type", (byte)GachaDefine.EPoolType.Senior));
                Assert.Equal(10, quest.CurrentStep);
            }
            finally
            {
                loop.OnDestroy();
                GlobalLogic.hotfix = null;
                AchieveDefined.GetInstance().list.Remove(def);
                QuestManager.Reset();
            }
        }
    }
}
