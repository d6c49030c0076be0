/*
 * Maps a frame-rate setting to a frames-per-second value.
 */
namespace Dalnoro.Enums
{
    public static class HotfixFrameRateType
    {
        public const int Null = 0;
        public const int Low = 1;
        public const int Hight = 2;

        /// <summary>
        /// Returns 60 only for Hight (2); Null, Low and any other value give 30.
        /// </summary>
        public static int GetFrameRate(int state)
        {
            if (state == HotfixFrameRateType.Hight)
            {
                return 60;
            }
            return 30;
        }
    }
}
