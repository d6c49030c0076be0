/*
 * Opens hot-fixed panels through UIManager and checks what they show and how they close. Most
 * tests load the Hotfix assembly and start it, so its patches and tables are in place while the
 * panel is open. GiveRound instead starts and stops the hot-fix at once, keeping only what the
 * client read at the start. It then sets the mystery round's data to round 7 for the panel. Shared
 * static state is put back in finally, or inside GiveRound itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Qingame.Sproto;
using UnityEngine;
using LORLALIN;
using Xunit;

namespace Hotfix.Tests
{
    public class PanelTests
    {
        const string Module = "NewMysteryLimitHeroPanel";

        // Round 7 asks the player to ban the given number of heroes: the client reads it from its round table's config at its start.
        static void GiveRound(int ban = 2)
        {
            // Written before StartHotfix, which reads it, and removed right after, once the ban
            // count is held.
            DefinedManager.xmls[NewMysteryAppendDefined.Table] = "<root><row id='7' banHeroNum='" + ban + "'/></root>";
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            GlobalLogic.StartHotfix(loop);
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(NewMysteryAppendDefined.Table);
            // Set last, after the release, so the panel finds round 7.
            NewMysteryAppendManager._data = new NewMysteryAppendData { Id = 7 };
        }

        static string TitleOf(UIModuleProxy module)
        {
            // Find returns null for a missing TitleLabel child, and GetComponent then throws.
            return module.transform.Find("TitleLabel").GetComponent<UILabel>().text;
        }

        [Fact]
        public void ShowModuleOpensTheSrcPanelThatShowsTheRoundsBanCountAndHideModuleClosesIt()
        {
            GiveRound();

            UIManager.ShowModule(Module);
            UIModuleProxy module = UIManager.GetModule(Module);

            Assert.True(UIManager.IsModuleView(Module));
            // The default ban count of 2 appears in the title.
            Assert.Equal("进入下一轮前,需要禁锢其中2名英雄", TitleOf(module));

            UIManager.HideModule(Module);
            // One engine step lets the hidden panel be destroyed.
            EngineLoop.Step(0f);

            Assert.Null(UIManager.GetModule(Module));
            // Compared with == rather than Assert.Null, so the proxy's own equality decides
            // whether it is gone.
            Assert.True(module == null);
            // Closing the panel also unhooks it from the manager's OnBanHero.
            Assert.Null(NewMysteryAppendManager.OnBanHero);
        }

        // The client's settlement screen, opened with a lost fight's result, shows the loss and src's patch of Loss labels its number.
        [Fact]
        public void SettlementScreenShowsTheLostFightsNumber()
        {
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                GlobalLogic.StartHotfix(loop);
                UIManager.ShowModule("AdventureResultPanel", new BattleResultInfo { isWin = false, labelName = "伤害", labelNum = 77 });
                // A tenth of a second of engine time lets the screen fill its groups and labels.
                EngineLoop.Step(0.1f);

                Transform screen = UIManager.GetModule("AdventureResultPanel").transform;
                Assert.True(screen.Find("LoseGroup").gameObject.activeSelf);
                Assert.False(screen.Find("WinGroup").gameObject.activeSelf);
                Assert.Equal("伤害", screen.Find("Panel/NumNameLabel").GetComponent<UILabel>().text);
                Assert.Equal("77", screen.Find("Panel/NumNameLabel/NumLabel").GetComponent<UILabel>().text);
                UIManager.HideModule("AdventureResultPanel");
            }
            finally
            {
                wxb.HotfixLoader.Release();
                loop.OnDestroy();
                GlobalLogic.hotfix = null;
            }
        }

        // The hero got screen, opened through UIManager with the heroes got, shows the first one's profession (src's patch of Init).
        [Fact]
        public void HeroGotScreenShowsTheHerosProfession()
        {
            // Unit 990301 has profession 3, so the sprite must be the common icon for 3.
            DefinedManager.xmls[UnitDefined.Table] = "<root><row id='990301' profession='3'/></root>";
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                GlobalLogic.StartHotfix(loop);
                UIManager.ShowModule("HeroGetPanel", new List<HeroInfo> { new HeroInfo { unitId = 990301 } });

                Transform screen = UIManager.GetModule("HeroGetPanel").transform;
                // Compared with what UIUtil gives for profession 3, not with a fixed sprite name.
                Assert.Equal(UIUtil.GetCommonIconProfessionNoBg(3), screen.Find("Grid/ProSprite").GetComponent<UISprite>().spriteName);
                UIManager.HideModule("HeroGetPanel");
            }
            finally
            {
                wxb.HotfixLoader.Release();
                loop.OnDestroy();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(UnitDefined.Table);
                UnitDefined.GetInstance().list.RemoveAll(d => d.id == 990301);
            }
        }

        [Fact]
        public void PanelClosesItselfWhenTheServerConfirmsTheBan()
        {
            // A round that asks for no ban: the next button sends the (empty) ban at once.
            GiveRound(0);
            // Emptied so the Single below finds just the ban request.
            SocketConnection.Pending.Clear();
            UIManager.ShowModule(Module);

            GameObject next = UIManager.GetModule(Module).transform.Find("NextButton").gameObject;
            // Tapping next sends the ban but leaves the panel open until the server answers.
            UIEventListener.Get(next).onClick(next);
            Assert.NotNull(UIManager.GetModule(Module));

            // An empty table answers the ban. The panel closes on the following engine step.
            SocketConnection.Answer(SocketConnection.Pending.Single(r => r.Command == "c4423"), new SpRpcResult(new SpTable()));
            EngineLoop.Step(0f);

            Assert.True(NewMysteryAppendManager.Data.hasBanHero);
            Assert.Null(UIManager.GetModule(Module));
            Assert.Null(NewMysteryAppendManager.OnBanHero);
        }
    }
}
