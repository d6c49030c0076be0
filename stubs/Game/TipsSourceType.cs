// Stand-in for the client's TipsSourceType enum: the members the hot-fix names.
public enum TipsSourceType
{
    Bag = 1,
}
