// Stand-in for the client's MonsterIconType: numeric constants the hot-fix passes and compares.
public static class MonsterIconType
{
    public const byte MonsterIcon = 1;
}
