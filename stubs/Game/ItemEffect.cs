// Stand-in for the client's ItemEffect enum: the members the hot-fix names.
public enum ItemEffect
{
    Honor = 1,
}
