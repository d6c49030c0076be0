using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Addict;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Version;
using Dalnoro.Channel;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    public class ClientChecksTests
    {
        static void Answer(string command, SpObject data)
        {
            SocketConnection.Answer(SocketConnection.Pending.Single(r => r.Command == command), new SpRpcResult(data));
        }

        [Fact]
        public void HeroesRankedUpAtOnceMoveTheCampQuestOfTheirCamp()
        {
            // A quest of the client's hero camp process: heroes of camp 2 brought to rank 5.
            var quest = new AchieveDefinition { id = 990201, processType = QuestProcessManager.HeroCampProcessType, stepMax = 3, para2 = "2" };
            var unit = new UnitDefinition { id = 201, camp = 2, rank = 4 };
            AchieveDefined.GetInstance().list.Add(quest);
            UnitDefined.GetInstance().list.Add(unit);
            // Rank 5 of unit 201 costs one rank-4 hero of camp 2.
            HeroUpgradeDefined.GetInstance().rankUpDict[201] = new List<HeroRankUpDefinition>
            {
                new HeroRankUpDefinition { uintId = 201, rank = 5, heroIds = new uint[] { 0 }, heroCamps = new uint[] { 2 }, costs = new uint[] { 1 }, heroRanks = new uint[] { 4 } },
            };
            var none = new SpList<SpObject>(new SpObject[0]);
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            GlobalLogic.StartHotfix(loop);
            try
            {
                QuestManager.Initialize(new SpRpcResult(new SpTable("QuestStatusList", none, "ProcessStatusList", none)));
                QuestProcessManager.Initialize();
                SocketConnection.Push(HeroManager.AddHeroCommand, new SpTable("HeroList", new SpList<SpObject>(new SpObject[]
                {
                    new SpTable("Uid", 21u, "UnitId", 201u, "Rank", (byte)4, "Level", 10u),
                    new SpTable("Uid", 22u, "UnitId", 201u, "Rank", (byte)4, "Level", 1u),
                })));
                SocketConnection.Pending.Clear();

                // The hero list's one-key rank button, then the quick rank screen's confirm button.
                UIManager.ShowModule("HeroListPanel");
                GameObject rank = UIManager.GetModule("HeroListPanel").transform.Find("OnePutRankBtn").gameObject;
                UIEventListener.Get(rank).onClick(rank);
                GameObject sure = UIManager.GetModule("HeroQuickyRankPanel").transform.Find("SureBtn").gameObject;
                UIEventListener.Get(sure).onClick(sure);
                SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == "c4184");
                SocketConnection.Answer(request, new SpRpcResult(new SpTable("Uids", new SpList<uint>(new List<uint> { 21u }))));

                Assert.Equal(5, HeroManager.GetInfoByUid(21).rank);
                Assert.Equal(1, QuestManager.GetQuestInfo(quest.id).CurrentStep);
            }
            finally
            {
                UIManager.HideModule("HeroQuickyRankPanel");
                UIManager.HideModule("HeroListPanel");
                UIManager.HideModule("ItemGetPanel");
                QuestProcessManager.ClearList();
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                AchieveDefined.GetInstance().list.Remove(quest);
                UnitDefined.GetInstance().list.Remove(unit);
                HeroUpgradeDefined.GetInstance().rankUpDict.Remove(201);
                HeroManager.GetList().Clear();
                HeroManager.heroStateList.Clear();
                HeroManager.ClearHeroGet();
                QuestManager.Reset();
                SocketConnection.Pending.Clear();
                TimeManager.RemoveTimeResetListener((System.Action<Dalnoro.Enums.TimeResetType>)ClassPrivateTool.GetDelegate(
                    typeof(System.Action<Dalnoro.Enums.TimeResetType>), "OnResetTime", System.Type.GetType("Dalnoro.Hotfix.HotQuestManager, Hotfix")));
            }
        }

        [Fact]
        public void WithAntiAddictionOnAnUnverifiedAccountPaysNothing()
        {
            const uint AwardId = 990301;
            var award = new AwardDefinition { id = AwardId, name = "Pack" };
            AwardDefined.GetInstance().Add(award);
            PropertyInfo realNameType = typeof(VersionManager).GetProperty("realNameType");
            byte oldRealNameType = VersionManager.realNameType;
            string oldLoginType = ChannelManager.loginType;
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            GlobalLogic.StartHotfix(loop);
            try
            {
                // A platform account not verified by real name, on a server that asks for it, with anti-addiction on.
                ChannelManager.loginType = "qin";
                realNameType.SetValue(null, (byte)1);
                AddictManager.enable = true;

                // The pay confirm screen with no coupon pays at once through src's HotChannelManager.
                UIManager.ShowModule("PayConfirmPanel", (object)new object[] { AwardId });
                Assert.DoesNotContain(AwardId, ChannelManager.script.pendingPays);

                AddictManager.enable = false;
                UIManager.ShowModule("PayConfirmPanel", (object)new object[] { AwardId });
                Assert.Contains(AwardId, ChannelManager.script.pendingPays);
            }
            finally
            {
                AddictManager.enable = false;
                realNameType.SetValue(null, oldRealNameType);
                ChannelManager.loginType = oldLoginType;
                ChannelManager.script.pendingPays.Clear();
                AwardDefined.GetInstance().awardMap.Remove(AwardId);
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
            }
        }
    }
}
