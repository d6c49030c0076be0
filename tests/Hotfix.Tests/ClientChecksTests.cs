/*
 * Two self-contained client checks, each with its own setup and its own try/finally teardown. The
 * first ranks up heroes through the hero list's one-key rank flow and checks that the camp quest
 * moves forward. The second shows the pay confirm screen for an account that is not verified by
 * real name, with anti-addiction on and then off, and checks whether a pay is left pending. Each
 * test restores every static value it changes, even when an assert fails.
 */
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
    public class ClientChecksTests : ServerTestBase
    {
        [Fact]
        public void HeroesRankedUpAtOnceMoveTheCampQuestOfTheirCamp()
        {
            // A quest of the client's hero camp process: heroes of camp 2 brought to rank 5; unit 201 of camp 2, whose rank 5
            // costs one rank-4 hero of camp 2.
            DefinedManager.xmls[AchieveDefined.Table] = "<root><row id='990201' processType='" + QuestProcessManager.HeroCampProcessType + "' stepMax='3' para2='2'/></root>";
            DefinedManager.xmls[UnitDefined.Table] = "<root><row id='201' camp='2' rank='4'/></root>";
            // Rank 5 of unit 201 costs one hero of camp 2 at rank 4, with no fixed hero id.
            DefinedManager.xmls[HeroUpgradeDefined.RankUpTable] = "<root><row uintId='201' rank='5' heroIds='0' heroCamps='2' costs='1' heroRanks='4'/></root>";
            // One empty list serves both status lists of the quest answer.
            var none = new SpList<SpObject>(new SpObject[0]);
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            // Emptied before the start, so the quest list request the client sends is the one
            // Answer finds.
            SocketConnection.Pending.Clear();
            GlobalLogic.StartHotfix(loop);
            try
            {
                // The server's quest list and two rank-4 heroes of unit 201.
                Answer(QuestManager.ListCommand, new SpTable("QuestStatusList", none, "ProcessStatusList", none));
                // Two rank-4 heroes of unit 201, so there is a hero of the right camp and rank to
                // pay the cost.
                SocketConnection.Push(HeroManager.AddHeroCommand, new SpTable("HeroList", new SpList<SpObject>(new SpObject[]
                {
                    new SpTable("Uid", 21u, "UnitId", 201u, "Rank", (byte)4, "Level", 10u),
                    new SpTable("Uid", 22u, "UnitId", 201u, "Rank", (byte)4, "Level", 1u),
                })));

                // The hero list's one-key rank button, then the quick rank screen's confirm button; the server ranks up hero 21.
                UIManager.ShowModule("HeroListPanel");
                GameObject rank = UIManager.GetModule("HeroListPanel").transform.Find("OnePutRankBtn").gameObject;
                UIEventListener.Get(rank).onClick(rank);
                GameObject sure = UIManager.GetModule("HeroQuickyRankPanel").transform.Find("SureBtn").gameObject;
                UIEventListener.Get(sure).onClick(sure);
                // Only hero 21 is reported as ranked up. One rank-up of a camp-2 hero moves the
                // quest to step 1 of 3.
                Answer("c4184", new SpTable("Uids", new SpList<uint>(new List<uint> { 21u })));

                Assert.Equal(1, QuestManager.GetQuestInfo(990201).CurrentStep);
            }
            finally
            {
                // The teardown runs even on a failed assert, hiding each screen the flow opened,
                // then clearing the quest, unit, rank-up and hero state the test filled.
                UIManager.HideModule("HeroQuickyRankPanel");
                UIManager.HideModule("HeroListPanel");
                UIManager.HideModule("ItemGetPanel");
                QuestProcessManager.ClearList();
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(AchieveDefined.Table);
                AchieveDefined.GetInstance().list.Clear();
                DefinedManager.xmls.Remove(UnitDefined.Table);
                DefinedManager.xmls.Remove(HeroUpgradeDefined.RankUpTable);
                UnitDefined.GetInstance().list.RemoveAll(d => d.id == 201);
                HeroUpgradeDefined.GetInstance().rankUpDict.Remove(201);
                HeroManager.GetList().Clear();
                HeroManager.ClearHeroGet();
                QuestManager.Reset();
                // src's quest manager listens for the day's reset from its Initialize on; the client drops that at re-login.
                TimeManager.RemoveTimeResetListener((System.Action<Dalnoro.Enums.TimeResetType>)ClassPrivateTool.GetDelegate(
                    typeof(System.Action<Dalnoro.Enums.TimeResetType>), "OnResetTime", System.Type.GetType("Dalnoro.Hotfix.HotQuestManager, Hotfix")));
                SocketConnection.Pending.Clear();
            }
        }

        [Fact]
        public void WithAntiAddictionOnAnUnverifiedAccountPaysNothing()
        {
            const uint AwardId = 990301;
            DefinedManager.xmls[AwardDefined.Table] = "<root><row id='990301' name='Pack'/></root>";
            // realNameType is set through its PropertyInfo. The old value and the old login type
            // are kept so the finally block can restore them.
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
                // With anti-addiction on, the screen leaves no pending pay for the award.
                Assert.DoesNotContain(AwardId, ChannelManager.script.pendingPays);

                AddictManager.enable = false;
                // The same screen with anti-addiction off leaves the award pending. So the block
                // above comes from the flag and not from the screen.
                UIManager.ShowModule("PayConfirmPanel", (object)new object[] { AwardId });
                Assert.Contains(AwardId, ChannelManager.script.pendingPays);
            }
            finally
            {
                // Anti-addiction is turned off first, so nothing that runs later in the teardown
                // sees it on.
                AddictManager.enable = false;
                realNameType.SetValue(null, oldRealNameType);
                ChannelManager.loginType = oldLoginType;
                ChannelManager.script.pendingPays.Clear();
                DefinedManager.xmls.Remove(AwardDefined.Table);
                AwardDefined.GetInstance().awardMap.Remove(AwardId);
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
            }
        }
    }
}
