// Stand-in for the client's HeroRankUpDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HeroRankUpDefinition
    {
        public List<uint> costs = new List<uint>();
        public bool display;
        public uint[] energizeSkills;
        public List<uint> heroCamps = new List<uint>();
        public List<uint> heroIds = new List<uint>();
        public List<uint> heroRanks = new List<uint>();
        public int iconId;
        public string itemCosts;
        public List<uint> itemIds = new List<uint>();
        public int levelMax;
        public byte modelId;
        public object needLevel;
        public byte rank;
        public List<HeroRankSkillDefinition> skillList = new List<HeroRankSkillDefinition>();
        public byte uintId;
        public object uiSize;
        public object yOffset;
        public object bigSkillId;
        public UnitDataDefinition dataDefinition;
    }
}
