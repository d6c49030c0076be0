/*
 * Follows one row of the jump table through PanelGoToUtil.GoTo to the hero screen it opens. First
 * the unit and jump tables are written. Then StartHotfix runs, and the skin and hero requests it
 * sends are answered so the hero state list exists. Only then is the jump taken. The finally block
 * removes the tables, the singletons' parsed rows and the added hero state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    // A jump row's param, given as config, reaches src's jump (HotFixLoop.JumpToTranType) as its cell's parts split at ','.
    public class PanelGoToTests
    {
        [Fact]
        public void AHeroJumpWhoseParamCellStartsWithTheHerosUnitIdOpensTheHeroScreenOnThatHero()
        {
            const uint Jump = 990921, Hero = 990501;
            DefinedManager.xmls[UnitDefined.Table] = "<root><row id='990501'/></root>";
            DefinedManager.xmls[PanelGoToDefined.Table] =
                "<root><row id='990921' panelName='HeroMainPanel' param='990501,1'/></root>";
            var shown = new List<string>();
            System.Action<string, int> onShow = (name, count) => shown.Add(name);
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                // Cleared just before the start, so each Single below finds the one request the
                // start sent.
                SocketConnection.Pending.Clear();
                GlobalLogic.StartHotfix(loop);
                // The server answers the skins, then the heroes: src's hero state list is made of the unit table's
                // heroes.
                SocketConnection.Answer(SocketConnection.Pending.Single(r => r.Command == "c4186"),
                    new SpRpcResult(new SpObject()));
                SocketConnection.Answer(SocketConnection.Pending.Single(r => r.Command == HeroManager.ListCommand),
                    new SpRpcResult(new SpTable("HeroList", new SpList<SpObject>(new SpObject[0]))));
                // Hooked only after the start, so the only panel recorded is the one the jump
                // opens.
                UIManager.OnModuleShow += onShow;

                // The param '990501,1' splits at the comma, and its first part, the unit id, picks
                // the hero.
                Assert.True(PanelGoToUtil.GoTo(Jump));
                Assert.Equal(new[] { "HeroMainPanel" }, shown);
                // The shown hero is read from the panel's private _heroInfo field.
                HeroInfo info = (HeroInfo)ClassPrivateTool.GetPrivateField(
                    UIManager.GetModule("HeroMainPanel").GetComponent<Dalnoro.Module.HeroMainPanel>(), "_heroInfo");
                Assert.Equal(Hero, info.unitId);
            }
            finally
            {
                UIManager.OnModuleShow -= onShow;
                UIManager.HideModule("HeroMainPanel");
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(UnitDefined.Table);
                DefinedManager.xmls.Remove(PanelGoToDefined.Table);
                UnitDefined.GetInstance().list.RemoveAll(d => d.id == Hero);
                PanelGoToDefined.GetInstance().list.RemoveAll(d => d.id == Jump);
                HeroManager.heroStateList.RemoveAll(p => p.unitId == Hero);
            }
        }
    }
}
