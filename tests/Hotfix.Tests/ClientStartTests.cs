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
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The client's managers, once the client has loaded the hot-fix through the wxb loader and started it (GlobalLogic.StartHotfix), ask it for jumps and
    // activity panels, and run its activity handlers on the server's activity list.
    public class ClientStartTests
    {
        const uint Monster = 990901, Dragon = 990902, DailyShop = 990903, GoldenEggs = 990904;
        const string EggsPanel = "ActivityGoldenEggsPanel";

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
                SocketConnection.Pending.Clear();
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
        public void AJumpToAnOpenActivityTypeOpensThePanelTheHotFixNamesForThatType()
        {
            const uint Jump = 990913;
            DefinedManager.xmls[PanelGoToDefined.Table] = "<root><row id='990913' panelName='ActivityCenterPanel' isAvtivity='1' activityType='monster'/></root>";
            try
            {
                // src's check of the jump opens the activity's panel itself, and the client opens no panel of the jump's.
                WithStartedClient(shown =>
                {
                    Assert.False(PanelGoToUtil.GoTo(Jump));
                    Assert.Equal(new[] { "ActivityMonsterPanel" }, shown);
                    UIManager.HideModule("ActivityMonsterPanel");
                }, "<row id='990901' type='monster' centerFlag='1'/>");
            }
            finally
            {
                DefinedManager.xmls.Remove(PanelGoToDefined.Table);
                PanelGoToDefined.GetInstance().list.RemoveAll(d => d.id == Jump);
            }
        }

        [Fact]
        public void TheActivityListWithADragonPrizeActivityKeepsWhatTheServerSent()
        {
            WithStartedClient(shown =>
            {
                ActivityInfo info = ActivityManager.GetActivityInfo(Dragon);
                Assert.NotNull(info);

                // The server answers the activity list the client asked for at its start: the dragon prize board's walked tiles
                // and place, its claimed layers, and a daily shop's claimed goods.
                SocketConnection.Answer(SocketConnection.Pending.Single(r => r.Command == ActivityManager.ListCommand), new SpRpcResult(new SpTable("List", new SpList<SpObject>(new SpObject[]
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
                SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", DailyShop, "GotJson", "{\"5\":1}"));
                Assert.Equal(new Dictionary<uint, int> { { 5, 1 } }, ActivityManager.GetActivityInfo(DailyShop).getAwardDict);
            }, "<row id='990902' type='dragonPrize'/><row id='990903' type='dailyShop'/>");
        }

        // A button of the golden eggs panel, confirmed in the alert it shows; and the server's answer to the panel's join request.
        static void ClickAndConfirm(string path)
        {
            GameObject button = UIManager.GetModule(EggsPanel).transform.Find(path).gameObject;
            UIEventListener.Get(button).onClick(button);
            GameObject confirm = UIManager.GetModule(UIManager.ShownAlerts.Last().Key).transform.Find("_confirmBtn").gameObject;
            UIEventListener.Get(confirm).onClick(confirm);
        }

        static void AnswerJoin(MSG.ActivityGoldenEggs.Req.StateReqType type, int answer)
        {
            SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == "c3584");
            Assert.Equal((int)type, request.Table["Param1"].AsInt());
            SocketConnection.Answer(request, new SpRpcResult(new SpTable("Id", GoldenEggs, "Param1", answer)));
        }

        [Fact]
        public void GoldenEggsRefreshRerollsTheFinalPrizeKeepingTheCardsAndAOnceOnlyPrizeRunsOut()
        {
            // The activity's children: card 1's prize and two final prizes, each to be claimed once (no card count: a placeholder
            // prefab has no card tiles).
            DefinedManager.xmls["activity_goldenEggs"] = "<r><c id='990904' subId='1' type='1' limit='1' getCardList='1'/>"
                + "<c id='990904' subId='2' type='3' limit='1'/><c id='990904' subId='3' type='3' limit='1'/></r>";
            try
            {
                WithStartedClient(shown =>
                {
                    ActivityInfo info = ActivityManager.GetActivityInfo(GoldenEggs);
                    ActivityGoldenEggsInfo eggs = HotfixActivityManager.activityGoldenEggsHandler.GetInfo(info);

                    // The panel, opened with no board, asks for one: final prize 2. The server then pushes card 1 turned.
                    UIManager.ShowModule(EggsPanel, info);
                    AnswerJoin(MSG.ActivityGoldenEggs.Req.StateReqType.Creator, 2);
                    SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", GoldenEggs, "Json", "{\"fd\":2,\"cd\":[1]}"));
                    // Its refresh button, confirmed, rerolls the final prize.
                    ClickAndConfirm("RefreshButton");
                    AnswerJoin(MSG.ActivityGoldenEggs.Req.StateReqType.Refresh, 3);
                    Assert.Equal(3u, eggs.finalSubId);
                    Assert.Equal(new List<int> { 1 }, eggs.cardList);

                    // The final prize's icon, confirmed, claims it.
                    Assert.False(eggs.finalDef.IsGetAwardOver());
                    ClickAndConfirm("Icon/ActivityGoldenEggsAward");
                    SocketConnection.Answer(SocketConnection.Pending.Single(r => r.Command == "c3202"), new SpRpcResult(new SpTable("Id", GoldenEggs)));
                    Assert.True(ActivityManager.IsGetAwardOver(info, eggs.finalDef));
                }, "<row id='990904' type='goldenEggs'/>");
            }
            finally
            {
                DefinedManager.xmls.Remove("activity_goldenEggs");
                HotfixActivityManager.activityGoldenEggsHandler.Reset();
                foreach (string module in new[] { EggsPanel, "CanSetStateAlertPanel", "DefaultConfirmAlertPanel" })
                {
                    UIManager.HideModule(module);
                }
            }
        }
    }
}
