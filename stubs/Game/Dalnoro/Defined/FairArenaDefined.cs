// Stand-in for the client's FairArenaDefined: the fair arena tables.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class FairArenaDefined
    {
        private static FairArenaDefined _instance;

        public static FairArenaDefined GetInstance()
        {
            return _instance ?? (_instance = new FairArenaDefined());
        }

        public List<FairArenaHeroDefinition> heroList = new List<FairArenaHeroDefinition>();
        public List<FairArenaScoreRatioDefinition> scoreList = new List<FairArenaScoreRatioDefinition>();
        public List<FairArenaFirstPrizeDefinition> firstPrizeList = new List<FairArenaFirstPrizeDefinition>();
        public List<FairArenaRankPrizeDefinition> rankPrizeList = new List<FairArenaRankPrizeDefinition>();
        public List<FairArenaEquipDefinition> equipList = new List<FairArenaEquipDefinition>();
        public List<FairArenaPetDefinition> petList = new List<FairArenaPetDefinition>();
        public List<GemstoneDefinition> gemList = new List<GemstoneDefinition>();
        public List<HomeworldFurnitureDefintion> FurnitureList = new List<HomeworldFurnitureDefintion>();
        public Dictionary<uint, FairArenaRobotDefinition> robotDict = new Dictionary<uint, FairArenaRobotDefinition>();

        public FairArenaRobotDefinition GetRobotDef(uint userId)
        {
            return robotDict.TryGetValue(userId, out var def) ? def : null;
        }

        public FairArenaScoreRatioDefinition GetLevelDef(uint rankId)
        {
            return scoreList.Find(p => p.rankId == rankId);
        }
    }
}
