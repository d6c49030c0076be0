// Stand-in for the client's TimeOutType: numeric constants the hot-fix passes and compares.
public static class TimeOutType
{
    public const byte NotTime = 1;
}
