/*
 * A single byte arena code, 4; it is static, so it is not a compile-time constant.
 */
namespace Dalnoro.Enums
{
    public class HotfixArenaMainType
    {
        /// <summary>
        /// 每日乱斗
        /// </summary>
        public static byte FairArena = 4;
    }
}
