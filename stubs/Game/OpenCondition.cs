// Stand-in for the client's OpenCondition enum: the members the hot-fix names.
public enum OpenCondition
{
    Level,
    OpenServerDay,
    OpenServerWeek
}
