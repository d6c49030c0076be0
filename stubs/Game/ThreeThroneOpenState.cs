// Stand-in for the client's ThreeThroneOpenState enum: the members the hot-fix names, as the throne handlers' state numbers.
public enum ThreeThroneOpenState
{
    IN_SHOW = 4,
    IN_OPEN = 3,
    CLOSED = 0
}
