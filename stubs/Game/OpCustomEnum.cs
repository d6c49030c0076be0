// Stand-in for the client's OpCustomEnum constants: the ones the hot-fix names.
public static class OpCustomEnum
{
    public const int MainScene = 0;
}
