// Stand-in for the client's PropId enum: the members the hot-fix names.
public enum PropId
{
    SealLandSweep
}
