// Stand-in for the client's PlayerHonorType: named constants.

namespace Dalnoro.Enums
{
    public static class PlayerHonorType
    {
        public const int GUILD_WAR_NEW = 1;
    }
}
