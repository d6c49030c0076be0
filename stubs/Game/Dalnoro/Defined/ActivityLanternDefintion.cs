// Stand-in for the client's activity child definition ActivityLanternDefintion: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ActivityLanternDefintion : BaseChildActivityDefinition
    {
        public ActivityItemList costList;
        public uint mailId;
        public uint num;
        public ActivityItemList reward;
        public uint[] start;
        public byte type;
    }
}
