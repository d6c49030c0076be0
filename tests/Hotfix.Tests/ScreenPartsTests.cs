using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.UI;
using LORLALIN;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    public class ScreenPartsTests
    {
        // The hero screen's energize tab holds its rank-up node: opening the screen starts the node, and src's patch of its
        // Awake puts both its scroll views' panels at draw order 7.
        [Fact]
        public void TheHeroScreenMakesItsEnergizeRankUpNodeWhoseAwakeSrcPatches()
        {
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                GlobalLogic.StartHotfix(loop);
                UIManager.ShowModule("HeroMainPanel");

                Transform node = UIManager.GetModule("HeroMainPanel").transform.Find("_energizeGroup/_upgradeNode");
                Assert.Equal(7, node.Find("_sv").GetComponent<UIPanel>().addOrder);
                Assert.Equal(7, node.Find("_itemSv").GetComponent<UIPanel>().addOrder);
            }
            finally
            {
                UIManager.HideModule("HeroMainPanel");
                wxb.HotfixLoader.Release();
                loop.OnDestroy();
                GlobalLogic.hotfix = null;
            }
        }
    }
}
