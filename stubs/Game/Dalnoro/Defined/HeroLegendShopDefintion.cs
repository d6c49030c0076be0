// Stand-in for the client's class HeroLegendShopDefintion: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HeroLegendShopDefintion
    {
        public uint awardId;
        public bool isRare;
    }
}
