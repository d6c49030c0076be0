using System;
using System.Collections.Generic;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    // The activities as the server sends them to the started client: the list it asks for at its start and the pushes after.
    public class ActivityServerTests : IDisposable
    {
        const uint Monster = 990951;
        readonly HotFixLoop loop = new HotFixLoop();

        public ActivityServerTests()
        {
            ActivityDefinition monster = new ActivityDefinition { id = Monster, type = "monster" };
            monster.childList.Add(new ActivityMonsterDefinition { id = Monster, subId = 1, monsterType = 1, hp = 500 });
            ActivityDefined.GetInstance().activityMap[Monster] = monster;
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            ActivityDefined.GetInstance().activityMap.Remove(Monster);
            ActivityManager.list.RemoveAll(p => p.id == Monster);
            HotfixActivityManager.activityMonsterHandler.Reset();
            SocketConnection.Pending.Clear();
        }

        [Fact]
        public void TheListAskedForAtStartAndAPushSetTheMonsterActivity()
        {
            SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == ActivityManager.ListCommand);
            SpTable entry = new SpTable("Id", Monster, "Step", 2, "Json", "{\"n\":3}");
            SocketConnection.Answer(request, new SpRpcResult(new SpTable("List", new SpList<SpObject>(entry))));

            Assert.Equal(2, ActivityManager.GetActivityInfo(Monster).step);
            Assert.Equal(3, HotfixActivityManager.activityMonsterHandler.GetActivityData(Monster).killNum);

            SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", Monster, "Json", "{\"hp\":{\"1\":120},\"n\":4}"));

            Assert.Equal(380, HotfixActivityManager.activityMonsterHandler.GetHP(Monster, 1));
            Assert.Equal(4, HotfixActivityManager.activityMonsterHandler.GetActivityData(Monster).killNum);
        }
    }
}
