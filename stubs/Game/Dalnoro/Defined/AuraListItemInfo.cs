// Stand-in for the client's class AuraListItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AuraListItemInfo
    {
        public uint def;
        public List<uint> infoList;
        public bool openInfo;
        public int openNum;
    }
}
