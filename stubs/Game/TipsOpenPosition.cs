// Stand-in for the client's TipsOpenPosition: numeric constants the hot-fix passes and compares.
public static class TipsOpenPosition
{
    public const byte BottomLeft = 1;
}
