// Stand-in for the client's enum ActivityOpenState: before the start, running, over. The hot-fix names the
// same states under several spellings; they stand here as aliases of the state they mean.
namespace Dalnoro.App.Activity
{
    public enum ActivityOpenState
    {
        None,
        Plan,
        Activity,
        Over,
        HaveReward,
        NotAutoOpen,
        NotOpen = Plan,
        OPENED = Activity,
        Opening = Activity,
        OPEN = Activity,
        Open = Activity,
        ACTIVITY_OPEN = Activity,
        Normal = Activity,
        Opened = Activity,
        Doing = Activity,
        Begining = Activity,
        Started = Activity,
        OPENING = Activity,
        InActivity = Activity,
        UNDERWAY = Activity,
        IsOpen = Activity,
        Openning = Activity,
        IN = Activity,
        Period = Activity,
        ActivityStateInOpen = Activity,
        End = Over,
        Closed = Over,
    }
}
