// Stand-in for the client's class AuraListItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;

namespace Dalnoro.Defined
{
    public class AuraListItemInfo
    {
        public AuraDefinition def;
        public List<AuraListInfo> infoList = new List<AuraListInfo>();
        public AuraListInfo openInfo;
        public int openNum;
    }
}
