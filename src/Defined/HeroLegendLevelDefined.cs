using System.Collections.Generic;

namespace Dalnoro.Defined
{
    /// <summary>
    /// Holds the hero story levels, their story groups and their shop rows, as put into its lists.
    /// </summary>
    public class HeroLegendLevelDefined
    {
        private static HeroLegendLevelDefined _instance;

        public static HeroLegendLevelDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new HeroLegendLevelDefined();
            }
            return _instance;
        }

        public List<HeroLegendLevelDefintion> defs = new List<HeroLegendLevelDefintion>();
        public List<HeroLegendStoryGroupDefintion> storyDefs = new List<HeroLegendStoryGroupDefintion>();
        public List<HeroLegendShopDefintion> shopDefs = new List<HeroLegendShopDefintion>();

        /// <summary>
        /// First shop row with this awardId, or null when none matches.
        /// </summary>
        public HeroLegendShopDefintion GetShopDefByAwardId(uint awardId)
        {
            return shopDefs.Find(p => p.awardId == awardId);
        }
    }
}
