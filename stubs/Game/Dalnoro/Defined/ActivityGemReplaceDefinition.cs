// Stand-in for the client's activity child definition ActivityGemReplaceDefinition: kept to what the hot-fix uses; its own columns are read by the
// names of its fields (ActivityDefined.PhaseChildColumns).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityGemReplaceDefinition : BaseChildActivityDefinition
    {
        public uint costGemNum;
        public uint costId;
        public uint costNum;
        public byte[] exCamp;
        public List<uint> getNum;
        public List<uint> hopeGem;
        public string name;
        public uint quality;
        public uint type;

        public static ActivityGemReplaceDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityGemReplaceDefinition def = new ActivityGemReplaceDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            ActivityDefined.GetInstance().PhaseChildColumns(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }
    }
}
