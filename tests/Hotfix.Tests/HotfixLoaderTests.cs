using System.Reflection;
using Dalnoro.App.Fight;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hotfix.Tests
{
    public class HotfixLoaderTests
    {
        [Fact]
        public void PatchReplacesClientMethodAndReachesItsOriginal()
        {
            // The client's FightParam.SkipSaveType is patched by the hot-fix's HotFightParam.
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            try
            {
                Assert.Equal(5, new FightParam(63).SkipSaveType());
                Assert.Equal(12, new FightParam(12).SkipSaveType());
            }
            finally
            {
                wxb.HotfixLoader.Release();
            }
            Assert.Equal(63, new FightParam(63).SkipSaveType());
        }
    }
}
