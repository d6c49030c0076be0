// Stand-in for the client's NotifyType enum: the members the hot-fix names.
// The four mail red dots take the ids src's mail panel gives its tabs (7 system, 8 private, 10019 GM, 10020 guild), paired as
// src's NewMailNotifyHandle patch pairs them with mail types (task push 0, active warn 1, activity state 2, monthly 3); the
// others' numbers appear nowhere in src, so the stand-in gives them distinct values of its own.
public enum NotifyType
{
    ActivityState = 10019,
    MonthlyActiity = 10020,
    TaskPush = 7,
    ActiveWarn = 8,
    PetAward = 90001,
    PetMorePetIsNew,
    DailyShopRedDot,
    OnOpenHeroPathTip,
    OnOpenTopArenaTip,
    OnNewTeamArenaPanel,
    OnNew3v3ArenaPanel,
    RSOpenPanelGroup
}
