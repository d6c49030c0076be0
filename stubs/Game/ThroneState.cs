// Stand-in for the client's ThroneState enum: the members the hot-fix names.
public enum ThroneState
{
    FIGHT_START_STATE
}
