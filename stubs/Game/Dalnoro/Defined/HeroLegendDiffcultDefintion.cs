// Stand-in for the client's HeroLegendDiffcultDefintion: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HeroLegendDiffcultDefintion
    {
        public object background;
        public uint difficulty;
        public string difficultyName;
        public object GetNode(uint p0)
        { return default; }
        public byte id;
        public List<HeroLegendLevelNodeDefintion> nodes = new List<HeroLegendLevelNodeDefintion>();
    }
}
