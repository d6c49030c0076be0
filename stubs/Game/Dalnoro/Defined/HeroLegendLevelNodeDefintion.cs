// Stand-in for the client's HeroLegendLevelNodeDefintion: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HeroLegendLevelNodeDefintion
    {
        public byte delpHero;
        public uint difficulty;
        public string dupDes;
        public uint dupId;
        public string dupName;
        public byte id;
        public uint levelId;
        public uint limit;
        public int openPartId;
        public List<HeroLegendLevelNodeDefintion> preLevel = new List<HeroLegendLevelNodeDefintion>();
        public uint sectionId;
        public int deep;
        public List<float> pos = new List<float>();
    }
}
