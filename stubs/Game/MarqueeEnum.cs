// Stand-in for the client's MarqueeEnum enum: the members the hot-fix names.
public enum MarqueeEnum
{
    GetEquip,
    InstanceDiff,
    InstanceHard,
    InstanceDemon,
    InstanceHell,
    KillChiefBoss,
    KillMineBoss,
    KillCityGhostBoss,
    KillSuperBoss,
    KillMasterLocator,
    StealMaster,
    IslandOccupy,
    IslandDefend,
    IslandGiveUp,
    OnceRecharge,
    SuperFree,
    BigFree,
    SmallFree,
    CreateFriendTeam,
    Lottery
}
