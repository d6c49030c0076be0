// Stand-in for the client's NotifyRoundType enum: the members the hot-fix names.
public enum NotifyRoundType
{
    // The client's number isn't known (src shows none); 9060 keeps it apart from the notify types src names.
    FreeGacha = 9060
}
