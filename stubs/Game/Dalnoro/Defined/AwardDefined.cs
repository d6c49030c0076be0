// Stand-in for the client's AwardDefined: the award/exchange config table, keyed by award id. Its config file name appears
// nowhere in src: Table is the stand-in's own.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AwardDefined
    {
        private static readonly AwardDefined _instance = new AwardDefined();

        public const string Table = "award";

        public Dictionary<uint, AwardDefinition> awardMap = new Dictionary<uint, AwardDefinition>();

        public static AwardDefined GetInstance()
        {
            return _instance;
        }

        public void Add(AwardDefinition def)
        {
            awardMap[def.id] = def;
        }

        public AwardDefinition GetAwardDefinition(uint id)
        {
            AwardDefinition def;
            awardMap.TryGetValue(id, out def);
            return def;
        }
    }
}
