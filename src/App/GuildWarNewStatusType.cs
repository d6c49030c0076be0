namespace Dalnoro.App
{
    /// <summary>
    /// Phase of the guild war cycle, as GetStatus returns it and its callers compare it:
    /// 0 not open, 1 off-season, 2 sign-up, 3 formation, 4 fight, 5 ended.
    /// </summary>
    public enum GuildWarNewStatusType
    {
        NotOpen = 0,
        WaitingOpen = 1,
        Sign = 2,
        FormationOn = 3,
        Fight = 4,
        Ending = 5,
    }
}
