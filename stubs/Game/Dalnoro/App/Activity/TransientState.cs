// Stand-in for the client's older name of an activity show state: the manager answers in ActivityShowState.
using Dalnoro.Enums;

namespace Dalnoro.App.Activity
{
    public static class TransientState
    {
        public const ActivityShowState start = ActivityShowState.Show;
    }
}
