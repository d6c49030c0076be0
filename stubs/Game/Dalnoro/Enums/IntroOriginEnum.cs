// Stand-in for the client's IntroOriginEnum: where an introduction text comes from (a guild's description is 2, as HotGuildManager looks it up).

namespace Dalnoro.Enums
{
    public enum IntroOriginEnum : uint
    {
        Guild = 2,
    }
}
