/*
 * Each test starts the client through WithStartedClient with the activity table and any extra
 * tables. It shows one activity panel, clicks it, and checks either the c3202 or c3584 requests in
 * Pending or a label after the answer. Cleanup removes every table named, removes the activity by
 * id, resets the love gift and select turntable handlers and the item manager, and clears Pending,
 * so pushed items and draw state do not reach the next test.
 */
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // Activity screens of the started client, opened and clicked as a player does and answered as the server does.
    public class GoodyBagLoveGiftTurntableTests : ServerTestBase
    {
        /// <summary>
        /// The one activity id that every test uses; the rows in every table refer to it.
        /// </summary>
        const uint Activity = 990981;

        // tables: each table's name, then its rows.
        static void WithStartedClient(string activities, System.Action body, params string[] tables)
        {
            DefinedManager.xmls[ActivityDefined.Table] = "<root>" + activities + "</root>";
            // tables alternates names and rows, so its length must be even, since an odd last name
            // would index past the end; the loop steps by 2 with tables[i] as a name and tables[i
            // + 1] as its rows.
            for (int i = 0; i < tables.Length; i += 2)
            {
                DefinedManager.xmls[tables[i]] = "<root>" + tables[i + 1] + "</root>";
            }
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
                // Only the names, at even indexes, are keys to remove.
                for (int i = 0; i < tables.Length; i += 2)
                {
                    DefinedManager.xmls.Remove(tables[i]);
                }
                ActivityManager.list.RemoveAll(p => p.id == Activity);
                ActivityDefined.GetInstance().activityMap.Remove(Activity);
                HotfixActivityManager.activityLoveGiftHandler.Reset();
                HotfixActivityManager.activitySelectTurntableHandler.Reset();
                ItemManager.Relogining();
                SocketConnection.Pending.Clear();
            }
        }

        [Fact]
        public void AClaimedLuxuryGoodyBagRowShowsItsOwnClaimsLeft()
        {
            // Two free packs, each claimed once at most.
            WithStartedClient("<row id='990981' type='shop' panelName='ActivityLuxuryGoodyBagPanel'/>", () =>
            {
                // No push is sent, so the panel is built from the shop table's two rows alone.
                UIManager.ShowModule("ActivityLuxuryGoodyBagPanel", ActivityManager.GetActivityInfo(Activity));
                try
                {
                    Transform grid = UIManager.GetModule("ActivityLuxuryGoodyBagPanel").transform.Find("ScrollView/Grid");
                    // Child 1 is the second pack, subId 2.
                    Transform second = grid.GetChild(1);
                    GameObject buy = second.Find("BuyButton").gameObject;
                    UIEventListener.Get(buy).onClick(buy);
                    SocketConnection.Request claim = SocketConnection.Pending.Single(r => r.Command == "c3202");
                    Assert.Equal(2u, claim.Table["SubId"].AsUint());
                    SocketConnection.Answer(claim, new SpRpcResult(new SpTable("Id", Activity)));

                    // After the claim the second row shows 0 left of its limit of 1; the bracketed
                    // parts are the label's color markup.
                    Assert.Equal("[ffaf00]0[-]/1", second.Find("Limit/LimitLabel").GetComponent<UILabel>().text);
                }
                finally
                {
                    UIManager.HideModule("ActivityLuxuryGoodyBagPanel");
                }
            }, ActivityDefined.ShopTable, "<row id='990981' subId='1' limit='1'/><row id='990981' subId='2' limit='1'/>");
        }

        [Fact]
        public void ALoveGiftDrawIsHeldBackUntilThePrizesOfTheLastShowAndARefusedOneCanBeTriedAgain()
        {
            // A pool of three prizes, each draw costing one of the player's five cost items; the draw animation is on.
            WithStartedClient("<row id='990981' type='loveGift'/>", () =>
            {
                // Five of item 990988, the cost item of every prize row, so five draws can be paid
                // for.
                SocketConnection.Push(ItemManager.AddItemCommand, List(new SpTable("Id", 990988u, "Count", 5L)));
                SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", Activity, "Json", "{\"sl\":[1,2,3]}"));
                UIManager.ShowModule("ActivityLoveGiftPanel", ActivityManager.GetActivityInfo(Activity));
                try
                {
                    // The server refuses the first draw; the player taps again.
                    Click("ActivityLoveGiftPanel", "OneButton");
                    SocketConnection.Request draw = SocketConnection.Pending.Single(r => r.Command == "c3584");
                    // Refused, so the request leaves Pending and the panel must allow another tap.
                    SocketConnection.Answer(draw, new SpRpcResult(new SpTable("Id", Activity), 1));
                    Click("ActivityLoveGiftPanel", "OneButton");
                    // Answers the retried draw with success, which starts the show of its prizes.
                    Answer("c3584", new SpTable("Id", Activity));

                    // The first draw's prizes are still on their way to the screen.
                    Click("ActivityLoveGiftPanel", "OneButton");

                    // Neither the refused nor the answered draw is still pending, and the third
                    // tap sent nothing while the prizes were still on their way.
                    Assert.Empty(SocketConnection.Pending.Where(r => r.Command == "c3584"));
                }
                finally
                {
                    UIManager.HideModule("ActivityLoveGiftPanel");
                }
            }, ItemDefined.Table, "<row id='990988'/>", "activity_loveGift",
                "<row id='990981' subId='1' group='1' costId='990988' costNum='1' total='3'/>"
                + "<row id='990981' subId='2' group='1' costId='990988' costNum='1' total='3'/>"
                + "<row id='990981' subId='3' group='1' costId='990988' costNum='1' total='3'/>");
        }

        [Fact]
        public void TheDailyFreeSpinOfASelectTurntableIsDrawnWithoutItsCostItem()
        {
            // One prize chosen for the wheel; no spin yet today, and none of the cost item held.
            WithStartedClient("<row id='990981' type='selectTurntable' relationIds='990989'/>", () =>
            {
                SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", Activity, "Json", "{\"l\":[1]}"));
                UIManager.ShowModule("ActivitySelectTurntablePanel", ActivityManager.GetActivityInfo(Activity));
                try
                {
                    Click("ActivitySelectTurntablePanel", "RightDrawGroup/JoinButton");

                    // No 990988 was pushed, yet the join button still sends exactly one draw
                    // request.
                    SocketConnection.Request draw = SocketConnection.Pending.Single(r => r.Command == "c3584");
                    // The draw names the activity.
                    Assert.Equal(Activity, draw.Table["Id"].AsUint());
                }
                finally
                {
                    UIManager.HideModule("ActivitySelectTurntablePanel");
                }
            }, "activity_selectTurntable", "<row id='990981' subId='1' group='1' groupNum='1' atMost='50' costId='990988'/>");
        }
    }
}
