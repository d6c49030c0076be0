// Stand-in for the client's TableIDConsts: numeric constants the hot-fix passes and compares.
public static class TableIDConsts
{
    public const uint TableID_3 = 3;
    public const uint TableID_4 = 4;
    public const uint TableID_31 = 31;
    public const uint TableID_36 = 36;
}
