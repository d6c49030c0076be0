using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Login;
using Dalnoro.App.Net;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    public class MendsH4Tests
    {
        // The pet list opens on src's list view.
        [Fact]
        public void ThePetListOpensOnSrcsListView()
        {
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                GlobalLogic.StartHotfix(loop);
                UIManager.ShowModule("PetListPanel");
                Assert.NotNull(UIManager.GetModule("PetListPanel").transform.Find("ScrollView").GetComponent<HotfixCurrencyLoopScrollView>());
                UIManager.HideModule("PetListPanel");
            }
            finally
            {
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
            }
        }
}
