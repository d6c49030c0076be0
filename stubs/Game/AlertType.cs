// Stand-in for the client's AlertType enum: the members the hot-fix names.
public enum AlertType
{
    VIRTUALDREAM_TO_CHALLENGE = 1,
}
