// Stand-in for the client's HeroLegendLevelDefintion: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HeroLegendLevelDefintion
    {
        public uint id;
        public List<HeroLegendLevelNodeDefintion> allNodes = new List<HeroLegendLevelNodeDefintion>();
        public Dictionary<uint, HeroLegendDiffcultDefintion> diffcultDic = new Dictionary<uint, HeroLegendDiffcultDefintion>();
        public List<HeroLegendDiffcultDefintion> diffcults = new List<HeroLegendDiffcultDefintion>();

        public HeroLegendDiffcultDefintion GetDiffcultDef(uint difficulty)
        {
            HeroLegendDiffcultDefintion def;
            return diffcultDic.TryGetValue(difficulty, out def) ? def : null;
        }

        public HeroLegendLevelNodeDefintion GetNode(uint dupId)
        {
            return allNodes.Find(p => p.dupId == dupId);
        }
    }
}
