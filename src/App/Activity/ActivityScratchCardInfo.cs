/*
 * Plain holder of two public counters, a long and an int, both zero by default.
 */
namespace Dalnoro.App.Activity
{
    public class ActivityScratchCardInfo
    {
        public long step3 = 0;
        public int got3 = 0;
    }
}
