/*
 * Runs three hot-fixed panels against a scripted server. Click presses a button found by path in a
 * panel, Answer replies to a pending request by command, and SocketConnection.Pending lists what
 * the client sent. The constructor writes the activity, luck-draw and record-period tables, then
 * starts the hot-fix, so each test begins with them read. xUnit builds a new instance per test and
 * calls Dispose after it. Dispose hides the panels, releases the hot-fix and removes every row,
 * cached user and float tip the test added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Friends;
using Dalnoro.App.Net;
using Dalnoro.App.PlayerLog;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // A lucky wheel beside a little shop (activities 990121 and 990122, a free spin), another player's profile opened
    // from his id (user 990125), and the player's own record, whose period runs from 2000 to 2099.
    public class LuckDrawProfileRecordTests : ServerTestBase, IDisposable
    {
        const uint Shop = 990121, Wheel = 990122, Other = 990125;
        const string LuckDraw = "activity_luckDraw", LogTime = "playerExpericnce";
        static readonly string[] Panels = { "ActivityLuckDraw2Panel", "RankSystemUserInfoPanel", "PlayerLogPanel" };
        readonly HotFixLoop loop = new HotFixLoop();
        /// <summary>
        /// The float-tip count and PropertyManager.isOpen are taken when the instance is built, so
        /// Dispose can return to them.
        /// </summary>
        readonly int tips = UIManager.ShownFloatTips.Count;
        readonly bool getOpen = PropertyManager.isOpen;

        public LuckDrawProfileRecordTests()
        {
            // The shop names the wheel in relationIds, so the panel shown for the shop drives the
            // wheel's spins.
            DefinedManager.xmls[ActivityDefined.Table] = "<root><row id='990121' type='littleShop' relationIds='990122'/>"
                + "<row id='990122' type='luckDraw'/></root>";
            DefinedManager.xmls[LuckDraw] = "<root><row id='990122' subId='1' group='1' costType='1' costId='990123' costNum='0'/></root>";
            DefinedManager.xmls[LogTime] = "<root><row id='1' censusItemGroup='1' showStartTime='2000,1,1,0,0,0'"
                + " showSEndTime='2099,12,31,0,0,0'/></root>";
            // Cleared before StartHotfix, so only what this test's start and actions send is
            // pending.
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            foreach (string panel in Panels)
            {
                UIManager.HideModule(panel);
            }
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(ActivityDefined.Table);
            DefinedManager.xmls.Remove(LuckDraw);
            // The record's periods are read again, as none.
            DefinedManager.xmls[LogTime] = "<root/>";
            PlayerLogDefined.GetInstance();
            DefinedManager.xmls.Remove(LogTime);
            ActivityDefined.GetInstance().activityMap.Remove(Shop);
            ActivityDefined.GetInstance().activityMap.Remove(Wheel);
            ActivityManager.list.RemoveAll(p => p.id == Shop || p.id == Wheel);
            PlayerLogManager.Clear();
            ((Dictionary<uint, UserInfo>)typeof(UserManager).GetField("_userCache",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Remove(Other);
            // Only the tips added since the constructor are removed; e.g. with 4 before and 6 now,
            // RemoveRange(4, 2) removes two.
            UIManager.ShownFloatTips.RemoveRange(tips, UIManager.ShownFloatTips.Count - tips);
            PropertyManager.isOpen = getOpen;
            SocketConnection.Pending.Clear();
        }

        [Fact]
        public void ASpinTappedTwiceBeforeTheAnswerIsAskedForOnce()
        {
            // Both activities are pushed as open, each with empty JSON, before the panel is shown
            // for the shop.
            SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", Shop, "Json", "{}"));
            SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", Wheel, "Json", "{}"));
            UIManager.ShowModule("ActivityLuckDraw2Panel", ActivityManager.GetActivityInfo(Shop));

            Click("ActivityLuckDraw2Panel", "LuckDrawGroup/BeforeEffectPanel/TurntableGroup/CenterButtonPanel/BtnDraw");
            Click("ActivityLuckDraw2Panel", "LuckDrawGroup/BeforeEffectPanel/TurntableGroup/CenterButtonPanel/BtnDraw");

            // Single fails on zero or two c3584 requests, so the second tap must send nothing
            // while the first waits. The request names the wheel, not the shop.
            Assert.Equal(Wheel, SocketConnection.Pending.Single(r => r.Command == "c3584").Table["Id"].AsUint());
        }

        [Fact]
        public void AProfileOpenedFromAnIdAsksForFriendshipWhenItsButtonIsTapped()
        {
            // The panel gets the user id and 1 together as one object array.
            UIManager.ShowModule("RankSystemUserInfoPanel", (object)new object[] { Other, 1 });
            Answer("c3133", new SpTable("UserId", Other, "Name", "Lin"));
            // The friend button is shown once the player's info comes back.
            Assert.True(UIManager.GetModule("RankSystemUserInfoPanel").transform.Find("Top/AddFirendsButton").gameObject.activeSelf);

            Click("RankSystemUserInfoPanel", "Top/AddFirendsButton");

            Assert.Equal(Other, SocketConnection.Pending.Single(r => r.Command == FriendsManager.AddCommand).Table["UserId"].AsUint());
        }

        [Fact]
        public void TheRecordReopenedWithinAMinuteIsDrawnFromWhatWasJustSent()
        {
            UIManager.ShowModule("PlayerLogPanel");
            // An empty ProgList is enough for the record to be answered.
            Answer("c4443", new SpTable("ProgList", List()));
            UIManager.HideModule("PlayerLogPanel");

            UIManager.ShowModule("PlayerLogPanel");

            // Shown again at once, the panel sends no new c4443 request.
            Assert.Empty(SocketConnection.Pending.Where(r => r.Command == "c4443"));
        }
    }
}
