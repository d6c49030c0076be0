// Stand-in for the client's UIModuleName: the names of the client's UI modules.
namespace Dalnoro.Enums
{
    public class UIModuleName
    {
        public const string ActivityRankAwardPanel = "ActivityRankAwardPanel";
        public const string ActivitySingleRankPanel = "ActivitySingleRankPanel";
        public const string AdventureResultPanel = "AdventureResultPanel";
        public const string ChampionArenaFormationPanel = "ChampionArenaFormationPanel";
        public const string DefaultAlertPanel = "DefaultAlertPanel";
        public const string GachaExchangePanel = "GachaExchangePanel";
        public const string HeroEnergizeChangeSkillPanel = "HeroEnergizeChangeSkillPanel";
    }
}
