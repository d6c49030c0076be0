/*
 * Both tests run on a client started by WithStartedClient, which writes the activity table and one
 * activity-specific table. In finally it removes them, both activity entries and the gacha
 * handler's state. A test shows a panel, clicks it and checks the c3584 requests in Pending before
 * and after answering them. The asserts rely on an answered request leaving Pending, whether the
 * answer accepts or refuses it.
 */
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // Activity screens of the started client, clicked as a player does and answered as the server does.
    public class GachaPullAndDailyShopTests : ServerTestBase
    {
        /// <summary>
        /// Ids of the gacha and daily-shop rows in the XML below; the cleanup removes both.
        /// </summary>
        const uint Gacha = 990961, DailyShop = 990962;

        /// <summary>
        /// table names the activity-specific table and rows holds its row elements; each is wrapped
        /// in a root element.
        /// </summary>
        static void WithStartedClient(string activities, string table, string rows, System.Action body)
        {
            DefinedManager.xmls[ActivityDefined.Table] = "<root>" + activities + "</root>";
            DefinedManager.xmls[table] = "<root>" + rows + "</root>";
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
                DefinedManager.xmls.Remove(table);
                ActivityManager.list.RemoveAll(p => p.id == Gacha || p.id == DailyShop);
                ActivityDefined.GetInstance().activityMap.Remove(Gacha);
                ActivityDefined.GetInstance().activityMap.Remove(DailyShop);
                // Reset so the gacha handler's state does not carry over to the next test.
                ActivityManager.activityGachaHandler.Reset();
                SocketConnection.Pending.Clear();
            }
        }

        [Fact]
        public void AGachaPullTappedTwiceBeforeTheAnswerIsSentOnceAndAFailedOneCanBeTriedAgain()
        {
            // A free single pull (it costs 0 of its item).
            WithStartedClient("<row id='990961' type='gacha'/>", ActivityDefined.GachaTable, "<row id='990961' subId='1' costItem='990963'/>", () =>
            {
                // An empty JSON state is enough for GetActivityInfo to return the gacha for the
                // panel.
                SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", Gacha, "Json", "{}"));
                UIManager.ShowModule("ActivityGachaNewPanel", ActivityManager.GetActivityInfo(Gacha));
                try
                {
                    Click("ActivityGachaNewPanel", "BtnGachaOnce");
                    // The second tap comes before any answer, and the Single below proves that
                    // only one request went out.
                    Click("ActivityGachaNewPanel", "BtnGachaOnce");
                    SocketConnection.Request pull = SocketConnection.Pending.Single(r => r.Command == "c3584");

                    // The server refuses it; the player taps again.
                    SocketConnection.Answer(pull, new SpRpcResult(new SpTable("Id", Gacha), 1));
                    Click("ActivityGachaNewPanel", "BtnGachaOnce");
                    // The refusal took the first request out of Pending, so this Single counts
                    // only the retry.
                    Assert.Single(SocketConnection.Pending, r => r.Command == "c3584");
                }
                finally
                {
                    UIManager.HideModule("ActivityGachaNewPanel");
                }
            });
        }

        [Fact]
        public void ADailyShopWithNoBuyAllBundleOpensAndItsFreeGiftIsClaimed()
        {
            // A shop row and the free daily gift, claimed once a day; no buy-all bundle and no pile award.
            WithStartedClient("<row id='990962' type='dailyShop'/>", "activity_dailyShop",
                "<row id='990962' subId='1' type='1' limit='1'/><row id='990962' subId='2' type='3' limit='1'/>", () =>
            {
                UIManager.ShowModule("ActivityDailyShopPanel", ActivityManager.GetActivityInfo(DailyShop));
                try
                {
                    // Init ran to its end: the pile button is hidden.
                    Assert.False(UIManager.GetModule("ActivityDailyShopPanel").transform.Find("PileBtn").gameObject.activeSelf);

                    // The day button claims the free gift row.
                    Click("ActivityDailyShopPanel", "DayBtn");
                    SocketConnection.Request join = SocketConnection.Pending.Single(r => r.Command == "c3584");
                    // SubId 2 is the type 3 row, the free gift, and not the shop row.
                    Assert.Equal(2u, join.Table["SubId"].AsUint());
                    SocketConnection.Answer(join, new SpRpcResult(new SpTable("Id", DailyShop)));
                    // The answered claim is gone from Pending and no further request was sent.
                    Assert.Empty(SocketConnection.Pending.Where(r => r.Command == "c3584"));
                }
                finally
                {
                    UIManager.HideModule("ActivityDailyShopPanel");
                }
            });
        }
    }
}
