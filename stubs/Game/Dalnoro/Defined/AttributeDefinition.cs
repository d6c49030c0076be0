// Stand-in for the client's AttributeDefinition: one definition row, with the fields the hot-fix reads.
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class AttributeDefinition : BaseGameHotfixBsDefineExtend
    {
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
        public double accuracy1;
        public double accuracy2;
        public string baseType;
        public bool isPercentage;
        public string type;
        public string typeName;
    }
}
