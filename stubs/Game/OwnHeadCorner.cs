// Stand-in for the client's OwnHeadCorner enum: the members the hot-fix names.
public enum OwnHeadCorner
{
    DengJi
}
