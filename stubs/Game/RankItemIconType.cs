// Stand-in for the client's RankItemIconType enum: the members the hot-fix names.
public enum RankItemIconType
{
    IconCamp = 1,
    IconFightPower,
}
