namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Kinds of other-world prize row. PagodaMopup is 4, the type OtherWorldStepPanel asks the
    /// prize list for by number; the other values only need to differ from it and each other.
    /// </summary>
    public enum OtherWorldPrizeType : byte
    {
        Kill = 1,
        Tower = 2,
        TowerFloor = 3,
        PagodaMopup = 4,
        JudgementRank = 5,
        AccessRank = 6,
        BossTake = 7,
    }
}
