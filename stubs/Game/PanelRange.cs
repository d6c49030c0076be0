// Stand-in for the client's PanelRange enum: the members the hot-fix names.
public enum PanelRange
{
    SP
}
