// Stand-in for the client's DupicateType: the duplicate sections by kind (the guild hunt is section 10004, as GuildDuplicateBossPanel opens it).

namespace Dalnoro.App.Duplicate
{
    public enum DupicateType : uint
    {
        Guild = 10004,
    }
}
