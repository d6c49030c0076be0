namespace Dalnoro.Enums
{
    /// <summary>
    /// Rank board types (RankInfo.type) that the hot-fix treats apart.
    /// </summary>
    public enum HotfixRankInfoType
    {
        TopArenaLastRank = 28,
        TopArenaHistoryRank = 34,
    }
}
