// Stand-in for the client's TriggerType enum: the members the hot-fix names.
public enum TriggerType
{
    PRESS_SHOW_MIDDLE
}
