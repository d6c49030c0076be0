// Stand-in for the client's AvailableState: an activity's open state.

namespace Dalnoro.Enums
{
    public static class AvailableState
    {
        public const byte Open = 1;
    }
}
