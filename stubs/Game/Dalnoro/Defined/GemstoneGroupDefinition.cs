// Stand-in for the client's GemstoneGroupDefinition: one definition row, with the fields the hot-fix reads.
using Dalnoro.Hotfix;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GemstoneGroupDefinition : BaseGameHotfixBsDefineExtend
    {
        public GemstoneDefinition GetSubDef()
        { return default; }
        public List<GemstoneDefinition> GetSubList()
        { return default; }
        public void ParseExtend(BS2Info bS2Info, int[] node)
        { }
        private GemstoneDefinition _subDef;
        private object _subList;
        public int gemId;
        public List<byte> partList = new List<byte>();
        public int type;
        public byte group;
    }
}
