using System;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    // Activities and arenas of the started client, as the server's answers and pushes leave them.
    public class MendsH1Tests : ServerTestBase, IDisposable
    {
        const uint HeroCall = 990971;
        readonly HotFixLoop loop = new HotFixLoop();

        public MendsH1Tests()
        {
            DefinedManager.xmls[ActivityDefined.Table] = "<root><row id='990971' type='ghostGacha'/></root>";
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(ActivityDefined.Table);
            ActivityDefined.GetInstance().activityMap.Remove(HeroCall);
            ActivityManager.list.RemoveAll(p => p.id == HeroCall);
            HotfixActivityManager.activityHeroCallHandler.Reset();
            SocketConnection.Pending.Clear();
        }

        [Fact]
        public void AHeroCallPushWithItsClaimsKeepsTheDrawCounts()
        {
            SocketConnection.Push(ActivityManager.PushCommand, new SpTable("Id", HeroCall, "Json", "{\"m\":5,\"n\":2}", "GotJson", "{\"1\":1}"));

            HeroCallData data = HotfixActivityManager.activityHeroCallHandler.GetDataById(HeroCall);
            Assert.Equal(5, data.allTimes);
            Assert.Equal(2, data.usetimes);
        }
    }
}
