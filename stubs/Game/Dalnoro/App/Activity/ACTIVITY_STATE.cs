// Stand-in for the client's ACTIVITY_STATE: an activity's open state.

namespace Dalnoro.App.Activity
{
    public static class ACTIVITY_STATE
    {
        public const byte STATE_OPEN = 1;
    }
}
