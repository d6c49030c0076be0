// Stand-in for the client's ThreeThroneState enum: the members the hot-fix names.
public enum ThreeThroneState
{
    PkEnd,
    Pking,
    NoServer,
    ServerInit,
    Closed
}
