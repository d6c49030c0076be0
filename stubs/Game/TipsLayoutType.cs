// Stand-in for the client's TipsLayoutType enum: the members the hot-fix names.
public enum TipsLayoutType
{
    Animation4 = 1,
}
