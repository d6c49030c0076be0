// Stand-in for the client's HeroLegendLevelDefintion: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HeroLegendLevelDefintion
    {
        public string allNodes;
        public Dictionary<uint, HeroLegendDiffcultDefintion> diffcultDic = new Dictionary<uint, HeroLegendDiffcultDefintion>();
        public List<object> diffcults = new List<object>();
        public HeroLegendDiffcultDefintion GetDiffcultDef(uint p0)
        { return default; }
        public HeroLegendLevelNodeDefintion GetNode(uint p0)
        { return default; }
    }
}
