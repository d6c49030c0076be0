/*
 * Tests the activities the started client gets from the server: the answer to the list it asks for
 * at start, and the pushes after. The constructor seeds the activity rows, the monster activity's
 * child table, the supply packs and their award and pay rows, then starts the hot-fix loop. Each
 * test answers the one pending list request through AnswerList, then checks the monster activity's
 * kill count and HP, buying a pack from the supply pop-up, and the tabs the pop-up shows when a
 * second supply arrives. Dispose hides the pop-up before stopping the loop, then removes every row
 * and entry stored under the ids used here.
 */
using System;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Module;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The activities as the server sends them to the started client: the list it asks for at its start and the pushes after.
    public class ActivityServerTests : IDisposable
    {
        /// <summary>
        /// Supply2 has two packs, sub ids 1 and 2, and every pack grants the same award,
        /// SupplyAward.
        /// </summary>
        const uint Monster = 990951, Supply = 990952, SupplyAward = 990953, Supply2 = 990954;
        const string MonsterTable = "activity_Monster";
        readonly HotFixLoop loop = new HotFixLoop();

        public ActivityServerTests()
        {
            // The activities, the monster activity's child table (src's own, activity_Monster) and the supply pack's, its award.
            DefinedManager.xmls[ActivityDefined.Table] = "<root><row id='990951' type='monster'/><row id='990952' type='supply' des='supply'/><row id='990954' type='supply' des='supply2'/></root>";
            // For sub id 1, monsterHel is 500, the value the pushed HP is counted against.
            DefinedManager.xmls[MonsterTable] = "<root><row id='990951' subId='1' monsterType='1' monsterHel='500'/></root>";
            DefinedManager.xmls[ActivityDefined.SupplyTable] = "<root><row id='990952' subId='1' awardId='990953' name='pack'/>" +
                "<row id='990954' subId='1' awardId='990953' name='pack2'/><row id='990954' subId='2' awardId='990953' name='pack3'/></root>";
            // The award costs 6, and the pay row for the same id has price 6 and grants that
            // award.
            DefinedManager.xmls[AwardDefined.Table] = "<root><row id='990953' costTypes='10' costIds='0' costNums='6'/></root>";
            DefinedManager.xmls[PayDefined.Table] = "<root><row id='990953' awardId='990953' price='6'/></root>";
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            // Hidden while the hot-fix loop still runs, before OnDestroy and the assembly's
            // release.
            UIManager.HideModule("SupplyPopupPanel");
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(ActivityDefined.Table);
            DefinedManager.xmls.Remove(MonsterTable);
            DefinedManager.xmls.Remove(ActivityDefined.SupplyTable);
            DefinedManager.xmls.Remove(AwardDefined.Table);
            DefinedManager.xmls.Remove(PayDefined.Table);
            ActivityDefined.GetInstance().activityMap.Remove(Monster);
            ActivityDefined.GetInstance().activityMap.Remove(Supply);
            ActivityDefined.GetInstance().activityMap.Remove(Supply2);
            // The award map and pay list are static, so the award parsed from the seeded rows is
            // removed by its id.
            AwardDefined.GetInstance().awardMap.Remove(SupplyAward);
            PayDefined.GetInstance().payList.RemoveAll(p => p.id == SupplyAward);
            ActivityManager.list.RemoveAll(p => p.id == Monster || p.id == Supply || p.id == Supply2);
            HotfixActivityManager.activityMonsterHandler.Reset();
            ActivityManager.activitySupplyHandler.Reset();
            SocketConnection.Pending.Clear();
        }

        /// <summary>
        /// Single throws unless exactly one list request is pending, so AnswerList works once per
        /// started client.
        /// </summary>
        static void AnswerList(params SpObject[] entries)
        {
            // The request is answered with the entries wrapped in a List field.
            SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == ActivityManager.ListCommand);
            SocketConnection.Answer(request, new SpRpcResult(new SpTable("List", new SpList<SpObject>(entries))));
        }

        [Fact]
        public void TheListAskedForAtStartAndAPushSetTheMonsterActivity()
        {
            AnswerList(new SpTable("Id", Monster, "Json", "{\"n\":3}"));

            // The entry's Json "n" of 3 becomes killNum.
            Assert.Equal(3, HotfixActivityManager.activityMonsterHandler.GetActivityData(Monster).killNum);

            SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", Monster, "Json", "{\"hp\":{\"1\":120},\"n\":4}"));

            // The push's hp of 120 for sub id 1 is taken from the configured 500, leaving 380. Its
            // "n" of 4 replaces the kill count of 3.
            Assert.Equal(380, HotfixActivityManager.activityMonsterHandler.GetHP(Monster, 1));
            Assert.Equal(4, HotfixActivityManager.activityMonsterHandler.GetActivityData(Monster).killNum);
        }

        [Fact]
        public void APackOpenBeforeItsActivityEndsIsBoughtFromThePopUp()
        {
            // Taking the server's zone offset off its local timestamp and adding 3600 puts the end
            // one hour from now.
            long end = TimeManager.serverLocalTimestamp - TimeManager.serverTimeZone + 3600;
            AnswerList(new SpTable("Id", Supply, "EndTime", end, "Json", "{\"1\":1}"));
            UIManager.ShowModule("SupplyPopupPanel");
            // Exactly one group of the pop-up may be active, and its buy button is clicked.
            SupplyPopupGroup group = UIManager.GetModule("SupplyPopupPanel").GetComponentsInChildren<SupplyPopupGroup>().Single(g => g.gameObject.activeSelf);
            GameObject buy = group.transform.Find("Tw/BuyButton").gameObject;
            // The number of float tips is recorded before the click, so the assert after it shows
            // the buy raised no tip.
            int tips = UIManager.ShownFloatTips.Count;

            UIEventListener.Get(buy).onClick(buy);

            Assert.Equal(tips, UIManager.ShownFloatTips.Count);
            SocketConnection.Request join = SocketConnection.Pending.Single(r => r.Command == "c3584");
            Assert.Equal(Supply, join.Table["Id"].AsUint());
            // Sub id 1 is the pack the entry's Json marks open.
            Assert.Equal(1u, join.Table["SubId"].AsUint());
        }

        [Fact]
        public void ASupplyPushedWhileThePopUpIsOpenJoinsItWithOneTab()
        {
            long end = TimeManager.serverLocalTimestamp - TimeManager.serverTimeZone + 3600;
            AnswerList(new SpTable("Id", Supply, "EndTime", end, "Json", "{\"1\":1}"));
            UIManager.ShowModule("SupplyPopupPanel");

            // A second supply opens with both its packs: the pop-up shows it once, by its first open pack (in the order src
            // read them from the push's JSON object).
            SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", Supply2, "EndTime", end, "Json", "{\"1\":1,\"2\":1}"));

            // Reads the pop-up's private _dataList by reflection, as the test has no other way to
            // see which packs it shows.
            var shown = (System.Collections.Generic.List<ActivitySupplyDataItem>)ClassPrivateTool.GetPrivateField(
                UIManager.GetModule("SupplyPopupPanel").GetComponent<SupplyPopupPanel>(), "_dataList");
            ActivitySupplyData second = ActivityManager.activitySupplyHandler.GetData(Supply2);
            // Two tabs: the first supply's pack, then the one pack of the pushed supply that comes
            // first among its open sub ids.
            Assert.Equal(new[] { "pack", second.GetDataItem(second.GetOpenSubIds()[0]).def.name }, shown.Select(d => d.def.name));
        }
    }
}
