using Dalnoro.App.Fight;

namespace Dalnoro.Util
{
    /// <summary>
    /// Reads the client's saved line-ups.
    /// </summary>
    public static class FormationDataUtil
    {
        /// <summary>
        /// The heroes and pets saved under the given fight way type (what the fight setting panel
        /// stored when it saved), or null when nothing is saved under it.
        /// </summary>
        public static FightSettingInfo GetHeroForFormation(int fightWayType)
        {
            return FightManager.formationHandler.GetFormation(fightWayType);
        }
    }
}
