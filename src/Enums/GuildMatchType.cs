/*
 * Match codes: the special cases are negative and NoMatch is zero.
 */
namespace Dalnoro.Enums
{
    public static class GuildMatchType
    {
        public const int Default = -3;
        public const int NoJoin = -2;
        public const int LuckGuild = -1;
        public const int NoMatch = 0;
    }
}
