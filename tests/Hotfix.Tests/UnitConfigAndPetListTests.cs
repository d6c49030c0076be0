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
    public class UnitConfigAndPetListTests
    {
        // A hero fall-back node without its item ids: src's reading of the unit section goes on to its next nodes.
        [Fact]
        public void AHeroFallBackNodeWithoutItemIdsLeavesTheRestOfTheUnitSectionRead()
        {
            DefinedManager.xmls[ProjectDefined.Table] =
                "<project><unit><heroFallBack rankFallback='3'/><heroSuit rankStyle='2'/></unit></project>";
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                GlobalLogic.StartHotfix(loop);
                Assert.Equal(3, HotProjectDefined.rankFallback);
                Assert.Equal(2, ProjectDefined.GetInstance().heroSuitRankStyle);
            }
            finally
            {
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(ProjectDefined.Table);
                HotProjectDefined.rankFallback = 0;
                HotProjectDefined.heroFallBackCost = null;
                ProjectDefined.GetInstance().heroSuitRankStyle = 0;
            }
        }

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

    public class QuestReloginTests : LoginTestBase
    {
        // The quests read at a start, a logout (src's login start drops the daily reset's listeners) and a login again: the
        // quests read anew hear the next daily reset, and src asks for them again five seconds later.
        [Fact]
        public void AfterAReloginTheDailyResetStillReloadsTheQuests()
        {
            SpTable none = new SpTable("QuestStatusList", List(), "ProcessStatusList", List());
            GlobalLogic.StartHotfix(loop);
            Answer(QuestManager.ListCommand, none);
            SocketConnection.Pending.Clear();
            LogOut();
            SignIn();
            Click("LoginBar", "_enterButton");
            Answer(LoginScene.GameLoginCommand, new SpTable());
            Answer(QuestManager.ListCommand, none);

            SocketConnection.Push(TimeManager.ZoneResetCommand, new SpTable());
            EngineLoop.Step(6f);
            EngineLoop.Step(0.1f);
            Assert.Contains(SocketConnection.Pending, r => r.Command == QuestManager.ListCommand);
        }
    }
}
