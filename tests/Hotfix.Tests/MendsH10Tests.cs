using System;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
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
    // Hero screens of the started client, clicked as a player does and answered as the server does.
    public class MendsH10Tests : ServerTestBase, IDisposable
    {
        const uint Hero = 991001, HeroUid = 41;
        readonly HotFixLoop loop = new HotFixLoop();

        public MendsH10Tests()
        {
            DefinedManager.xmls[UnitDefined.Table] = "<root><row id='991001'/></root>";
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            SocketConnection.Pending.Clear();
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            UIManager.HideModule("HeroEnergizeSkillPanel");
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(UnitDefined.Table);
            UnitDefined.GetInstance().list.RemoveAll(d => d.id == Hero);
            HeroManager.heroStateList.RemoveAll(p => p.unitId == Hero);
            HeroManager.GetList().Clear();
            SocketConnection.Pending.Clear();
        }

        static void Click(string panel, string path)
        {
            GameObject button = UIManager.GetModule(panel).transform.Find(path).gameObject;
            UIEventListener.Get(button).onClick(button);
        }

        [Fact]
        public void TheEnergizeSkillPickerOfAHeroAtItsLastRankClosesOnOkAndPicksNothing()
        {
            // The server answers the skins, then the heroes: one of unit 991001, whose next rank has no row.
            Answer("c4186", new SpObject());
            Answer(HeroManager.ListCommand, new SpTable("HeroList",
                List(new SpTable("Uid", HeroUid, "UnitId", Hero, "Level", 10u))));
            HeroInfo hero = HeroManager.GetInfoByUid(HeroUid);
            int picked = -1;
            AlertInfo alert = new AlertInfo();
            alert.extraData = new object[] { hero, 0 };
            alert.OnConfirm = index => picked = (int)index;
            UIManager.ShowModule("HeroEnergizeSkillPanel", alert);

            Click("HeroEnergizeSkillPanel", "OkButton");

            Assert.Equal(-1, picked);
            Assert.Null(UIManager.GetModule("HeroEnergizeSkillPanel"));
        }
    }
}
