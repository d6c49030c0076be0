// Stand-in for the client's HeroUpgradeDefined: a definition table; holds the rows the client loads into it.
// The rank-up table's config file name (RankUpTable) appears nowhere in src: the stand-in's own.
using System.Collections.Generic;
using System.Linq;

namespace Dalnoro.Defined
{
    public class HeroUpgradeDefined
    {
        public const string RankUpTable = "heroRankUp";

        private static HeroUpgradeDefined _instance;

        public static HeroUpgradeDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new HeroUpgradeDefined();
            }
            return _instance;
        }
        // Advance rows by hero unit id, indexed by advance (from 0), and rank-up rows by hero unit id, as loaded.
        public Dictionary<uint, List<HeroAdvancedDefinition>> advancedDict = new Dictionary<uint, List<HeroAdvancedDefinition>>();
        public Dictionary<uint, List<HeroRankUpDefinition>> rankUpDict = new Dictionary<uint, List<HeroRankUpDefinition>>();

        public HeroAdvancedDefinition GetAdvancedDefinition(uint unitId, uint advanced)
        {
            return advancedDict.TryGetValue(unitId, out var list) && advanced < list.Count ? list[(int)advanced] : null;
        }
        // Hero level rows by level, as loaded.
        public Dictionary<uint, HeroLevelDefinition> levelDict = new Dictionary<uint, HeroLevelDefinition>();

        public HeroLevelDefinition GetHeroLevelDefinition(uint level)
        {
            HeroLevelDefinition def;
            return levelDict.TryGetValue(level, out def) ? def : null;
        }
        public byte GetMaxAdvanced(uint unitId)
        {
            return advancedDict.TryGetValue(unitId, out var list) && list.Count > 0 ? (byte)(list.Count - 1) : (byte)0;
        }

        // The highest advance reached by stepping on while the current advance's level and rank needs are met.
        public byte GetMaxAdvancedByLevel(uint unitId, uint levelMax, byte rank)
        {
            int advanced = 0;
            if (advancedDict.TryGetValue(unitId, out var list))
            {
                while (advanced + 1 < list.Count && list[advanced].advanceLevel <= levelMax && list[advanced].needRank <= rank)
                {
                    advanced++;
                }
            }
            return (byte)advanced;
        }

        public byte GetMaxRank(uint unitId)
        {
            List<HeroRankUpDefinition> list = GetRankUpDefiendList(unitId);
            return list.Count > 0 ? list.Max(d => d.rank) : (byte)0;
        }

        public byte GetMinRank(uint unitId)
        {
            List<HeroRankUpDefinition> list = GetRankUpDefiendList(unitId);
            return list.Count > 0 ? list.Min(d => d.rank) : (byte)0;
        }

        public HeroRankUpDefinition GetRankUpDef(uint unitId, int rank)
        {
            return GetRankUpDefiendList(unitId).Find(d => d.rank == rank);
        }

        public List<HeroRankUpDefinition> GetRankUpDefiendList(uint unitId)
        {
            return rankUpDict.TryGetValue(unitId, out var list) ? list : new List<HeroRankUpDefinition>();
        }
    }
}
