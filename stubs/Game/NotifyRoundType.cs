// Stand-in for the client's NotifyRoundType enum: the members the hot-fix names.
public enum NotifyRoundType
{
    FreeGacha
}
