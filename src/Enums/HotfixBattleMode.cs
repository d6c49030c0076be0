namespace Dalnoro.Battle
{
    /// <summary>
    /// Fight ways the top-arena screen opens the lineup editor with: TOPARENA is the 1V1 top-arena
    /// fight way, ARENA the client's arena fight way.
    /// </summary>
    public enum HotfixBattleMode
    {
        TOPARENA = Dalnoro.Enum.HotfixFightWayType.TopAreanaFight,
        ARENA = Dalnoro.Defined.FightWayType.Arena,
    }
}
