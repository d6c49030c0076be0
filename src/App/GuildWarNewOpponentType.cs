namespace Dalnoro.App
{
    /// <summary>
    /// Match values of GuildWarNewManager.currentMatchType that are not an opponent guild id:
    /// 0 no opponent matched (the reset value), -2 the guild takes no part this cycle.
    /// </summary>
    public enum GuildWarNewOpponentType
    {
        NoUser = -2,
        Empty = 0,
    }
}
