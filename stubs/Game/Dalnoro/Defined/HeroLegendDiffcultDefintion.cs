// Stand-in for the client's HeroLegendDiffcultDefintion: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HeroLegendDiffcultDefintion
    {
        public uint background;
        public uint difficulty;
        public string difficultyName;
        public HeroLegendLevelNodeDefintion GetNode(uint dupId)
        {
            return nodes.Find(p => p.dupId == dupId);
        }
        public byte id;
        public List<HeroLegendLevelNodeDefintion> nodes = new List<HeroLegendLevelNodeDefintion>();
    }
}
