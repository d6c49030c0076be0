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
        public void StartThenInitAppHandlerRewriteTheClientTables()
        {
            HotFixLoop loop = new HotFixLoop();
            loop.Start();
            Assert.True(HotFixLoop.isStart1);
            Assert.Same(loop, HotFixLoop.GetInstance());

            loop.InitAppHandler(true);

            // With no language table loaded, a text key is its own text.
            Assert.Equal("神器", EquipPart.GetName(6));
            Assert.Equal("治疗", UnitProfession.GetName(5));
            Assert.Equal(1015u, DynamicBgFixedId.ArenaMain);
            Assert.Equal(0.7f, MainScenePanel._dragScale[2]);

            loop.OnDestroy();
        }
    }
}
