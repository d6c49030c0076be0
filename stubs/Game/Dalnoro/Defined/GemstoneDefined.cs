// Stand-in for the client's GemstoneDefined: a definition table; holds the rows the client loads into it.
// The gem group table's config file name (GroupTable) appears nowhere in src: the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GemstoneDefined
    {
        public const string GroupTable = "gemstoneGroup";

        private static GemstoneDefined _instance;

        public static GemstoneDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new GemstoneDefined();
            }
            return _instance;
        }
        // Gem rows (one per gem and level), and the quality rows by quality in level order, as loaded.
        public List<GemstoneDefinition> list = new List<GemstoneDefinition>();
        public Dictionary<uint, List<GemstoneQualityDefinition>> qualityDict = new Dictionary<uint, List<GemstoneQualityDefinition>>();

        // Level 0: the gem's first row.
        public GemstoneDefinition GetGemstoneDefinition(uint gemId, long level = default)
        {
            return list.Find(d => d.gemId == gemId && (level == 0 || d.level == level));
        }
        public GemstoneGroupDefinition GetGemstoneGroupDefinition(uint gemId)
        {
            return groupList.Find(d => d.gemId == gemId);
        }
        public readonly List<GemstoneGroupDefinition> groupList = new List<GemstoneGroupDefinition>();

        public List<GemstoneGroupDefinition> GetGemstoneGroupDefList(byte group)
        {
            return groupList.FindAll(p => p.group == group);
        }
        public byte GetGemstoneMax(uint gemId)
        {
            uint max = 0;
            foreach (GemstoneDefinition def in list)
            {
                if (def.gemId == gemId && def.level > max)
                {
                    max = def.level;
                }
            }
            return (byte)max;
        }
        public GemstoneQualityDefinition GetGemstoneQualityDefinition(uint quality, long level)
        {
            return GetGemstoneQualityDefList((byte)quality).Find(d => d.level == level);
        }
        public List<GemstoneQualityDefinition> GetGemstoneQualityDefList(byte quality)
        {
            return qualityDict.TryGetValue(quality, out var defs) ? defs : new List<GemstoneQualityDefinition>();
        }
        public bool IsQuality(byte quality)
        {
            return qualityDict.ContainsKey(quality);
        }
    }
}
