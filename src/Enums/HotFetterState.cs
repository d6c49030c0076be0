namespace Dalnoro.Enums
{
    /// <summary>
    /// Bond states as HeroFetterManager.GetFetterState gives them (1, "can activate", is not used here).
    /// </summary>
    public enum HotFetterState
    {
        UnActiveble = 0,
        Activation = 2,
    }
}
