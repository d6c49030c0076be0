// Stand-in for the client's NotifyTypes constants: the ones the hot-fix names.
public static class NotifyTypes
{
    public const int GuildWarMasterChange = 0;
}
