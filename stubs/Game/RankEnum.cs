// Stand-in for the client's RankEnum constants: the ones the hot-fix names.
public static class RankEnum
{
    public const int TOP = 0;
    public const int CONTINUES_TOP_ARENA = 1;
}
