// Stand-in for the client's class SealLandItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.SealLand
{
    public class SealLandItemInfo
    {
        public LevelDefinition definition;
        public SealLandInfo sealLandInfo;
    }
}
