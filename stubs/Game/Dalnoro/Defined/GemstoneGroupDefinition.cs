// Stand-in for the client's GemstoneGroupDefinition: one definition row, with the fields the hot-fix reads; its subDef and subList
// getters (src's patches name them get_subDef / get_subList) are GetSubDef and GetSubList.
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class GemstoneGroupDefinition : BaseGameHotfixBsDefineExtend
    {
        public GemstoneDefinition GetSubDef()
        { return _subDef; }
        public List<GemstoneDefinition> GetSubList()
        { return _subList; }
        public GemstoneDefinition subDef
        {
            get { return GetSubDef(); }
        }
        public List<GemstoneDefinition> subList
        {
            get { return GetSubList(); }
        }
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
        private GemstoneDefinition _subDef;
        private List<GemstoneDefinition> _subList;
        public byte gemId;
        public List<byte> partList = new List<byte>();
        public byte type;
        public byte group;
    }
}
