namespace Dalnoro.Enums
{
    /// <summary>
    /// How UIUtil.AddTitle lays a title out (its rankIndex); Share is the style of the title rows of
    /// lists, which most callers pass as 2.
    /// </summary>
    public enum HotfixTitleInfoType : byte
    {
        Share = 2,
    }
}
