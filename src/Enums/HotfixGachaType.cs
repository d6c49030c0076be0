/*
 * Holds the gacha type byte for limited-time recruitment, value 8.
 */
namespace Dalnoro.Enums
{
    class HotfixGachaType
    {
        /// <summary>
        /// 限时招募
        /// </summary>
        public const byte LimitTimeGacha = 8;
    }
}
