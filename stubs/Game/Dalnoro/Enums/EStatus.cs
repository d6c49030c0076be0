// Stand-in for the client's EStatus: an activity's open state.

namespace Dalnoro.Enums
{
    public static class EStatus
    {
        public const byte Open = 1;
    }
}
