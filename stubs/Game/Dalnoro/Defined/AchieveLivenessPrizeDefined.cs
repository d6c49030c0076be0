// Stand-in for the client's config table AchieveLivenessPrizeDefined: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AchieveLivenessPrizeDefined
    {
        private static readonly AchieveLivenessPrizeDefined _instance = new AchieveLivenessPrizeDefined();

        public static AchieveLivenessPrizeDefined GetInstance()
        {
            return _instance;
        }

        public List<AchieveLivenessPrizeDefinition> list = new List<AchieveLivenessPrizeDefinition>();
    }
}
