/*
 * Tests of the daily card activity page and the idle reward panel. The constructor puts the config
 * tables into DefinedManager.xmls, loads the Hotfix assembly through wxb.HotfixLoader, starts it
 * with GlobalLogic.StartHotfix and answers the activity list request sent at start, so the card
 * activity is known before any test runs. Each test opens a module through UIManager and reads its
 * layout or list. Dispose hides the modules, steps the engine loop once, releases the hot-fix,
 * then removes the tables and the state built from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Module;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The daily card's activity page and the idle reward panel of the started client, opened as a player does.
    public class CardDayPageAndIdleRewardPanelTests : ServerTestBase, IDisposable
    {
        const uint CardDay = 990611, CardAward = 990612;
        const string LevelTable = "idleRewardLevels";
        readonly HotFixLoop loop = new HotFixLoop();
        /// <summary>
        /// Copied when the object is built, before the constructor sets the VIP table, so Dispose
        /// can put these rows back after clearing the list.
        /// </summary>
        readonly List<VIPDefinition> vips = new List<VIPDefinition>(VIPDefined.GetInstance().list);

        public CardDayPageAndIdleRewardPanelTests()
        {
            // A daily card activity with two one-time rewards and one daily reward.
            DefinedManager.xmls[ActivityDefined.Table] = "<root><row id='990611' type='cardDay'/></root>";
            DefinedManager.xmls[ActivityDefined.CardDayTable] =
                "<root><row id='990611' subId='1' awardId='990612' awardListTypes='5' awardListIds='1003' awardListNums='1'/></root>";
            DefinedManager.xmls[AwardDefined.Table] = "<root><row id='990612' rewardTypes='5,5' rewardIds='1001,1002' rewardNums='1,1'/></root>";
            // The idle level gives 2 of item 1001 each 30 s; VIP 0 counts idle time up to an hour.
            DefinedManager.xmls[DuplicateListDefined.Table] = "<root><row sectionId='10091' duplicateName='idleRewardLevels'/></root>";
            DefinedManager.xmls[LevelTable] =
                "<root><row sectionId='10091' difficulty='0' id='3' dropTime='30' incomeTypes='5' incomeIds='1001' incomeNums='2'/></root>";
            DefinedManager.xmls[VIPDefined.Table] = "<root><row level='0' maxTime='3600'/></root>";
            // Clearing first leaves in Pending only the requests the started client sends, which
            // Answer then looks up.
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            // Answers the list request made at start with the card activity and an empty Json, so
            // ActivityManager holds the activity the card page test opens.
            Answer(ActivityManager.ListCommand, new SpTable("List", List(new SpTable("Id", CardDay, "Json", "{}"))));
        }

        public void Dispose()
        {
            UIManager.HideModule("ActivityCardDayPanel2");
            UIManager.HideModule("DuplicateDropPreviewPanel");
            // One step lets the hidden panels finish their closing while the hot-fix is still
            // loaded; the release below must come after it.
            EngineLoop.Step(0f);
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            foreach (string table in new[] { ActivityDefined.Table, ActivityDefined.CardDayTable, AwardDefined.Table,
                DuplicateListDefined.Table, LevelTable, VIPDefined.Table })
            {
                DefinedManager.xmls.Remove(table);
            }
            // Removing the XML alone leaves the parsed definitions and the activity entry, so each
            // is dropped by its id.
            ActivityDefined.GetInstance().activityMap.Remove(CardDay);
            AwardDefined.GetInstance().awardMap.Remove(CardAward);
            ActivityManager.list.RemoveAll(p => p.id == CardDay);
            VIPDefined.GetInstance().list.Clear();
            VIPDefined.GetInstance().list.AddRange(vips);
            // Undoes the adventure state the idle test sets: its pushed level, the idle times and
            // the stored drop.
            DuplicateManager.adventureHandler.duplicateAutoPlayInfo.Clear();
            DuplicateManager.adventureHandler.SetCurrentFightDefinition(null);
            DuplicateManager.adventureHandler.levelList.Clear();
            SocketConnection.Pending.Clear();
        }

        [Fact]
        public void TheDailyRewardsOfACardStandRightOfItsTwoOneTimeRewards()
        {
            UIManager.ShowModule("ActivityCardDayPanel2", ActivityManager.GetActivityInfo(CardDay));

            // Two one-time rewards in cells 200 wide, and 100 more: the daily block starts at 500.
            Transform day = UIManager.GetModule("ActivityCardDayPanel2").transform.Find("ScrollView").Find("Group/Day");
            Assert.Equal(500f, day.localPosition.x);
        }

        [Fact]
        public void TheIdleRewardPanelShowsTheDropsOfTheVipCappedTimeAndTheStoredOnes()
        {
            // The player idled two hours on level 3 and has one stored drop.
            SocketConnection.Push(DuplicateManager.AdventureLevelCommand, new SpTable("SectionId", 10091, "Difficulty", 0, "LevelId", 3));
            DuplicateAutoPlayInfo autoPlay = DuplicateManager.adventureHandler.duplicateAutoPlayInfo;
            // Two hours idled, but VIP level 0's maxTime of 3600 caps the counted time at one
            // hour.
            autoPlay.timeList.Add(new DuplicateAutoPlayTimeInfo { startTime = DateTime.Now.AddHours(-2), endTime = DateTime.Now });
            autoPlay.dropList.Add(new DuplicateDropBoxInfo { propertyType = 5, id = 1005, count = 7 });

            UIManager.ShowModule("DuplicateDropPreviewPanel");
            DuplicateDropPreviewPanel panel = UIManager.GetModule("DuplicateDropPreviewPanel").GetComponent<DuplicateDropPreviewPanel>();

            // One hour counts: 2 * 3600 / 30 = 240 (no VIP or drop bonus), then the stored drop.
            List<DuplicateDropBoxInfo> shown = panel.transform.Find("_hasGotDropList").GetComponent<DuplicateHasGotDropList>().infos;
            Assert.Equal(new[] { (1001u, 240), (1005u, 7) }, shown.Select(d => (d.id, d.count)));
        }
    }
}
