// Stand-in for the client's WidgetID enum: the members the hot-fix names.
public enum WidgetID
{
    ResourcesToolBar = 1,
}
