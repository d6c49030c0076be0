using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    // The client's managers, once the client has started the hot-fix (GlobalLogic.StartHotfix), ask it for jumps and
    // activity panels, and run its activity handlers on the server's activity list.
    public class ClientStartTests
    {
        const uint Monster = 990901, Dragon = 990902, DailyShop = 990903;

        static void WithStartedClient(System.Action<List<string>> body, params ActivityDefinition[] defs)
        {
            foreach (ActivityDefinition def in defs)
            {
                ActivityDefined.GetInstance().activityMap[def.id] = def;
            }
            var shown = new List<string>();
            System.Action<string, int> onShow = (name, count) => shown.Add(name);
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
                GlobalLogic.hotfix = null;
                foreach (ActivityDefinition def in defs)
                {
                    ActivityDefined.GetInstance().activityMap.Remove(def.id);
                    ActivityManager.list.RemoveAll(p => p.id == def.id);
                }
                HotfixActivityManager.activityDragonPrizeHandler.Reset();
            }
        }

        [Fact]
        public void AJumpTheHotFixTakesOpensNoPanelAndTheOthersOpenTheirOwn()
        {
            var gacha = new PanelGoToDefinition { id = 990911, panelName = "ActivityGachaNewPanel", isAvtivity = true, activityType = "noSuchGacha" };
            var plain = new PanelGoToDefinition { id = 990912, panelName = "PlainJumpPanel" };
            PanelGoToDefined.GetInstance().list.Add(gacha);
            PanelGoToDefined.GetInstance().list.Add(plain);
            int tips = UIManager.ShownFloatTips.Count;
            try
            {
                WithStartedClient(shown =>
                {
                    // No gacha activity is open: the hot-fix says so and takes the jump.
                    Assert.True(PanelGoToUtil.GoTo(gacha.id));
                    Assert.Empty(shown);
                    Assert.Equal("活动未开启或已结束", UIManager.ShownFloatTips[tips]);

                    Assert.True(PanelGoToUtil.GoTo(plain.id));
                    Assert.Equal(new[] { "PlainJumpPanel" }, shown);
                });
            }
            finally
            {
                PanelGoToDefined.GetInstance().list.Remove(gacha);
                PanelGoToDefined.GetInstance().list.Remove(plain);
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
            }, new ActivityDefinition { id = Monster, type = "monster" });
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
            }, new ActivityDefinition { id = Dragon, type = "dragonPrize" },
               new ActivityDefinition { id = DailyShop, type = "dailyShop" });
        }
    }
}
