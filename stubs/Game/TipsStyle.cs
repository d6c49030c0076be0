// Stand-in for the client's TipsStyle enum: the members the hot-fix names.
public enum TipsStyle
{
    SuperBrief = 1,
}
