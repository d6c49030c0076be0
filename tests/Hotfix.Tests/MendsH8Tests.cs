using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Net;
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
    public class MendsH8Tests : ServerTestBase
    {
        const uint Gacha = 990981;

        static void WithStartedClient(string activities, System.Action body)
        {
            DefinedManager.xmls[ActivityDefined.Table] = "<root>" + activities + "</root>";
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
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
                ActivityManager.list.RemoveAll(p => p.id == Gacha);
                ActivityDefined.GetInstance().activityMap.Remove(Gacha);
                ActivityManager.activityGachaHandler.Reset();
                SocketConnection.Pending.Clear();
            }
        }

        [Fact]
        public void TheFastFightScreenWithFreeSweepsLeftAndNoneBoughtShowsItsFastFightButton()
        {
            // One free sweep a day; no sweep to buy. The adventure is at level 7 of its section.
            DefinedManager.xmls[ProjectDefined.Table] =
                "<project><duplicate duplicateFreeTimes='1' buyTimes='0'/></project>";
            DefinedManager.xmls[DuplicateListDefined.Table] =
                "<root><row sectionId='10081' duplicateName='h8Levels'/></root>";
            DefinedManager.xmls["h8Levels"] = "<root><row sectionId='10081' difficulty='0' id='7'/></root>";
            AdventureHandler adventure = DuplicateManager.adventureHandler;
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
                SocketConnection.Push(DuplicateManager.AdventureLevelCommand,
                    new SpTable("SectionId", 10081, "Difficulty", 0, "LevelId", 7));
                UIManager.ShowModule("AdventureFastFightAlertNewPanel", adventure.GetCurrentFightingDefinition());

                GameObject fastFight =
                    UIManager.GetModule("AdventureFastFightAlertNewPanel").transform.Find("FastButton").gameObject;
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
                DefinedManager.xmls.Remove("h8Levels");
                ProjectDefined.GetInstance().duplicateFreeTimes = freeTimes;
                HotProjectDefined.duplicateBuyTime = buyTimes;
                HotProjectDefined.duplicateAutoGetTime = autoGetTime;
                HotProjectDefined.duplicateSweepAwardId = sweepAward;
                HotProjectDefined.duplicateStartLevel = startLevel;
                HotProjectDefined.duplicateEndLevel = endLevel;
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
                UIManager.ShowModule("DailyPayPanel");
                try
                {
                    SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", Gacha, "Json", "{}"));

                    Assert.NotNull(ActivityManager.GetActivityInfo(Gacha));
                }
                finally
                {
                    UIManager.HideModule("DailyPayPanel");
                }
            });
        }
    }
}
