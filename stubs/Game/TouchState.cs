// Stand-in for the client's older names of activity show states: the manager answers in ActivityShowState.
using Dalnoro.Enums;

public static class TouchState
{
    public const ActivityShowState Shortcut = ActivityShowState.ShowIconSmall;
    public const ActivityShowState ShowAndClick = ActivityShowState.Show;
}
