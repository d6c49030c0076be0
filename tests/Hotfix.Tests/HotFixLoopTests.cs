using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using LORLALIN;
using Xunit;

namespace Hotfix.Tests
{
    public class HotFixLoopTests
    {
        [Fact]
        public void TheClientsStartRewritesTheClientTablesAndTakesTheHotFixHandlers()
        {
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            int notifyBefore = NotifyManager.handlerCount;
            GlobalLogic.StartHotfix(loop);
            try
            {
                Assert.True(HotFixLoop.isStart1);
                Assert.Same(loop, HotFixLoop.GetInstance());
                Assert.Same(loop, GlobalLogic.hotfix);

                // With no language table loaded, a text key is its own text.
                Assert.Equal("神器", EquipPart.GetName(6));
                Assert.Equal("治疗", UnitProfession.GetName(5));
                Assert.Equal(1015u, DynamicBgFixedId.ArenaMain);
                Assert.Equal(0.7f, MainScenePanel._dragScale[2]);

                // The hot-fix's activity handlers join the client's 16, and its red-dot handlers the notify map.
                Assert.True(ActivityManager.handlerCount > 16);
                Assert.True(NotifyManager.handlerCount > notifyBefore);
            }
            finally
            {
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
            }
            // OnDestroy takes the red-dot handlers back out.
            Assert.Equal(notifyBefore, NotifyManager.handlerCount);
        }
    }
}
