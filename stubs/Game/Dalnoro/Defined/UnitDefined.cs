// Stand-in for the client's UnitDefined: a definition table; holds the rows the client loads into it.
// Its config file name (Table) appears nowhere in src: the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class UnitDefined
    {
        public const string Table = "unit";

        public List<UnitActivationDefinition> unitActivationDefinitionList = new List<UnitActivationDefinition>();
        private static UnitDefined _instance;

        public static UnitDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new UnitDefined();
            }
            return _instance;
        }
        public UnitActivationDefinition GetActivationDefByRank(uint unitId, byte rank)
        {
            return unitActivationDefinitionList.Find(d => d.unitId == unitId && d.rank == rank);
        }
        public UnitActivationDefinition GetActivationDefinition(uint p0)
        {
            return unitActivationDefinitionList.Find(d => d.id == p0);
        }
        public List<UnitDefinition> list = new List<UnitDefinition>();
        public UnitDefinition GetUnitDefinition(long id)
        {
            return list.Find(d => d.id == id);
        }
        public string GetUnitName(uint p0)
        {
            UnitDefinition def = GetUnitDefinition(p0);
            return def != null ? def.name : string.Empty;
        }
        // Every unit row read is also a user hero, in the table's order (the unit table holds heroes: monsters have their own).
        public List<UnitDefinition> userHeroList
        {
            get { return list; }
        }
    }
}
