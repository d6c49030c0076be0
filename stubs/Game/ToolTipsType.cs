// Stand-in for the client's ToolTipsType enum: the members the hot-fix names.
public enum ToolTipsType
{
    EUIPMENT = 1,
}
