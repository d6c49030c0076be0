// Stand-in for the client's ServerGroupType enum: the members the hot-fix names.
public enum ServerGroupType
{
    Personal,
    Recommend
}
