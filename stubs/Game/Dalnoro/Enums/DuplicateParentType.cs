// Stand-in for the client's DuplicateParentType: copy section ids.

namespace Dalnoro.Enums
{
    public enum DuplicateParentType : uint
    {
        TimeLimitBossChallenge = 1,
    }
}
