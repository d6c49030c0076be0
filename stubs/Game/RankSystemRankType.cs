// Stand-in for the client's RankSystemRankType enum: the members the hot-fix names.
public enum RankSystemRankType
{
    TotalActivationpower,
    ArenaMedal,
    TotalLevel
}
