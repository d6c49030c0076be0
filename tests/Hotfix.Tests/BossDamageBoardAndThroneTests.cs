/*
 * Tests two screens of the started client. One is the time-limited boss's damage board, with rank
 * rows that arrive after the board opens. The other is a throne holder's line-up, whose mirror
 * snapshot comes back without heroes. Dispose hides both panels and stops the loop, then removes
 * the boss from the activity rows, the activity list and ActivityManager's private rank
 * dictionary. It also drops the mirror snapshot and restores the throne handler that was current
 * when the test object was built.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.App.Rank;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // A time-limited boss (activity 990141) whose damage board is opened, and a throne holder's line-up (mirror 990142)
    // whose snapshot comes back without heroes.
    public class BossDamageBoardAndThroneTests : ServerTestBase, IDisposable
    {
        const uint Boss = 990141, Mirror = 990142;
        static readonly string[] Panels = { "TimeLimitBossDamageRankPanel", "ThroneDetailNewPanel" };
        readonly HotFixLoop loop = new HotFixLoop();
        /// <summary>
        /// Saved because one test switches the current handler, and Dispose sets this one back.
        /// </summary>
        readonly BaseThroneNewHandler throne = ThroneNewManager.curHandler;

        public BossDamageBoardAndThroneTests()
        {
            DefinedManager.xmls[ActivityDefined.Table] = "<root><row id='990141' type='timeLimitBoss'/></root>";
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            foreach (string panel in Panels)
            {
                UIManager.HideModule(panel);
            }
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(ActivityDefined.Table);
            ActivityDefined.GetInstance().activityMap.Remove(Boss);
            ActivityManager.list.RemoveAll(p => p.id == Boss);
            ((Dictionary<uint, List<RankInfoList<RankInfo>>>)typeof(ActivityManager).GetField("_rankDict",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Remove(Boss);
            ThroneNewManager.AllServerManager.MirroTemp.RemoveAll(p => p.mirrorId == Mirror);
            ThroneNewManager.SetCurHandler(throne);
            SocketConnection.Pending.Clear();
        }

        [Fact]
        public void TheDamageBoardLaysOutTheRowsThatArriveAfterItOpens()
        {
            // The push with an empty Json adds the boss to the activity list, so GetActivityInfo
            // finds it when the board opens.
            SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", Boss, "Json", "{}"));
            UIManager.ShowModule("TimeLimitBossDamageRankPanel", ActivityManager.GetActivityInfo(Boss));

            // The rows are answered only after the board has opened.
            Answer("c3236", new SpTable("Rank", 2u, "RankList", List(new SpTable("UserId", 11u, "Rank", 1u),
                new SpTable("UserId", 12u, "Rank", 2u))));

            Transform grid = UIManager.GetModule("TimeLimitBossDamageRankPanel").transform.Find("Scroll View/Grid");
            Assert.Equal(2, grid.childCount);
            // Two rows at different positions shows the grid laid them out, not just added them.
            Assert.NotEqual(grid.GetChild(0).localPosition, grid.GetChild(1).localPosition);
        }

        [Fact]
        public void AThroneLineUpWithoutHeroesIsShownWithItsLocksLifted()
        {
            // The all-server handler is made current, so the detail panel reads its mirror
            // snapshots.
            ThroneNewManager.SetCurHandler(ThroneNewManager.AllServerManager);
            UIManager.ShowModule("ThroneDetailNewPanel", new ThronePlayerFormationOpenParm { pos = 1, roleId = 990143,
                nickName = "Lin", mirror = new[] { Mirror } });

            // The snapshot holds only a user id and no heroes.
            Answer("c4075", List(new SpTable("id", Mirror, "mirror", "{\"UserId\":990143}")));

            // The first slot's pet lock must be hidden even with no heroes in the line-up.
            Assert.False(UIManager.GetModule("ThroneDetailNewPanel").transform.Find("Bottom/Scroll View/Grid/Item0/Pet/Lock")
                .gameObject.activeSelf);
        }
    }
}
