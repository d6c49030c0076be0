/*
 * Drives the lantern activity handler through the client's ActivityManager. Pushes set the Left
 * and Right counts, and the lantern panel's light button sends a request whose answer adds one to
 * Left. The constructor starts the client and resets the handler. It then clears the pending
 * requests and takes the handler's data object for the activity, which the tests read after each
 * push. Dispose hides the panel, stops the loop and restores the player level saved when the test
 * object was built.
 */
using System;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The client's ActivityManager, with the hot-fix's handlers added as the client starts it, drives src's lantern handler; the
    // activity's row of the config the client read at its start limits it to players above level 30, and its one Left tier (src's
    // activity_lantern) lights 1 to 100 at no cost.
    public class ActivityTests : IDisposable
    {
        const uint Id = 990801;
        const string LanternTable = "activity_lantern", Panel = "ActivityLanternPanel";
        readonly ActivityLanternData data;
        readonly HotFixLoop loop = new HotFixLoop();
        /// <summary>
        /// Saved because one test changes UserManager.level, and Dispose writes this value back.
        /// </summary>
        readonly uint level = UserManager.level;

        public ActivityTests()
        {
            DefinedManager.xmls[ActivityDefined.Table] = "<root><row id='990801' type='lantern' centerFlag='1' levelLimit='30'/></root>";
            DefinedManager.xmls[LanternTable] = "<root><row id='990801' subId='1' type='1' start='0,100'/></root>";
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            // Reset after the start, and only then is the data object taken. The pushes in the
            // tests must update this same instance, or the asserts read stale counts.
            HotfixActivityManager.activityLanternHandler.Reset();
            SocketConnection.Pending.Clear();
            data = HotfixActivityManager.activityLanternHandler.GetOrGetNewData(Id);
        }

        public void Dispose()
        {
            UIManager.HideModule(Panel);
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(ActivityDefined.Table);
            DefinedManager.xmls.Remove(LanternTable);
            ActivityDefined.GetInstance().activityMap.Remove(Id);
            ActivityManager.list.RemoveAll(p => p.id == Id);
            HotfixActivityManager.activityLanternHandler.Reset();
            UserManager.level = level;
        }

        static void Push(string json)
        {
            // Every push goes to the one activity id under the activity push command, with only
            // its Json.
            SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", Id, "Json", json));
        }

        [Fact]
        public void PushedJsonSetsBothCountsAndTheLanternPanelsLightAddsOneToTheLeft()
        {
            // Key 1 of "n" is the Left count and key 2 is the Right count.
            Push("{\"n\":{\"1\":3,\"2\":5}}");
            Assert.Equal(3, data.steps[ActivityLanternType.Left]);
            Assert.Equal(5, data.steps[ActivityLanternType.Right]);

            // The lantern panel's light button asks to join on the Left side; the server's answer counts it.
            UIManager.ShowModule(Panel, ActivityManager.GetActivityInfo(Id));
            GameObject light = UIManager.GetModule(Panel).transform.Find("getAwardBtn").gameObject;
            UIEventListener.Get(light).onClick(light);
            SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == "c3584");
            Assert.Equal(ActivityLanternType.Left, request.Table["Param1"].AsInt());
            // The answer carries only the id. Left still goes from 3 to 4, and Right stays at 5.
            SocketConnection.Answer(request, new SpRpcResult(new SpTable("Id", Id)));

            Assert.Equal(4, data.steps[ActivityLanternType.Left]);
            Assert.Equal(5, data.steps[ActivityLanternType.Right]);
        }

        [Fact]
        public void MissingCountsKeepTheirValue()
        {
            Push("{\"n\":{\"1\":3,\"2\":5}}");
            // Only Left is given here, so Right keeps 5. The empty object after it changes neither
            // count, so Left stays 4.
            Push("{\"n\":{\"1\":4}}");
            Push("{}");

            Assert.Equal(4, data.steps[ActivityLanternType.Left]);
            Assert.Equal(5, data.steps[ActivityLanternType.Right]);
        }

        [Fact]
        public void AnActivityIsHiddenUntilThePlayerIsAboveItsConfiguredLevelLimit()
        {
            ActivityInfo info = ActivityManager.GetActivityInfo(Id);
            UserManager.level = 30;
            // A level equal to the limit of 30 is still hidden. The limit is passed only from 31
            // up.
            Assert.Equal(ActivityShowState.Hide, ActivityManager.IsShowActivity(info));
            UserManager.level = 31;
            Assert.Equal(ActivityShowState.Show, ActivityManager.IsShowActivity(info));
        }
    }
}
