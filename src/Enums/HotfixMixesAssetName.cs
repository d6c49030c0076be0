/*
 * Asset names as string constants whose values equal their member names.
 */
namespace Dalnoro.Enums
{
    public static class HotfixMixesAssetName
    {
        public const string SmokeEffect = "SmokeEffect";
        public const string EquipAttrSkill = "EquipAttrSkill";
    }
}
