// Stand-in for the client's ThreeThroneOpenState enum: the members the hot-fix names.
public enum ThreeThroneOpenState
{
    IN_SHOW,
    IN_OPEN,
    CLOSED
}
