using System.Collections.Generic;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    // The client's managers, once the client has loaded the hot-fix through the wxb loader and started it (GlobalLogic.StartHotfix), ask it for jumps and
    // activity panels, and run its activity handlers on the server's activity list.
    public class ClientStartTests
    {
        const uint Monster = 990901, Dragon = 990902, DailyShop = 990903, GoldenEggs = 990904;

        // The client started with the activity table's rows given as config.
        static void WithStartedClient(System.Action<List<string>> body, string activities = "")
        {
            DefinedManager.xmls[ActivityDefined.Table] = "<root>" + activities + "</root>";
            var shown = new List<string>();
            System.Action<string, int> onShow = (name, count) => shown.Add(name);
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                GlobalLogic.StartHotfix(loop);
                UIManager.OnModuleShow += onShow;
                body(shown);
            }
            finally
            {
                UIManager.OnModuleShow -= onShow;
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(ActivityDefined.Table);
                ActivityManager.list.RemoveAll(p => ActivityDefined.GetInstance().activityMap.ContainsKey(p.id));
                ActivityDefined.GetInstance().activityMap.Clear();
                HotfixActivityManager.activityDragonPrizeHandler.Reset();
            }
        }

        [Fact]
        public void AJumpTheHotFixTakesOpensNoPanelAndTheOthersOpenTheirOwn()
        {
            const uint Gacha = 990911, Plain = 990912;
            DefinedManager.xmls[PanelGoToDefined.Table] = "<root><row id='990911' panelName='ActivityGachaNewPanel' isAvtivity='1' activityType='noSuchGacha'/>"
                + "<row id='990912' panelName='PlainJumpPanel'/></root>";
            int tips = UIManager.ShownFloatTips.Count;
            try
            {
                WithStartedClient(shown =>
                {
                    // No gacha activity is open: the hot-fix says so and takes the jump.
                    Assert.True(PanelGoToUtil.GoTo(Gacha));
                    Assert.Empty(shown);
                    Assert.Equal("活动未开启或已结束", UIManager.ShownFloatTips[tips]);

                    Assert.True(PanelGoToUtil.GoTo(Plain));
                    Assert.Equal(new[] { "PlainJumpPanel" }, shown);
                });
            }
            finally
            {
                DefinedManager.xmls.Remove(PanelGoToDefined.Table);
                PanelGoToDefined.GetInstance().list.RemoveAll(d => d.id == Gacha || d.id == Plain);
                UIManager.HideModule("PlainJumpPanel");
            }
        }

        [Fact]
        public void AnActivityOpensThePanelTheHotFixNamesForItsType()
        {
            WithStartedClient(shown =>
            {
                ActivityInfo info;
                ActivityManager.OpenActivityPanel(Monster, out info);
                Assert.Equal(Monster, info.id);
                Assert.Equal(new[] { "ActivityMonsterPanel" }, shown);
                UIManager.HideModule("ActivityMonsterPanel");
            }, "<row id='990901' type='monster'/>");
        }

        [Fact]
        public void TheActivityListWithADragonPrizeActivityKeepsWhatTheServerSent()
        {
            WithStartedClient(shown =>
            {
                ActivityInfo info = ActivityManager.GetActivityInfo(Dragon);
                Assert.NotNull(info);

                // The server's activity list: the dragon prize board's walked tiles and place, its claimed layers, and a
                // daily shop's claimed goods.
                ActivityManager.InitializeActivityList(new SpRpcResult(new SpTable("List", new SpList<SpObject>(new SpObject[]
                {
                    new SpTable("Id", Dragon, "Json", "{\"s\":[2,3],\"c\":3}", "GotJson", "[1,2]"),
                    new SpTable("Id", DailyShop, "GotJson", "{\"4\":2}"),
                }))));

                AcivityDragonPrizeData data = HotfixActivityManager.activityDragonPrizeHandler.GetData(Dragon);
                Assert.Same(info, data.ActivityInfo);
                Assert.True(data.MapInfoArr[1].Walked && data.MapInfoArr[2].Walked);
                Assert.Equal(2, data.CurPos);
                Assert.Equal(new List<int> { 1, 2 }, data.GetedLayers);
                Assert.Equal(2, ActivityManager.GetActivityInfo(DailyShop).getAwardDict[4]);

                // A pushed record replaces the daily shop's claimed goods.
                ActivityManager.OnActivityResult(new SpRpcResult(new SpTable("Id", DailyShop, "GotJson", "{\"5\":1}")));
                Assert.Equal(new Dictionary<uint, int> { { 5, 1 } }, ActivityManager.GetActivityInfo(DailyShop).getAwardDict);
            }, "<row id='990902' type='dragonPrize'/><row id='990903' type='dailyShop'/>");
        }

        static void Join(MSG.ActivityGoldenEggs.Req.StateReqType type, int answer)
        {
            SocketConnection.Pending.Clear();
            ActivityManager.ReqJoinActivity(GoldenEggs, 0, (int)type, 1, false, null);
            SocketConnection.Answer(SocketConnection.Pending.Single(), new SpRpcResult(new SpTable("Id", GoldenEggs, "Param1", answer)));
        }

        [Fact]
        public void GoldenEggsRefreshRerollsTheFinalPrizeBuyKeepsTheBoardAndAOnceOnlyPrizeRunsOut()
        {
            // The activity's children: one normal prize, two final prizes; each may be claimed once.
            DefinedManager.xmls["activity_goldenEggs"] = "<r><c id='990904' subId='1' type='1' limit='1' maxCard='3'/>"
                + "<c id='990904' subId='2' type='2' limit='1'/><c id='990904' subId='3' type='2' limit='1'/></r>";
            try
            {
                WithStartedClient(shown =>
                {
                    ActivityInfo info = ActivityManager.GetActivityInfo(GoldenEggs);
                    ActivityGoldenEggsInfo eggs = HotfixActivityManager.activityGoldenEggsHandler.GetInfo(info);
                    Assert.Equal(3, eggs.maxCard);
                    Join(MSG.ActivityGoldenEggs.Req.StateReqType.Creator, 2); // a new board, final prize 2
                    Join(MSG.ActivityGoldenEggs.Req.StateReqType.Find, 1);    // card 1 turned
                    Join(MSG.ActivityGoldenEggs.Req.StateReqType.Refresh, 3);
                    Join(MSG.ActivityGoldenEggs.Req.StateReqType.Buy, 1);
                    Assert.Equal(3u, eggs.finalSubId);
                    Assert.Equal(new List<int> { 1 }, eggs.cardList);

                    Assert.False(eggs.finalDef.IsGetAwardOver());
                    ActivityManager.ReqGetActivityAward(GoldenEggs, 3);
                    SocketConnection.Answer(SocketConnection.Pending.Single(r => r.Command == "c3202"), new SpRpcResult(new SpTable("Id", GoldenEggs)));
                    Assert.True(ActivityManager.IsGetAwardOver(info, eggs.finalDef));
                }, "<row id='990904' type='goldenEggs'/>");
            }
            finally
            {
                DefinedManager.xmls.Remove("activity_goldenEggs");
                HotfixActivityManager.activityGoldenEggsHandler.Reset();
            }
        }
    }
}
