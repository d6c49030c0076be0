// Stand-in for the client's EHotFixDuplicateType: the copies run through the hot-fix.

namespace Dalnoro.Enums
{
    public enum EHotFixDuplicateType
    {
        ActivityTimeLimitBoss = 1,
    }
}
