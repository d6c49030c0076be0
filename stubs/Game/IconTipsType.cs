// Stand-in for the client's IconTipsType enum: the members the hot-fix names.
public enum IconTipsType
{
    Item = 1,
}
