// Stand-in for the client's HeroUpgradeDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HeroUpgradeDefined
    {
        private static HeroUpgradeDefined _instance;

        public static HeroUpgradeDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new HeroUpgradeDefined();
            }
            return _instance;
        }
        public HeroAdvancedDefinition GetAdvancedDefinition(uint p0, uint p1)
        { return default; }
        // Hero level rows by level, as loaded.
        public Dictionary<uint, HeroLevelDefinition> levelDict = new Dictionary<uint, HeroLevelDefinition>();

        public HeroLevelDefinition GetHeroLevelDefinition(uint level)
        {
            HeroLevelDefinition def;
            return levelDict.TryGetValue(level, out def) ? def : null;
        }
        public byte GetMaxAdvanced(uint p0)
        { return default; }
        public byte GetMaxAdvancedByLevel(uint p0, uint p1, byte p2)
        { return default; }
        public byte GetMaxRank(uint p0)
        { return default; }
        public byte GetMinRank(uint p0)
        { return default; }
        public HeroRankUpDefinition GetRankUpDef(uint p0, int p1)
        { return default; }
        public List<HeroRankUpDefinition> GetRankUpDefiendList(uint p0)
        { return default; }
    }
}
