// Stand-in for the client's activity child definition ActivityLuckDrawDefintion: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ActivityLuckDrawDefintion : BaseChildActivityDefinition
    {
        public ActivityItemList costItems;
        public ActivityItemList getAwards;
        public uint group;
        public bool isSpecial;
        public uint[] weight;
    }
}
