// Stand-in for the client's NewPetAdwanceDefintion: one definition row, with the fields the hot-fix reads.
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class NewPetAdwanceDefintion : BaseGameHotfixBsDefineExtend
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
        public uint advanceLevel;
        public List<AwardInfoDefinition> costAwards = new List<AwardInfoDefinition>();
        public Dictionary<string, double> growDic = new Dictionary<string, double>();
        public byte id;
        public uint phase;
        public string skillList;
    }
}
