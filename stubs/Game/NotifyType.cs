// Stand-in for the client's NotifyType enum: the members the hot-fix names.
public enum NotifyType
{
    ActivityState,
    MonthlyActiity,
    TaskPush,
    ActiveWarn,
    PetAward,
    PetMorePetIsNew,
    DailyShopRedDot,
    OnOpenHeroPathTip,
    OnOpenTopArenaTip,
    OnNewTeamArenaPanel,
    OnNew3v3ArenaPanel,
    RSOpenPanelGroup
}
