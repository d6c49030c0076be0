// Stand-in for the client's activity open-range names: the manager answers in ActivityShowState.
using Dalnoro.Enums;

public static class OpenRangeType
{
    public const ActivityShowState Main = ActivityShowState.Panel;
}
