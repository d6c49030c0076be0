namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Equipment slots (EquipDefinition.part) with their own handling in the hot-fix.
    /// </summary>
    public enum HotEquipPart
    {
        MAGIC_PART = 5,
        ARTIFACT_PART = 6,
    }
}
