// Stand-in for the client's ThreeThroneState enum: the members the hot-fix names, as the throne handlers' state numbers
// (0 before the start, 3 fighting, 4 showing, 5 ended; the handlers return no state for NoServer and ServerInit).
public enum ThreeThroneState
{
    PkEnd = 4,
    Pking = 3,
    NoServer = 1,
    ServerInit = 2,
    Closed = 5
}
