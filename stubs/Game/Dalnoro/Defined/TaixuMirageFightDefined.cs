// Stand-in for the client's TaixuMirageFightDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;
using Dalnoro.App.UI;

namespace Dalnoro.Defined
{
    public class TaixuMirageFightDefined
    {
        public List<TaixuMirageEventDefinition> taixuMirageEventDefinitionList = new List<TaixuMirageEventDefinition>();
        private static TaixuMirageFightDefined _instance;

        public static TaixuMirageFightDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new TaixuMirageFightDefined();
            }
            return _instance;
        }
        public List<TaixuMirageEventDefinition> eventList = new List<TaixuMirageEventDefinition>();
        public TaixuMirageEventDefinition GetEventDef(uint p0)
        {
            return taixuMirageEventDefinitionList.Find(d => d.id == p0);
        }
        public TaixuMirageFightDefinition GetFightDef(int p0)
        { return default; }
        public bool IsShopRare(uint p0)
        { return default; }
    }
}
