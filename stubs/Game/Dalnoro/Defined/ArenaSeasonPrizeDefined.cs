// Stand-in for the client's config table ArenaSeasonPrizeDefined: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Dalnoro.Enums;

namespace Dalnoro.Defined
{
    public class ArenaSeasonPrizeDefined
    {
        private static readonly ArenaSeasonPrizeDefined _instance = new ArenaSeasonPrizeDefined();

        public static ArenaSeasonPrizeDefined GetInstance()
        {
            return _instance;
        }

        public List<ArenaSeasonPrizeDefinition> list = new List<ArenaSeasonPrizeDefinition>();

        public ArenaSeasonPrizeDefinition GetArenaDefByGrade(ArenaGrade grade)
        {
            return list.Find(p => p.grade == grade);
        }
    }
}
