// Stand-in for the client's class TaixuMirageFightShopInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.TaixuMirage
{
    public class TaixuMirageFightShopInfo
    {
        public uint awardId;
        public bool isGet;
        public int pos;
        public uint step;
    }
}
