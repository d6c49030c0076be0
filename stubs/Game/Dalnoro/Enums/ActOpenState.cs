// Stand-in for the client's ActOpenState: an activity's open state.

namespace Dalnoro.Enums
{
    public static class ActOpenState
    {
        public const byte Open = 1;
        public const byte End = 2;
    }
}
