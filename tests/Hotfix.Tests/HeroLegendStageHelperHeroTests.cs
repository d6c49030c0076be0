/*
 * Checks that the hero legend stage panel, shown a second time for another stage while still open,
 * shows the second stage's helper hero and not the first one's. The helper monsters 11 and 12 are
 * given as config tables before the hotfix assembly is loaded and started. Afterwards, the test
 * clears the tables and the managers' cached hero legend state so later tests start without them.
 */
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using LORLALIN;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The hero legend's stage panel of the started client, with its running cycle and the helper heroes' monsters as config.
    public class HeroLegendStageHelperHeroTests : ServerTestBase
    {
        const string Panel = "HeroLegendSingleStagePanel", MonsterTable = "heroLegendHelperMonsters";

        [Fact]
        public void ReopenedForAStageWithAnotherHelperHeroItShowsThatHelper()
        {
            // The window from 2000 to 2099 makes period 7 the running one, so the current data has
            // a time id to select.
            DefinedManager.xmls[HeroLegendTimeDefined.heroLegend] = "<root><row id='7' startTime='2000,1,1,0,0,0' endTime='2099,1,1,0,0,0'/></root>";
            // This row points the helper monsters at the table named by MonsterTable, holding ids
            // 11 and 12.
            DefinedManager.xmls[DuplicateListDefined.Table] = "<root><row monsterName='" + MonsterTable + "' monsterIds='11,12'/></root>";
            // Monster 12 maps to unit 991102, the unit the assertion expects after the second
            // show.
            DefinedManager.xmls[MonsterTable] = "<root><row monsterId='11' unitId='991101'/><row monsterId='12' unitId='991102'/></root>";
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                SocketConnection.Pending.Clear();
                GlobalLogic.StartHotfix(loop);
                HeroLegendManager.SetSelectData(HeroLegendManager.GetCurData().TimeId);

                // The stage with helper 11 is opened, then the stage beside it with helper 12.
                UIManager.ShowModule(Panel, new HeroLegendLevelNodeDefintion { id = 7, dupId = 1, difficulty = 1, delpHero = 11 });
                // The panel is not hidden between the two shows, so it has to swap the helper
                // shown for dupId 1 with that of dupId 2.
                UIManager.ShowModule(Panel, new HeroLegendLevelNodeDefintion { id = 7, dupId = 2, difficulty = 1, delpHero = 12 });

                // Single throws if the icon group holds more than one icon, so an icon left over
                // from the first stage also fails the test.
                CommonIcon icon = UIManager.GetModule(Panel).transform.Find("HeroLegendLevelDetail/BeforePanel/AddHeroGroup/Icon")
                    .GetComponentsInChildren<CommonIcon>().Single();
                Assert.Equal(991102u, ((HeroInfo)ClassPrivateTool.GetPrivateField(icon, "_data")).unitId);
            }
            finally
            {
                // The engine is stepped once after hiding, before the hotfix loop is destroyed and
                // the assembly released.
                UIManager.HideModule(Panel);
                EngineLoop.Step(0f);
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                foreach (string table in new[] { HeroLegendTimeDefined.heroLegend, DuplicateListDefined.Table, MonsterTable })
                {
                    DefinedManager.xmls.Remove(table);
                }
                // These caches were filled from the test tables and would otherwise outlive the
                // test.
                HeroLegendTimeDefined.GetInstance().defs.Clear();
                DuplicateListDefined.GetInstance().sectionNames.Remove(0);
                DuplicateListDefined.GetInstance().monsterNames.Clear();
                HeroLegendManager.AllDatas.Remove(7);
                HeroLegendManager.heroLegendDataCurData = HeroLegendManager.heroLegendDataSelectData = null;
                HeroLegendManager.addHeroTemp = null;
                HeroLegendManager.addHeromMonsterId = 0;
                SocketConnection.Pending.Clear();
            }
        }
    }
}
