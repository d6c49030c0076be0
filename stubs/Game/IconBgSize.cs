// Stand-in for the client's IconBgSize enum: the members the hot-fix names.
public enum IconBgSize
{
    size85X85 = 1,
}
