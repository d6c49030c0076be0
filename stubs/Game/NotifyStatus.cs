// Stand-in for the client's NotifyStatus constants: the ones the hot-fix names.
public static class NotifyStatus
{
    public const int Light = 0;
}
