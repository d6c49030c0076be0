// Stand-in for the client's mail sub-type constants: the ones the hot-fix names.
public static class MailSubType
{
    public const int TimeOutStorage = 0;
}
