using System;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;
using Dalnoro.App.TreviFountain;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The hero list's cells and the fountain's lottery buttons, clicked as a user does, reach src's patches.
    public class HeroScreensTests : ServerTestBase, IDisposable
    {
        const uint Hero = 990601, HeroUid = 31, Coin = 990602;
        readonly HotFixLoop loop = new HotFixLoop();

        public HeroScreensTests()
        {
            DefinedManager.xmls[UnitDefined.Table] = "<root><row id='990601'/></root>";
            DefinedManager.xmls[ItemDefined.Table] = "<root><row id='990602'/></root>";
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            SocketConnection.Pending.Clear();
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            UIManager.HideModule("HeroMainPanel");
            UIManager.HideModule("HeroListPanel");
            UIManager.HideModule("TreviFountainsPanel");
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(UnitDefined.Table);
            DefinedManager.xmls.Remove(ItemDefined.Table);
            UnitDefined.GetInstance().list.RemoveAll(d => d.id == Hero);
            ItemDefined.GetInstance().itemMap.Remove(Coin);
            HeroManager.heroStateList.RemoveAll(p => p.unitId == Hero);
            HeroManager.GetList().Clear();
            HeroEquipNotifyHandler.heroRedPointTime.Remove(HeroUid);
            TreviFountainManager.tableInfos.Clear();
            ItemManager.Relogining();
            SocketConnection.Pending.Clear();
        }

        static void Click(GameObject go)
        {
            UIEventListener.Get(go).onClick(go);
        }

        [Fact]
        public void AHeroCellClickedOpensTheHeroScreenOnThatHeroThroughOpenMainPanel()
        {
            // The server answers the skins, then the heroes: one of unit 990601 at level 10.
            Answer("c4186", new SpObject());
            Answer(HeroManager.ListCommand, new SpTable("HeroList",
                List(new SpTable("Uid", HeroUid, "UnitId", Hero, "Level", 10u))));

            UIManager.ShowModule("HeroListPanel");
            HeroListItem cell = UIManager.GetModule("HeroListPanel").GetComponentsInChildren<HeroListItem>()
                .Single(c => c.Info.unitId == Hero);
            Click(cell.gameObject);

            HeroMainPanel main = UIManager.GetModule("HeroMainPanel").GetComponent<HeroMainPanel>();
            HeroInfo shown = (HeroInfo)ClassPrivateTool.GetPrivateField(main, "_heroInfo");
            Assert.Same(cell.Info, shown);
            // src's OpenMainPanel records the time the hero was looked at.
            Assert.True(HeroEquipNotifyHandler.heroRedPointTime.ContainsKey(HeroUid));
        }

        [Fact]
        public void TheFountainsOnceButtonSendsTheDrawOnlyWithTheCoinsItCosts()
        {
            // The fountain opens on the small turntable, which it asks for; the answer: a draw costs 5 coins.
            UIManager.ShowModule("TreviFountainsPanel");
            Answer("trevi.table", new SpTable("CostId", Coin, "Cost1", 5, "Cost10", 50, "TreviLevel10", 1));
            GameObject once = UIManager.GetModule("TreviFountainsPanel").transform.Find("_onceButton").gameObject;

            Click(once);
            Assert.DoesNotContain(SocketConnection.Pending, r => r.Command == "c4007");

            SocketConnection.Push(ItemManager.AddItemCommand, List(new SpTable("Id", Coin, "Count", 5L)));
            Click(once);
            SocketConnection.Request draw = SocketConnection.Pending.Single(r => r.Command == "c4007");
            Assert.Equal((byte)(int)TreviFountainType.SMALL, draw.Table["Type"].AsByte());
            Assert.Equal(1u, draw.Table["Times"].AsUint());

            // Jumped to the big tab and back (src's Init takes the tab), the big turntable's answer shows the refresh
            // button's effect; the fountain's close (src's OnDisable) ends it while the button still stands.
            UIManager.ShowModule("TreviFountainsPanel", "1");
            UIManager.ShowModule("TreviFountainsPanel", "0");
            Answer("trevi.table", new SpTable("CostId", Coin, "Cost1", 5, "Cost10", 50, "TreviLevel10", 1));
            GameObject effect = once.transform.parent.Find("_refreshGroupBtn/Sprite/FlowEffect").gameObject;
            Assert.True(effect.activeSelf);
            UIManager.HideModule("TreviFountainsPanel");
            EngineLoop.Step(0f);
            Assert.False(effect.activeSelf);
        }
    }
}
