// Stand-in for the client's TitleIconSource enum: the members the hot-fix names.
public enum TitleIconSource
{
    Other = 1,
}
