/*
 * Asset name constants for hotfix UI sounds and effects. Several values differ from their constant
 * names. For example, DragonPrizeBubbleBurst is "DragonPrizeBurst" and TopArenaEnterAnimSound is
 * "TopArenaEnterAnim", so when searching assets, go by the string value.
 */
namespace Dalnoro.Enums
{
    public class HotfixUIBaseAssetName
    {
        public const string Gacha = "Gacha";
        public const string GachaResult = "GachaResult";
        public const string DragonBoatStart = "DragonBoatStart";
        public const string DragonBoatEnd = "DragonBoatEnd";
        public const string DragonPrizeBubbleBurst = "DragonPrizeBurst";
        public const string DragonPrizeBg = "DragonPrizeBg";
        public const string DragonPrizeCombine = "DragonPrizeCombine";
        public const string DragonPrizeClick = "DragonPrizeClick";
        public const string DragonPrizeGet = "DragonPrizeGet";
        public const string DragonPrizeBag = "DragonPrizeBag";
        public const string TopArenaEnterAnimSound = "TopArenaEnterAnim";
        /// <summary>
        /// The three Taixu mine entries use short asset names that do not echo their constant
        /// names.
        /// </summary>
        public const string TaixuMineIron = "tie1";
        public const string TaixuMineIron2 = "tie2";
        public const string TaixuMineGet = "huanhu";
        public const string ActivityMonsterPanel = "activityMonsterPanelSound";
    }
}
