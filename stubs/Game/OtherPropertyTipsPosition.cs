// Stand-in for the client's OtherPropertyTipsPosition: numeric constants the hot-fix passes and compares.
public static class OtherPropertyTipsPosition
{
    public const byte Left = 1;
    public const byte Center = 2;
}
