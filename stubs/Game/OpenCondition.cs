// Stand-in for the client's OpenCondition enum: the members the hot-fix names, with the condition types src's
// HotLevelOpenVerify reads (1 level, 5 open-server time, 6 open-server week).
public enum OpenCondition
{
    Level = 1,
    OpenServerDay = 5,
    OpenServerWeek = 6
}
