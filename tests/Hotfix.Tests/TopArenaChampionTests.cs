/*
 * Each test gets a started client with the bet stakes configured, and the champion-stage panels
 * are shown and answered by command. SetLastWeek moves the server clock, and Match builds a
 * player-versus-rival pairing at the next match time. Dispose hides the panels, clears the stakes
 * and the arena handler, drops the line-up saved with SavedType, and sets the clock, the day
 * marker and the login time back, so no daily reset fires for later tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The top arena's champion stage: a rival's tooltip (user 990301), and a match of the player against him (fight
    // group 990302), seen before betting opens and while it is open.
    public class TopArenaChampionTests : ServerTestBase, IDisposable
    {
        const uint Rival = 990301;
        const int Group = 990302, SavedType = 990303;
        static readonly string[] Panels = { "TopArenaFormationTipsSkin", "TopArenaMatchesPanel" };
        /// <summary>
        /// The private static day marker is reached by reflection so Dispose can put it back.
        /// </summary>
        static readonly FieldInfo LastDay = typeof(TimeManager).GetField("s_LastDay", BindingFlags.NonPublic | BindingFlags.Static);
        readonly HotFixLoop loop = new HotFixLoop();
        /// <summary>
        /// Local time minus the zone is the form UpdateServerTimestamp takes, the same conversion
        /// SetLastWeek uses.
        /// </summary>
        readonly long utc = TimeManager.serverLocalTimestamp - TimeManager.serverTimeZone, login = TimeManager.loginTimestamp;
        readonly object lastDay = LastDay.GetValue(null);

        public TopArenaChampionTests()
        {
            // The stakes a bet may take.
            DefinedManager.xmls[ProjectDefined.Table] = "<project><topArena coinsBet='10,20,50'/></project>";
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            foreach (string panel in Panels)
            {
                UIManager.HideModule(panel);
            }
            // Initializing with an empty topArena element clears the stakes from the singleton
            // before the XML key is removed.
            ProjectDefined.GetInstance().Initialize("<topArena/>");
            DefinedManager.xmls.Remove(ProjectDefined.Table);
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            HotfixArenaManager.topArenaHandler.Reset();
            ((List<FightSettingInfo>)typeof(FormationHandler).GetField("_formations", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(FightManager.formationHandler)).RemoveAll(f => f.fightWayType == SavedType);
            // The clock goes back to where it was, as the same day, so no daily reset is told.
            LastDay.SetValue(null, lastDay);
            TimeManager.UpdateServerTimestamp(utc);
            TimeManager.loginTimestamp = login;
            SocketConnection.Pending.Clear();
        }

        // The server's clock set to a day of last week (0 Monday), at noon.
        static void SetLastWeek(int day)
        {
            DateTime now = TimeManager.GetServerLocalDateTime();
            // DayOfWeek has Sunday as 0, so (d + 6) % 7 counts the days back to this week's
            // Monday: Sunday gives 6, Wednesday gives 2. The further -7 reaches last week's
            // Monday.
            DateTime monday = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7) - 7);
            // This gives the seconds from 1970 to local noon on that day, and subtracting the zone
            // on the next line turns it into a server timestamp.
            long local = (long)(monday.AddDays(day).AddHours(12) - new DateTime(1970, 1, 1)).TotalSeconds;
            TimeManager.UpdateServerTimestamp(local - TimeManager.serverTimeZone);
        }

        static TopArenaChampionGroupInfo Match(int group)
        {
            // Both sides share the next match time after the current server local time.
            DateTime time = TopArenaUtil.GetNextMatcheTime(TimeManager.GetServerLocalDateTime());
            return new TopArenaChampionGroupInfo
            {
                FightGroup = group, Time = time,
                first = new TopArenaChampionInfo { UserId = UserManager.roleId, FightGroup = group, Time = time },
                second = new TopArenaChampionInfo { UserId = Rival, FightGroup = group, Time = time },
            };
        }

        static string Label(string module, string path)
        {
            return UIManager.GetModule(module).transform.Find(path).GetComponent<UILabel>().text;
        }

        [Fact]
        public void ARivalsTooltipReopenedFromTheCacheShowsTheSumOfHisThreeLineUps()
        {
            UIManager.ShowModule("TopArenaFormationTipsSkin", Rival);
            EngineLoop.Step(0f);
            // The three line-ups sum to 100 + 200 + 400 = 700.
            Answer("c3107", List(new SpTable("Type", 37, "FightPower", 100), new SpTable("Type", 38, "FightPower", 200),
                new SpTable("Type", 39, "FightPower", 400)));
            UIManager.HideModule("TopArenaFormationTipsSkin");

            // No second answer is given, so the total can only come from what was cached the first
            // time.
            UIManager.ShowModule("TopArenaFormationTipsSkin", Rival);

            Assert.Equal("700", Label("TopArenaFormationTipsSkin", "FightPower/Label"));
        }

        [Fact]
        public void ARivalsCardBeforeBettingKeepsHisPowerHiddenWhenThePlayerSavesALineUp()
        {
            // Day 2 is last week's Wednesday, before betting opens.
            SetLastWeek(2);
            UIManager.ShowModule("TopArenaMatchesPanel", Match(Group));

            FightManager.formationHandler.SaveFormation(new FightSettingInfo { fightWayType = SavedType });
            // c3508 is answered as the reply to the save.
            Answer("c3508", new SpTable());

            Assert.Equal("???", Label("TopArenaMatchesPanel", "MatchDetail/PrepareGroup/Right/FightPower/Label"));
        }

        [Fact]
        public void TheBettingViewReopenedShowsTheKnownSupportAtOnce()
        {
            // Day 5 is last week's Saturday, while betting is open.
            SetLastWeek(5);
            UIManager.ShowModule("TopArenaMatchesPanel", Match(Group));
            Answer("c4166", new SpTable("Array", List(new SpTable("UserId", Rival, "Support", 3))));
            UIManager.HideModule("TopArenaMatchesPanel");

            // Reopening with no new answer checks that the support of 3 received earlier is shown
            // at once.
            UIManager.ShowModule("TopArenaMatchesPanel", Match(Group));

            Assert.Equal("3", Label("TopArenaMatchesPanel", "MatchDetail/GuessGroup/TotalSupport/Label"));
        }
    }
}
