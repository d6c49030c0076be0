// Stand-in for the client's HeadIconShowType enum: the members the hot-fix names.
public enum HeadIconShowType
{
    OTHERS_SHOW = 1,
}
