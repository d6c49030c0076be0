// Stand-in for the client's ThroneStateType enum: the members the hot-fix names, as the throne handlers' state numbers.
public enum ThroneStateType
{
    GaryActivating = 4
}
