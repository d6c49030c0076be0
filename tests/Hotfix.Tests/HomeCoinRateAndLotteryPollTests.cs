/*
 * Tests that coins a home earned before a placed lamp's level-up or merge keep the old rate, and
 * that a lottery marquee too early for the draw still lets a later one poll it. The constructor
 * sets the server clock, loads table XML into DefinedManager, loads the Hotfix assembly and starts
 * the hot-fix on a new loop, so each test begins on a client that has just sent its start
 * requests. Dispose undoes each of these steps, including the rows the Defined singletons have
 * parsed, because this state is static and shared with the other tests.
 */
using System;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Chat;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    // The home's coin jar when a placed piece grows, and the wish lottery's poll on the lottery marquee, on the started client
    // at 11:30 server time.
    public class HomeCoinRateAndLotteryPollTests : ServerTestBase, IDisposable
    {
        /// <summary>
        /// Taken as 12:00 server time; each clock setting below subtracts
        /// TimeManager.serverTimeZone from an offset of it.
        /// </summary>
        const long Noon = 1772712000;
        const uint Lamp = 201, LampUid = 42, Lottery = 990971;
        readonly HotFixLoop loop = new HotFixLoop();

        public HomeCoinRateAndLotteryPollTests()
        {
            // Noon less 1800 seconds is 11:30, half an hour before the lottery's draw hour.
            TimeManager.UpdateServerTimestamp(Noon - 1800 - TimeManager.serverTimeZone);
            // The home and the gacha are open. Home level 1 gives 5 coins a step, level 2 (score 20) gives 50.
            DefinedManager.xmls[FuncOpenTipsDefined.Table] = "<root><row id='1005'/><row id='1055'/></root>";
            DefinedManager.xmls[HomeworldDefined.LevelTable] = "<root><row level='1' score='0' awardNum='5' maxNum='1000' roomNum='1'/>"
                + "<row level='2' score='20' awardNum='50' maxNum='1000' roomNum='1'/></root>";
            // A lamp of flourish 10 at level 1 and 30 at level 2, which merges, with no material, into a lamp of flourish 30.
            DefinedManager.xmls[HomeworldDefined.FurnitureTable] = "<root><row id='201' quality='2' type='1' name='Lamp'/>"
                + "<row id='202' quality='3' type='1' name='Lamp+'/></root>";
            // Either a level-up (flourish 10 to 30) or a merge into 202 (flourish 30) lifts the
            // lamp past level 2's score of 20, so the rate from then on would be 50 a step instead
            // of 5.
            DefinedManager.xmls[HomeworldDefined.FurnitureLevelTable] = "<root>"
                + "<row furnitureId='201' level='1' flourish='10' nextQualityId='202' mergeCostFurnitureCount='0'/>"
                + "<row furnitureId='201' level='2' flourish='30'/><row furnitureId='202' level='1' flourish='30'/></root>";
            DefinedManager.xmls[HomeworldDefined.ExpTable] = "<root><row quality='2'/><row quality='2'/></root>";
            // A wish lottery drawn at 12:00, and the lottery marquee.
            DefinedManager.xmls[ActivityDefined.Table] = "<root><row id='990971' type='lottery'/></root>";
            // lotteryTime 12 is the draw hour that Noon marks.
            DefinedManager.xmls["activity_lottery"] = "<root><row id='990971' subId='1' lotteryTime='12'/></root>";
            DefinedManager.xmls[MarqueeDefined.Table] = "<root><row id='19' message='wish'/></root>";
            // The assembly is loaded before StartHotfix, and Pending is cleared between them, so
            // the only pending requests are the ones the start sends; the lottery test answers the
            // activity list among them.
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            SocketConnection.Pending.Clear();
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            UIManager.HideModule("HomeworldItemLevelUpPanel");
            UIManager.HideModule("HomeworldItemMergeUpPanel");
            // Steps the engine once so the hides are processed while the hot-fix is still loaded.
            EngineLoop.Step(0f);
            // Clears the lottery handler's and the home's login state before the hot-fix is torn
            // down.
            HotfixActivityManager.activityLotteryHandler.OnLoginOut();
            HomeworldManager.ReLogining();
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            foreach (string table in new[] { FuncOpenTipsDefined.Table, HomeworldDefined.LevelTable, HomeworldDefined.FurnitureTable,
                HomeworldDefined.FurnitureLevelTable, HomeworldDefined.ExpTable, ActivityDefined.Table, "activity_lottery", MarqueeDefined.Table })
            {
                DefinedManager.xmls.Remove(table);
            }
            // Removing the XML alone would leave the rows already parsed into the Defined
            // singletons, so those are cleared too.
            FuncOpenTipsDefined.GetInstance().funcMap.Remove(1005);
            FuncOpenTipsDefined.GetInstance().funcMap.Remove(1055);
            HomeworldDefined.GetInstance().levelList.Clear();
            HomeworldDefined.GetInstance().furnitureList.Clear();
            HomeworldDefined.GetInstance().expDict.Clear();
            ActivityDefined.GetInstance().activityMap.Remove(Lottery);
            // The lottery test's activity list answer added the lottery to ActivityManager.list.
            ActivityManager.list.RemoveAll(p => p.id == Lottery);
            MarqueeDefined.GetInstance().list.RemoveAll(d => d.id == 19);
            SocketConnection.Pending.Clear();
        }

        // The home as the server sends it: the lamp placed in room 1, its coins counted from 1900 seconds ago (3 steps).
        static void AnswerHome()
        {
            // LastTime is given in the same base: the server's local timestamp less its zone.
            long now = TimeManager.serverLocalTimestamp - TimeManager.serverTimeZone;
            Answer("c4264", new SpTable("FurnitureList", List(new SpTable("Uid", LampUid, "Id", Lamp, "Level", 1u)),
                "RoomList", List(new SpTable("Id", 1, "FurnitureList", List(new SpTable("Uid", LampUid)))),
                "TopLevel", 1u, "LastTime", now - 1900, "HomeCoin", 0));
        }

        [Fact]
        public void CoinsEarnedBeforeALevelUpKeepTheOldRate()
        {
            AnswerHome();
            UIManager.ShowModule("HomeworldItemLevelUpPanel", new object[] { HomeworldManager.GetFurnitureInfo(LampUid), 1 });

            Click("HomeworldItemLevelUpPanel", "LevelUpGroup/_levelUpBtn");
            // Only after this empty answer does the lamp read as level 2.
            Answer("c4268", new SpObject());

            Assert.Equal(2u, HomeworldManager.GetFurnitureInfo(LampUid).level);
            // 15 is 3 steps at level 1's 5 coins; at level 2's 50 it would be 150, so coins from
            // before the level-up are settled at the old rate.
            Assert.Equal(15f, HomeworldManager.GetCoinValue());
        }

        [Fact]
        public void CoinsEarnedBeforeAMergeUpKeepTheOldRate()
        {
            AnswerHome();
            UIManager.ShowModule("HomeworldItemMergeUpPanel", HomeworldManager.GetFurnitureInfo(LampUid));

            Click("HomeworldItemMergeUpPanel", "MergeGroup/_mergeBtn");
            Answer("c4350", new SpObject());

            Assert.Equal(202u, HomeworldManager.GetFurnitureInfo(LampUid).id);
            // Merged into 202 at flourish 30, the coins still come to 3 × 5 = 15, not 150.
            Assert.Equal(15f, HomeworldManager.GetCoinValue());
        }

        [Fact]
        public void ALotteryMarqueeHalfAnHourBeforeTheDrawDoesNotKeepTheDrawFromBeingPolled()
        {
            // Answers the start's activity list request with the lottery alone and empty JSON.
            SocketConnection.Request list = SocketConnection.Pending.Single(r => r.Command == ActivityManager.ListCommand);
            SocketConnection.Answer(list, new SpRpcResult(new SpTable("List", List(new SpTable("Id", Lottery, "Json", "{}")))));
            SpTable marquee = new SpTable("Type", ChatType.Marquee, "Message", "{\"Type\":19}");
            SocketConnection.Push(ChatManager.NewChatCommand, marquee);
            // At 11:30 this marquee of type 19 comes half an hour before the draw, and no c3234 is
            // sent.
            Assert.DoesNotContain(SocketConnection.Pending, r => r.Command == "c3234");

            // At 11:59:30, in the draw's window.
            TimeManager.UpdateServerTimestamp(Noon - 30 - TimeManager.serverTimeZone);
            SocketConnection.Push(ChatManager.NewChatCommand, marquee);

            // Inside the window the same marquee sends exactly one c3234, carrying the lottery's
            // id.
            Assert.Equal(Lottery, SocketConnection.Pending.Single(r => r.Command == "c3234").Table["Id"].AsUint());
        }
    }
}
