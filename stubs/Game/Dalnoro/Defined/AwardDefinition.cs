// Stand-in for the client's AwardDefinition: one exchange/award config row (what it costs, what it gives, how often).
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class AwardDefinition : BaseGameHotfixBsDefineExtend
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }

        public List<AwardInfoDefinition> cost = new List<AwardInfoDefinition>();
        public string costName;
        public string des;
        public string dis;
        public uint id;
        public int limit;
        public string name;
        public uint prePrice;
        public List<AwardInfoDefinition> reward = new List<AwardInfoDefinition>();
        public string _costNumString;
        public uint mailId;
        public int showPush;
        public uint sourceAwardId;

        public uint SourceAwardId()
        {
            return sourceAwardId;
        }
    }
}
