// Stand-in for the client's ThroneStateType enum: the members the hot-fix names.
public enum ThroneStateType
{
    GaryActivating
}
