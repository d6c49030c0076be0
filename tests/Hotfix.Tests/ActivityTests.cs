using System;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    // The client's ActivityManager, with the hot-fix's handlers added as the client starts it, drives src's lantern handler; the
    // activity's row of the config the client read at its start limits it to players above level 30.
    public class ActivityTests : IDisposable
    {
        const uint Id = 990801;
        readonly ActivityLanternData data;
        readonly HotFixLoop loop = new HotFixLoop();
        readonly uint level = UserManager.level;

        public ActivityTests()
        {
            DefinedManager.xmls[ActivityDefined.Table] = "<root><row id='990801' type='lantern' centerFlag='1' levelLimit='30'/></root>";
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            HotfixActivityManager.activityLanternHandler.Reset();
            SocketConnection.Pending.Clear();
            data = HotfixActivityManager.activityLanternHandler.GetOrGetNewData(Id);
        }

        public void Dispose()
        {
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(ActivityDefined.Table);
            ActivityDefined.GetInstance().activityMap.Remove(Id);
            ActivityManager.list.RemoveAll(p => p.id == Id);
            HotfixActivityManager.activityLanternHandler.Reset();
            UserManager.level = level;
        }

        static void Push(string json)
        {
            ActivityManager.OnActivityResult(new SpRpcResult(new SpTable("Id", Id, "Json", json)));
        }

        static void Join(int side)
        {
            ActivityManager.ReqJoinActivity(Id, 0, side);
            SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == "c3584");
            Assert.Equal(side, request.Table["Param1"].AsInt());
            SocketConnection.Answer(request, new SpRpcResult(new SpTable("Id", Id)));
            SocketConnection.Pending.Clear();
        }

        [Fact]
        public void PushedJsonSetsBothCountsAndAJoinAddsOneToItsSide()
        {
            Push("{\"n\":{\"1\":3,\"2\":5}}");
            Assert.Equal(3, data.steps[ActivityLanternType.Left]);
            Assert.Equal(5, data.steps[ActivityLanternType.Right]);

            Join(ActivityLanternType.Right);

            Assert.Equal(3, data.steps[ActivityLanternType.Left]);
            Assert.Equal(6, data.steps[ActivityLanternType.Right]);
        }

        [Fact]
        public void MissingCountsKeepTheirValueAndOtherJoinTypesAreNotCounted()
        {
            Push("{\"n\":{\"1\":3,\"2\":5}}");
            Push("{\"n\":{\"1\":4}}");
            Push("{}");
            Join(ActivityLanternType.LeftTotal);

            Assert.Equal(4, data.steps[ActivityLanternType.Left]);
            Assert.Equal(5, data.steps[ActivityLanternType.Right]);
            Assert.Equal(2, data.steps.Count);
        }

        [Fact]
        public void AnActivityIsHiddenUntilThePlayerIsAboveItsConfiguredLevelLimit()
        {
            ActivityInfo info = ActivityManager.GetActivityInfo(Id);
            UserManager.level = 30;
            Assert.Equal(ActivityShowState.Hide, ActivityManager.IsShowActivity(info));
            UserManager.level = 31;
            Assert.Equal(ActivityShowState.Show, ActivityManager.IsShowActivity(info));
        }
    }
}
