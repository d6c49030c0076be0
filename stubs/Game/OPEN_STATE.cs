// Stand-in for the client's OPEN_STATE constants: the ones the hot-fix names.
public static class OPEN_STATE
{
    public const byte PLAYING = 0;
    public const byte OPEN = 1;
}
