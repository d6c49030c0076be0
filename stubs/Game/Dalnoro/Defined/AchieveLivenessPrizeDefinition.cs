// Stand-in for the client's class AchieveLivenessPrizeDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AchieveLivenessPrizeDefinition
    {
        public uint awardId;
        public int needLiveness;
    }
}
