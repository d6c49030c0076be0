// Stand-in for the client's QueueNotifyLine enum: the members the hot-fix names.
public enum QueueNotifyLine
{
    QUEUE_NOTIFY_LINE_UI,
    Middle
}
