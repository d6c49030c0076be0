// Stand-in for the client's HeroRankUpDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HeroRankUpDefinition
    {
        public uint[] costs = new uint[0];
        public bool display;
        public uint[] energizeSkills;
        public uint[] heroCamps = new uint[0];
        public uint[] heroIds = new uint[0];
        public uint[] heroRanks = new uint[0];
        public int iconId;
        public uint[] itemCosts = new uint[0];
        public uint[] itemIds = new uint[0];
        public uint levelMax;
        public byte modelId;
        public uint needLevel;
        public byte rank;
        public List<HeroRankSkillDefinition> skillList = new List<HeroRankSkillDefinition>();
        public uint uintId;
        public object uiSize;
        public object yOffset;
        public object bigSkillId;
        public UnitDataDefinition dataDefinition;
    }
}
