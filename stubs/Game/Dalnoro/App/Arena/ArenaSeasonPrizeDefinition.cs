// Stand-in for the client's class ArenaSeasonPrizeDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Enums;

namespace Dalnoro.App.Arena
{
    public class ArenaSeasonPrizeDefinition
    {
        public ArenaGrade grade;
        public string discribe;
    }
}
