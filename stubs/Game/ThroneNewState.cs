// Stand-in for the client's ThroneNewState constants: the ones the hot-fix names.
public static class ThroneNewState
{
    public const int NONE = 0;
    public const int INIT = 1;
}
