/*
 * Holds the daily challenge type id for the gem duplicate, 10016.
 */
namespace Dalnoro.Enums
{
    public class HotfixDailyChallengeType
    {
        /// <summary>
        /// 熔炼副本10016
        /// </summary>
        public const int GemDuplicate = 10016;
    }
}
