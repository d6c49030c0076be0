// Stand-in for the client's OpenState constants: the ones the hot-fix names.
public static class OpenState
{
    public const byte Ing = 0;
    public const byte Open = 1;
    public const byte isOpen = 2;
}
