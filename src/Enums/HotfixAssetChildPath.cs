/*
 * Relative asset folder paths of the form "Category/Name", where the category is Icon, Preview,
 * Dynamic or Sound. The field-name prefix does not always match the folder: ThreeWorldEvent and
 * CampTalent point into Icon, and Homeworld points into Preview. Only DynamicHouse is const; the
 * rest are static and can be reassigned.
 */
namespace Dalnoro.Enums
{
	public class HotfixAssetChildPath
	{
        public static string IconSnowZone = "Icon/SnowZone";
        /// <summary>
        /// Both this path and Homeworld below end in "House" but sit under different roots, Dynamic
        /// versus Preview.
        /// </summary>
        public const string DynamicHouse = "Dynamic/House";
        public static string PreviewTangramWeek = "Preview/TangramWeek";

        public static string IconPathSkill = "Icon/PathSkill";
        public static string IconTopArena = "Icon/TopArena";

        /// <summary>
        /// Despite having no Icon prefix in the name, this value and CampTalent's both resolve
        /// under "Icon/".
        /// </summary>
        public static string ThreeWorldEvent = "Icon/ThreeWorldEvent";
        public static string CampTalent = "Icon/CampTalent";

        public static string DragonBoatIcon = "Icon/DragonBoatIcon";

        public static string PreviewRank = "Preview/Rank";
        public static string SkillTag = "Icon/SkillTag";
        public static string MagatamaShop = "Icon/MagatamaShop";
        public static string VirtualDreamlandTeam = "Icon/VirtualDreamlandTeam";

        public static string SoundRedenvelopes = "Sound/Redenvelopes";
        public static string IconDragonPrize = "Icon/DragonPrize";

        public static string PreviewAncientWars = "Preview/AncientWars";
        public static string IconAncientWars = "Icon/AncientWars";
        public static string IconFurniture = "Icon/Furniture";

        public static string Homeworld = "Preview/House";

        public static string PreviewUnitDraw = "Preview/UnitDraw";
        public static string IconFetter = "Icon/Fetter";
        /// <summary>
        /// Holds the same text, "Icon/Fetter", as IconFetter, so both fields resolve to one folder.
        /// </summary>
        public static string IconFetterBig = "Icon/Fetter";
        public static string IconFaeries = "Icon/Faeries";
        public static string IconGear = "Icon/Gear";
        public static string IconArtifactEnhance = "Icon/ArtifactEnhance";

        public static string DynamicHeroLegendPos = "Dynamic/HeroLegend";
        public static string PreviewHeroLegendSmall = "Preview/HeroLegendSmall";
        public static string PreviewHeroLegend = "Preview/HeroLegend";
	}
}
