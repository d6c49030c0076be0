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
        public int levelId;
        public int limit;
        public int openPartId;
        public int preLevel;
        public int sectionId;
        public object deep;
        public List<float> pos = new List<float>();
    }
}
