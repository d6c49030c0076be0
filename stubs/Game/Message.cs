// Stand-in for the client's message constants: the monster-activity show kinds the hot-fix names.
public static class Message
{
    public enum ActivityMonsterShowType
    {
        SHOW_MONSTER_AWARD
    }
}
