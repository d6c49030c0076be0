namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Kinds of cell on the other-world map; the values are those of Dalnoro.Enums.OtherWorldPosType,
    /// which the cell definitions' type byte holds.
    /// </summary>
    public enum OtherWorldPosType : byte
    {
        Start = 1,
        Ordinary = 2,
        Elite = 3,
        Box = 4,
        Pagoda = 5,
        Boss = 6,
    }
}
