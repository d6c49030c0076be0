// Stand-in for the client's award kind codes: the ones the hot-fix names.
public static class ProtoAwardType
{
    public const byte AWT_HERO = 1;
}
