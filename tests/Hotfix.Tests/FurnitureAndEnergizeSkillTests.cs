/*
 * The constructor writes the unit, item and home tables, loads the Hotfix assembly and starts the
 * client. Dispose hides the two panels, stops the loop and removes the tables, the parsed rows,
 * the heroes and the items. xUnit builds a new instance for each test and disposes it afterwards,
 * so every test runs on a freshly started client that sees only its own pushes and answers.
 */
using System;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // Hero and home screens of the started client, clicked as a player does and answered as the server does.
    public class FurnitureAndEnergizeSkillTests : ServerTestBase, IDisposable
    {
        /// <summary>
        /// The ids match the rows written in the constructor, and the uids are what requests and
        /// hero lookups carry.
        /// </summary>
        const uint Hero = 991001, HeroUid = 41, Furniture = 991002, FurnitureUid = 42, Stone = 991003, Wood = 991004;
        /// <summary>
        /// One loop per instance, and therefore one per test.
        /// </summary>
        readonly HotFixLoop loop = new HotFixLoop();

        public FurnitureAndEnergizeSkillTests()
        {
            DefinedManager.xmls[UnitDefined.Table] = "<root><row id='991001'/></root>";
            DefinedManager.xmls[ItemDefined.Table] = "<root><row id='991003'/><row id='991004'/></root>";
            // A quality 2 piece of furniture; going from level 1 to 2 costs 3 stones and 2 wood.
            DefinedManager.xmls[HomeworldDefined.FurnitureTable] = "<root><row id='991002' quality='2' name='Lamp'/></root>";
            // Costs pair by position, so the cost is 3 of item 991003 and 2 of item 991004.
            DefinedManager.xmls[HomeworldDefined.ExpTable] = "<root>"
                + "<row quality='2' levelUpCostId='991003,991004' levelUpCostNum='3,2'/><row quality='2'/></root>";
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            SocketConnection.Pending.Clear();
            GlobalLogic.StartHotfix(loop);
        }

        /// <summary>
        /// The panels are hidden before the loop is destroyed.
        /// </summary>
        public void Dispose()
        {
            UIManager.HideModule("HeroEnergizeSkillPanel");
            UIManager.HideModule("HomeworldItemLevelUpPanel");
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(UnitDefined.Table);
            DefinedManager.xmls.Remove(ItemDefined.Table);
            DefinedManager.xmls.Remove(HomeworldDefined.FurnitureTable);
            DefinedManager.xmls.Remove(HomeworldDefined.ExpTable);
            UnitDefined.GetInstance().list.RemoveAll(d => d.id == Hero);
            ItemDefined.GetInstance().itemMap.Remove(Stone);
            ItemDefined.GetInstance().itemMap.Remove(Wood);
            HomeworldDefined.GetInstance().furnitureList.Clear();
            HomeworldDefined.GetInstance().expDict.Clear();
            HeroManager.heroStateList.RemoveAll(p => p.unitId == Hero);
            HeroManager.GetList().Clear();
            ItemManager.Relogining();
            SocketConnection.Pending.Clear();
        }

        [Fact]
        public void AFurnitureLevelUpWithEveryCostHeldIsSentOnce()
        {
            // Exactly the cost, 3 stones and 2 wood, so every cost is held with none to spare.
            SocketConnection.Push(ItemManager.AddItemCommand,
                List(new SpTable("Id", Stone, "Count", 3L), new SpTable("Id", Wood, "Count", 2L)));
            HomeworldFurnitureInfo lamp = new HomeworldFurnitureInfo { id = Furniture, uid = FurnitureUid, level = 1 };
            // The panel takes the furniture and the 1 together in one object array.
            UIManager.ShowModule("HomeworldItemLevelUpPanel", new object[] { lamp, 1 });

            Click("HomeworldItemLevelUpPanel", "LevelUpGroup/_levelUpBtn");

            // Single fails if the click sent nothing or sent more than once. The request carries
            // the furniture's uid, 42, and its current level, 1.
            SocketConnection.Request levelUp = SocketConnection.Pending.Single(r => r.Command == "c4268");
            Assert.Equal(FurnitureUid, levelUp.Table["Uid"].AsUint());
            Assert.Equal(1, levelUp.Table["Level"].AsInt());
        }

        [Fact]
        public void TheEnergizeSkillPickerOfAHeroAtItsLastRankClosesOnOkAndPicksNothing()
        {
            // The server answers the skins, then the heroes: one of unit 991001, whose next rank has no row.
            Answer("c4186", new SpObject());
            // Unit 991001 has no rank-up row at all, so this hero is already at its last rank.
            Answer(HeroManager.ListCommand, new SpTable("HeroList",
                List(new SpTable("Uid", HeroUid, "UnitId", Hero, "Level", 10u))));
            HeroInfo hero = HeroManager.GetInfoByUid(HeroUid);
            // Stays -1 unless OnConfirm is called.
            int picked = -1;
            AlertInfo alert = new AlertInfo();
            alert.extraData = new object[] { hero, 0 };
            alert.OnConfirm = index => picked = (int)index;
            UIManager.ShowModule("HeroEnergizeSkillPanel", alert);

            Click("HeroEnergizeSkillPanel", "OkButton");

            // OK closed the panel without calling OnConfirm, so nothing was picked.
            Assert.Equal(-1, picked);
            Assert.Null(UIManager.GetModule("HeroEnergizeSkillPanel"));
        }
    }
}
