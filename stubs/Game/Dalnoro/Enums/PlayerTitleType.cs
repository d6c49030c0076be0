// Stand-in for the client's PlayerTitleType: named constants.

namespace Dalnoro.Enums
{
    public static class PlayerTitleType
    {
        public const int GUILD_WAR_NEW = 1;
    }
}
