// Stand-in for the client's GuildMedalConstType: kinds of guild medal.

namespace Dalnoro.Defined
{
    public static class GuildMedalConstType
    {
        public const byte SYSTEM = 1;
    }
}
