/*
 * Fixed award ids kept as int constants so callers can look them up by name.
 */
namespace Dalnoro.Enums
{
    public static class HotfixAwardFixedId
    {
        /// <summary>
        /// 限时天赋
        /// </summary>
        public const int SeasonCard = 999;

        public const int SpCard1 = 803;
    }
}
