/*
 * Checks two hot-fix parts against a scripted server. One is HotfixRankManager's handling of a
 * rank answer that carries no list. The other is the crazy gacha save panel reused for results of
 * different lengths. The constructor writes three units and their drops, then starts the hot-fix.
 * Dispose hides the panel, releases everything and clears the rank manager, so no cached ranking
 * carries over to another test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // A rank list as the server answers it (an empty ranking holds no RankList), and the crazy gacha's saved results: three
    // heroes (units 990981 to 990983), each the drop of the same id.
    public class RankListAndCrazyGachaTests : ServerTestBase, IDisposable
    {
        /// <summary>
        /// The module name is taken from the hot-fix's own name table.
        /// </summary>
        static readonly string Save = HotfixUIModuleName.ActivityCrazyGachaSavePanel;
        readonly HotFixLoop loop = new HotFixLoop();

        public RankListAndCrazyGachaTests()
        {
            DefinedManager.xmls[UnitDefined.Table] = "<root><row id='990981'/><row id='990982'/><row id='990983'/></root>";
            DefinedManager.xmls[GachaDefined.DropTable] = "<root><row id='990981' type='7' itemId='990981' number='1'/>"
                + "<row id='990982' type='7' itemId='990982' number='1'/><row id='990983' type='7' itemId='990983' number='1'/></root>";
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            UIManager.HideModule(Save);
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(UnitDefined.Table);
            DefinedManager.xmls.Remove(GachaDefined.DropTable);
            // The parsed units are removed by id range, the three the constructor wrote.
            UnitDefined.GetInstance().list.RemoveAll(d => d.id >= 990981 && d.id <= 990983);
            HotfixRankManager.Clear();
            SocketConnection.Pending.Clear();
        }

        [Fact]
        public void AnEmptyRankingWithoutRankListIsStillHandedToTheListeners()
        {
            HotfixRankList back = null;
            Action<HotfixRankList> listener = l => back = l;
            HotfixRankManager.OnRankListBack += listener;
            try
            {
                HotfixRankManager.RequestRankList(RankType.RankTaixuMineActivate, 3);
                // The answer gives the type and a Rank of 0, with no RankList field at all.
                Answer("c3110", new SpTable("Type", (uint)RankType.RankTaixuMineActivate, "Rank", 0u));
            }
            finally
            {
                // Unhooked in finally, so the static event never keeps the local listener, even if
                // Answer throws.
                HotfixRankManager.OnRankListBack -= listener;
            }

            // The listener got a list that is empty rather than null, and the manager now counts
            // this type and 3 as having data.
            Assert.NotNull(back);
            Assert.Empty(back.info.list);
            Assert.True(HotfixRankManager.HasRankListData(RankType.RankTaixuMineActivate, 3));
        }

        [Fact]
        public void HeroesHiddenByAShorterSavedResultShowAgainInALongerOne()
        {
            List<ActivityCrazyGachaHeroInfo> three = new List<ActivityCrazyGachaHeroInfo>
            {
                new ActivityCrazyGachaHeroInfo { dropId = 990981 }, new ActivityCrazyGachaHeroInfo { dropId = 990982 }, new ActivityCrazyGachaHeroInfo { dropId = 990983 },
            };

            UIManager.ShowModule(Save, three);
            // Showing the same panel with one hero hides two icons. The next show with all three
            // must turn them back on.
            UIManager.ShowModule(Save, three.GetRange(0, 1));
            UIManager.ShowModule(Save, three);

            Transform grid = UIManager.GetModule(Save).transform.Find("ScrollView/Grid");
            // Inactive icons are included in the search, and only active ones are counted: 3
            // expected, not 1.
            Assert.Equal(3, grid.GetComponentsInChildren<CommonIcon>(true).Count(i => i.gameObject.activeSelf));
        }
    }
}
