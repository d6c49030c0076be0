using System.Collections.Generic;
using System.Linq;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Net;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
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
            HotProjectDefined.teamInvitationTime = 3600;
            HotProjectDefined.teamMaxInvitation = 5;
            // The client starts the hot-fix: NotifyManager takes the hot-fix's red-dot handlers and starts them, and src's team
            // manager asks for the player's team.
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            GlobalLogic.StartHotfix(loop);
            var dispatched = new List<int>();
            System.Action<int, object> seen = (type, id) => dispatched.Add(type);
            NotifyManager.OnNotifyValueChanged += seen;
            try
            {
                // No team yet; then an invite is pushed, and src asks for the invite list.
                Answer("c4256", new SpObject());
                SocketConnection.Push("c2229", new SpTable());
                Answer("c4255", new SpTable("InviteList", new SpList<SpObject>(new SpObject[]
                {
                    new SpTable("Id", 1, "Time", Noon - 60),
                    new SpTable("Id", 2, "Time", Noon - 600),
                    new SpTable("Id", 3, "Time", Noon - 7200), // older than the hour an invite lives
                })));

                Assert.Contains(10086, dispatched);
                Assert.Equal(2, NotifyManager.GetCount(10086, null));

                // Once the player is in a team (pushed as joined, whose team src then asks for), pending invites no longer light the dot.
                SocketConnection.Push("c2230", new SpTable("UserId", 8u));
                Answer("c4256", new SpTable("Name", "Crew", "Id", 7));
                Assert.Equal(0, NotifyManager.GetCount(10086, null));
            }
            finally
            {
                NotifyManager.OnNotifyValueChanged -= seen;
                FriendTeamManager.Reset();
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
            }
        }

        [Fact]
        public void AnOpenRouletteWithAFreeDrawCountsOnItsRedDot()
        {
            const uint Roulette = 990003;
            // The roulette's config: a draw costs item 301, and there are free draws.
            DefinedManager.xmls[ActivityDefined.Table] = "<root><row id='990003' type='roulette'/></root>";
            DefinedManager.xmls[ActivityDefined.RouletteTable] = "<root><row id='990003' subId='1' costId='301' timesLimit='1'/></root>";
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            GlobalLogic.StartHotfix(loop);
            try
            {
                // The activity list and the notify init the client asks for at its start: then each activity takes its red-dot type.
                Answer(ActivityManager.ListCommand, new SpTable("List", new SpList<SpObject>(new SpObject[] { new SpTable("Id", Roulette) })));
                Answer(NotifyManager.InitCommand, new SpTable());
                ActivityInfo info = ActivityManager.GetActivityInfo(Roulette);
                Assert.Equal(1, NotifyManager.GetCount(info.notifyType, info.id));
            }
            finally
            {
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(ActivityDefined.Table);
                DefinedManager.xmls.Remove(ActivityDefined.RouletteTable);
                ActivityDefined.GetInstance().activityMap.Remove(Roulette);
                ActivityManager.list.RemoveAll(p => p.id == Roulette);
                SocketConnection.Pending.Clear();
            }
        }

        [Fact]
        public void APayPrizeCountsOnItsRedDotOnceAPaymentReachesItsRow()
        {
            const uint PayPrize = 990004;
            // Two rows, at 6 and 30 paid: with 10 paid, the first can be claimed and the second not yet.
            DefinedManager.xmls[ActivityDefined.Table] = "<root><row id='990004' type='payPrize'/></root>";
            DefinedManager.xmls[ActivityDefined.PayPrizeTable] = "<root><row id='990004' subId='1' payNum='6'/><row id='990004' subId='2' payNum='30'/></root>";
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            GlobalLogic.StartHotfix(loop);
            try
            {
                Answer(ActivityManager.ListCommand, new SpTable("List", new SpList<SpObject>(new SpObject[] { new SpTable("Id", PayPrize, "Step", 10L) })));
                Answer(NotifyManager.InitCommand, new SpTable());
                ActivityInfo info = ActivityManager.GetActivityInfo(PayPrize);
                Assert.Equal(1, NotifyManager.GetCount(info.notifyType, info.id));
            }
            finally
            {
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(ActivityDefined.Table);
                DefinedManager.xmls.Remove(ActivityDefined.PayPrizeTable);
                ActivityDefined.GetInstance().activityMap.Remove(PayPrize);
                ActivityManager.list.RemoveAll(p => p.id == PayPrize);
                SocketConnection.Pending.Clear();
            }
        }

        [Fact]
        public void AnItemGainedAndAHeroActivatedMoveTheirQuests()
        {
            // src's processes: 36 counts what is gained of the item in para2, 123 each hero of unit para2[0] activated at or
            // ranked up to rank para2[1].
            DefinedManager.xmls[AchieveDefined.Table] = "<root><row id='990001' processType='36' stepMax='5' para2='300'/>"
                + "<row id='990002' processType='123' stepMax='2' para2='7001,3'/></root>";
            DefinedManager.xmls[ItemDefined.Table] = "<root><row id='300'/></root>";
            var none = new SpList<SpObject>(new SpObject[0]);
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            // The client starts the hot-fix; once its quest list is answered, QuestProcessManager asks the hot-fix for the
            // process of each quest's type.
            HotFixLoop loop = new HotFixLoop();
            GlobalLogic.StartHotfix(loop);
            try
            {
                Answer(QuestManager.ListCommand, new SpTable("QuestStatusList", none, "ProcessStatusList", none));
                EngineLoop.Step(0.1f); // the item's process listens from the next frame on

                SocketConnection.Push(ItemManager.AddItemCommand, new SpList<SpObject>(new SpObject[] { new SpTable("Id", 300u, "Count", 3L) }));
                Assert.Equal(3, ItemManager.GetItemCount(300));
                Assert.Equal(3, QuestManager.GetQuestInfo(990001).CurrentStep);

                // Heroes gained at rank 3 and 2: the first counts; the second counts once it is ranked up to 3.
                SocketConnection.Push(HeroManager.AddHeroCommand, new SpTable("HeroList", new SpList<SpObject>(new SpObject[]
                {
                    new SpTable("Uid", 5u, "UnitId", 7001u, "Rank", (byte)3),
                    new SpTable("Uid", 6u, "UnitId", 7001u, "Rank", (byte)2),
                })));
                Assert.Equal(1, QuestManager.GetQuestInfo(990002).CurrentStep);
                SocketConnection.Pending.Clear();
                HeroManager.UpRankToServer(6, new List<SpObject>());
                Answer(HeroManager.UpRankCommand, new SpTable("Uid", 6u));
                Assert.Equal(2, QuestManager.GetQuestInfo(990002).CurrentStep);
            }
            finally
            {
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(AchieveDefined.Table);
                DefinedManager.xmls.Remove(ItemDefined.Table);
                AchieveDefined.GetInstance().list.RemoveAll(d => d.id == 990001 || d.id == 990002);
                ItemDefined.GetInstance().itemMap.Remove(300);
                ItemManager.Relogining();
                HeroManager.GetList().Clear();
                HeroManager.heroStateList.Clear();
                HeroManager.ClearHeroGet();
                QuestManager.Reset();
                // src's quest manager listens for the day's reset from its Initialize on; the client drops that at re-login.
                TimeManager.RemoveTimeResetListener((System.Action<Dalnoro.Enums.TimeResetType>)ClassPrivateTool.GetDelegate(
                    typeof(System.Action<Dalnoro.Enums.TimeResetType>), "OnResetTime", System.Type.GetType("Dalnoro.Hotfix.HotQuestManager, Hotfix")));
            }
        }
    }
}
