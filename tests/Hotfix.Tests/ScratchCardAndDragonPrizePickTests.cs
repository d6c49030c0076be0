/*
 * Tests the scratch card panel and the dragon prize chooser on a started client. WithStartedClient
 * writes the activity table and any extra tables, loads the hot-fix, notes the known activity ids,
 * starts the loop and runs the test body. Its finally block undoes all of it even when an
 * assertion fails: it hides the module, steps a frame, tears down the loop and loader, removes the
 * tables, and clears activities, handler state, item 991009 and pending requests.
 */
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The scratch card and the dragon prize chooser of the started client, clicked as a player does and answered as the
    // server does.
    public class ScratchCardAndDragonPrizePickTests : ServerTestBase
    {
        // tables: each table's file name followed by its rows.
        static void WithStartedClient(string module, string activities, System.Action body, params string[] tables)
        {
            DefinedManager.xmls[ActivityDefined.Table] = "<root>" + activities + "</root>";
            // tables is read in pairs of name and rows, so it needs an even length; an odd one
            // throws IndexOutOfRangeException at tables[i + 1].
            for (int i = 0; i < tables.Length; i += 2)
            {
                DefinedManager.xmls[tables[i]] = "<root>" + tables[i + 1] + "</root>";
            }
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            // The keys known before the start; the finally removes only keys added after this
            // point, so earlier ones survive.
            uint[] ids = ActivityDefined.GetInstance().activityMap.Keys.ToArray();
            try
            {
                SocketConnection.Pending.Clear();
                GlobalLogic.StartHotfix(loop);
                body();
            }
            finally
            {
                UIManager.HideModule(module);
                EngineLoop.Step(0f);
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(ActivityDefined.Table);
                for (int i = 0; i < tables.Length; i += 2)
                {
                    DefinedManager.xmls.Remove(tables[i]);
                }
                // The bounds keep the test ids (991001, 991002, 991005) and leave the player's
                // real activities alone.
                ActivityManager.list.RemoveAll(p => p.id > 991000 && p.id < 991010);
                foreach (uint id in ActivityDefined.GetInstance().activityMap.Keys.Except(ids).ToArray())
                {
                    ActivityDefined.GetInstance().activityMap.Remove(id);
                }
                // The handler is a static member and outlives the test, so its draw state is reset
                // here.
                HotfixActivityManager.activityScratchCardHandler.Reset();
                // Item 991009 came in through the ItemDefined table the scratch test passes.
                ItemDefined.GetInstance().itemMap.Remove(991009);
                SocketConnection.Pending.Clear();
            }
        }

        [Fact]
        public void AScratchCardDrawOfAnotherActivityLeavesThisCardFreeToDraw()
        {
            WithStartedClient("ActivityScratchCardPanel", "<row id='991001' type='scratchCardGroup'/><row id='991002' type='scratchCardGroup'/>", () =>
            {
                // The player draws the other scratch card and turns to this one before the server answers that draw.
                UIManager.ShowModule("ActivityScratchCardPanel", ActivityManager.GetActivityInfo(991002));
                Click("ActivityScratchCardPanel", "darwButton");
                UIManager.ShowModule("ActivityScratchCardPanel", ActivityManager.GetActivityInfo(991001));
                // The answer to the draw for 991002 arrives while the panel shows 991001.
                Answer("c3584", new SpTable("Id", 991002u, "List", new SpList<SpObject>(new SpObject(1u))));

                Click("ActivityScratchCardPanel", "darwButton");
                SocketConnection.Request draw = SocketConnection.Pending.Single(r => r.Command == "c3584");
                // Exactly one c3584 request may be pending, and its Id must be the card now shown,
                // 991001, not the one answered earlier.
                Assert.Equal(991001u, draw.Table["Id"].AsUint());
            }, "activity_scratchCardGroup", "<row id='991001' subId='1' type='1' raceType='1' itemId='991009'/>" +
                "<row id='991002' subId='1' type='1' raceType='1' itemId='991009'/>", ItemDefined.Table, "<row id='991009'/>");
        }

        [Fact]
        public void ADragonPrizePickAfterAShorterListLeavesNoStaleIconInTheHiddenCells()
        {
            const string Panel = "ActivityDragonSelfSectionPanel";
            WithStartedClient(Panel, "<row id='991005' type='dragonPrize'/>", () =>
            {
                // Used by index below: floor 0 gives five awards, floor 1 three, floor 2 five.
                var floors = ActivityDefined.GetInstance().GetActivityDefinition(991005).childList;
                UIManager.ShowModule(Panel, new ActivityDragonSelfSectionInfo { def = (ActivityDragonPrizeDefinition)floors[0] });
                // Floor 0 first fills five cells; floor 1 then uses three of them, leaving cells 4
                // and 5 hidden.
                UIManager.ShowModule(Panel, new ActivityDragonSelfSectionInfo { def = (ActivityDragonPrizeDefinition)floors[1] });

                // The player picks the first of the three awards shown.
                Transform grid = UIManager.GetModule(Panel).transform.Find("SelectScrollView/Grid");
                GameObject first = grid.GetChild(0).Find("Icon").gameObject;
                UIEventListener.Get(first).onClick(first);

                UIManager.ShowModule(Panel, new ActivityDragonSelfSectionInfo { def = (ActivityDragonPrizeDefinition)floors[2] });
                // Single requires one icon, so no icon left from the pick or from floor 0 may
                // remain in the cell.
                CommonIcon fourth = grid.GetChild(3).Find("Icon").GetComponentsInChildren<CommonIcon>().Single();
                // Floor 2's getNums are 31 to 35, so the fourth cell must show 34 and not floor
                // 0's 14.
                Assert.Equal("34", fourth.numLabel);
            }, "activity_dragonPrize", "<row id='991005' subId='1' layer='1' getTypes='1,1,1,1,1' getIds='1,2,3,4,5' getNums='11,12,13,14,15'/>" +
                "<row id='991005' subId='2' layer='2' getTypes='1,1,1' getIds='1,2,3' getNums='21,22,23'/>" +
                "<row id='991005' subId='3' layer='3' getTypes='1,1,1,1,1' getIds='1,2,3,4,5' getNums='31,32,33,34,35'/>");
        }
    }
}
