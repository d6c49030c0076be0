// Stand-in for the client's ThroneManager constants: the ones the hot-fix names.
public static class ThroneManager
{
    public const int LetGo = 0;
}
