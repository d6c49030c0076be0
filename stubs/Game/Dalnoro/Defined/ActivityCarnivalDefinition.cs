// Stand-in for the client's activity child definition ActivityCarnivalDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityCarnivalDefinition : BaseChildActivityDefinition
    {
        public uint awardId;
        public uint normalSubId;
        public uint relatedId;
        public uint superSubId;
    }
}
