namespace Dalnoro.App.Util
{
    /// <summary>
    /// States of a top-arena match as TopArenaUtil.GetMatchState numbers them: Guess (1) is the
    /// next match while betting is still open.
    /// </summary>
    public enum TopArenaState
    {
        Guess = 1,
    }
}
