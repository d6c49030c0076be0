// Stand-in for the client's TitleIconType enum: the members the hot-fix names.
public enum TitleIconType
{
    SCROLLVIEW = 1,
}
