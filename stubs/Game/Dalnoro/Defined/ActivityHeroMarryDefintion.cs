// Stand-in for the client's activity child definition ActivityHeroMarryDefintion: kept to what the hot-fix uses; its own columns are read by the
// names of its fields (ActivityDefined.PhaseChildColumns).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityHeroMarryDefintion : BaseChildActivityDefinition
    {
        public ActivityItemList getList;
        public int para1;
        public uint[] para2;

        public static ActivityHeroMarryDefintion Create(BS2Info bS2Info, int[] node)
        {
            ActivityHeroMarryDefintion def = new ActivityHeroMarryDefintion();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, bS2Info, node);
            ActivityDefined.GetInstance().PhaseChildColumns(def, bS2Info, node);
            def.ParseExtend(bS2Info, node);
            return def;
        }
    }
}
