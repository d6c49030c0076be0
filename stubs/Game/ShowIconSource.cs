// Stand-in for the client's ShowIconSource enum: the members the hot-fix names.
public enum ShowIconSource
{
    ItemId = 1,
}
