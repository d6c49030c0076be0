// Stand-in for the client's UnitDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class UnitDefined
    {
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
        public object GetActivationDefByRank(uint p0, byte p1)
        { return default; }
        public UnitActivationDefinition GetActivationDefinition(uint p0)
        {
            return unitActivationDefinitionList.Find(d => d.id == p0);
        }
        public UnitDefinition GetUnitDefinition(long p0)
        { return default; }
        public string GetUnitName(uint p0)
        {
            UnitDefinition def = GetUnitDefinition(p0);
            return def != null ? def.name : string.Empty;
        }
        public List<UnitDefinition> userHeroList = new List<UnitDefinition>();
    }
}
