// Stand-in for the client's IconBorderType enum: the members the hot-fix names.
public enum IconBorderType
{
    Use1 = 1,
}
