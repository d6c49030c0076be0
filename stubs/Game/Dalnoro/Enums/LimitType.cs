// Stand-in for the client's LimitType: the kinds of throne limit.

namespace Dalnoro.Enums
{
    public enum LimitType : byte
    {
        SERVERLEVEL = 1,
    }
}
