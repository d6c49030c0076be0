/*
 * Checks that the pile prize panel of activity 991301 also lists the prize of activity 991302,
 * linked through extendRelationId, and that each row keeps its own step and claim state even
 * though both prizes have sub id 1. The activity and pile prize tables are set before the hotfix
 * assembly is loaded and started. The activity list is then answered as the server would answer
 * it, and the finally block removes the added tables, activities and handler state.
 */
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The monster activity's pile prize list of the started client, with the prizes of a linked pile prize activity.
    public class MonsterPilePrizeLinkedActivityTests : ServerTestBase
    {
        [Fact]
        public void ALinkedActivitysPrizeOfTheSameSubIdShowsItsOwnProgressAndClaim()
        {
            const string Panel = "ActivityMonsterPilePrizePanel";
            // extendRelationId ties 991301 to 991302, whose prizes the panel of 991301 shows too.
            DefinedManager.xmls[ActivityDefined.Table] =
                "<root><row id='991301' type='pilePrize' extendRelationId='991302'/><row id='991302' type='pilePrize'/></root>";
            // Both prizes share subId 1 and stepMax 50, so only the owning activity tells the rows
            // apart.
            DefinedManager.xmls[ActivityDefined.PilePrizeTable] =
                "<root><row id='991301' subId='1' stepMax='50'/><row id='991302' subId='1' stepMax='50'/></root>";
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                SocketConnection.Pending.Clear();
                GlobalLogic.StartHotfix(loop);
                // The main activity stands at 10 of 50; the linked one reached 50 and its prize was claimed.
                Answer(ActivityManager.ListCommand, new SpTable("List", List(new SpTable("Id", 991301u, "Step", 10L),
                    new SpTable("Id", 991302u, "Step", 50L, "GotJson", "{\"1\":1}"))));

                // The main activity's info is shown; the linked one is reached only through its
                // relation.
                UIManager.ShowModule(Panel, ActivityManager.GetActivityInfo(991301));

                // The scroll view keeps its items as lines; they are flattened in order, so the
                // main prize comes first and the linked one second.
                Transform[] rows = UIManager.GetModule(Panel).transform.Find("ScrollView").GetComponent<HotfixCurrencyLoopScrollView>()
                    .itemsList.SelectMany(line => line).Select(item => item.transform).ToArray();
                // Each label is the activity's step over stepMax: 10/50 for the main one, 50/50
                // for the linked one.
                Assert.Equal(new[] { "10/50", "50/50" }, rows.Select(row => row.Find("SetpLabel").GetComponent<UILabel>().text));
                // The claimed text comes from the linked activity's GotJson, which marks sub id 1
                // as taken.
                Assert.Equal("已领取", rows[1].Find("GetAwardBtn/Label").GetComponent<UILabel>().text);
            }
            finally
            {
                UIManager.HideModule(Panel);
                EngineLoop.Step(0f);
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(ActivityDefined.Table);
                DefinedManager.xmls.Remove(ActivityDefined.PilePrizeTable);
                ActivityManager.list.RemoveAll(p => p.id == 991301 || p.id == 991302);
                ActivityDefined.GetInstance().activityMap.Remove(991301);
                ActivityDefined.GetInstance().activityMap.Remove(991302);
                ActivityManager.activityPilePrizeHandler.Reset();
                SocketConnection.Pending.Clear();
            }
        }
    }
}
