// Stand-in for the client's IconSystemType enum: the members the hot-fix names.
public enum IconSystemType
{
    ALL = 1,
}
