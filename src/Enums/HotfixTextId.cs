/*
 * Text ids as string constants. Every value equals its member name except HeroFetter and
 * PlayerLog, so for those two the value is the key that callers actually pass. Because they are
 * const, each string is copied into the calling code when it is compiled, so renaming a value
 * means callers must be rebuilt to see it.
 */
namespace Dalnoro.Enums
{
    public static class HotfixTextId
    {
        public const string TreviChampionHelp = "TreviChampionHelp";
        public const string HeroEnergizeHelp = "HeroEnergizeHelp";
        public const string SealLand = "SealLand";
        public const string Dungeons = "Dungeons";
        public const string ActivityPayRebate = "ActivityPayRebate";
        public const string ActionElite = "ActionElite";
        /// <summary>
        /// The value is in lowercase like the name. Default .NET string comparison is
        /// case-sensitive, so HeroCollect would not match it.
        /// </summary>
        public const string heroCollect = "heroCollect";
        public const string ActivityHighGachaDesTip = "ActivityHighGachaDesTip";
        public const string ActivityShadowWingGachaDesTip = "ActivityShadowWingGachaDesTip";
        public const string GuildWarTip = "GuildWarTip";
        public const string ActivityMonoTip = "ActivityMonoTip";
        public const string ActivityCelebrationTip = "ActivityCelebrationTip";
        public const string ActivityRechargeRankHelp = "ActivityRechargeRankHelp";
        public const string ActivityHeroReplace = "ActivityHeroReplace";
        public const string NewPetHelp = "NewPetHelp";
        public const string ActivityLabDocLastOpentime = "ActivityLabDocLastOpentime";
        public const string ActivityMarryHelp = "ActivityMarryHelp";
        public const string ActivityGetMarriedHelp = "ActivityGetMarriedHelp";
        public const string ChristmasHelp = "ChristmasHelp";
        public const string Invitation = "Invitation";
        public const string ActivityHeroCallTip = "ActivityHeroCallTip";
        public const string ActivityHeroMarryTip = "ActivityHeroMarryTip";
        public const string HeroMagicLib = "HeroMagicLib";
        public const string Gemstone = "Gemstone";
        public const string DragonPrize = "DragonPrize";
        public const string HomeHouse = "HomeHouse";
        public const string ThreeThrone = "ThreeThrone";
        public const string ThreeThroneArea = "ThreeThroneArea";
        public const string SixThrone = "SixThrone";
        public const string SixThroneArea = "SixThroneArea";
        public const string ActivityGemReplace = "ActivityGemReplace";
        /// <summary>
        /// Maps to the string Fetters, not HeroFetter, so text looked up through this name uses
        /// Fetters.
        /// </summary>
        public const string HeroFetter = "Fetters";
        public const string MonsterIntrude = "MonsterIntrude";
        public const string Gear = "Gear";
        public const string Birthday = "Birthday";
        /// <summary>
        /// The value differs from the name and must be used exactly as written here for lookups to
        /// match.
        /// </summary>
        public const string PlayerLog = "PlayerExpericnce";
        public const string HeroLegend = "HeroLegend";
        /// <summary>
        /// A lowercase value; a case-sensitive lookup needs exactly immortalArray.
        /// </summary>
        public const string immortalArray = "immortalArray";
        public const string OtherWorld = "OtherWorld";
        public const string ActivityWorldTreasuryHelp = "ActivityWorldTreasuryHelp";
    }       
}
