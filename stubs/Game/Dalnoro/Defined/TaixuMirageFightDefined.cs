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
        // Fight rows by fight type, and the shop awards marked rare, as loaded.
        public Dictionary<int, TaixuMirageFightDefinition> fightDict = new Dictionary<int, TaixuMirageFightDefinition>();
        public List<uint> rareShopAwards = new List<uint>();
        public TaixuMirageFightDefinition GetFightDef(int type)
        {
            return fightDict.TryGetValue(type, out var def) ? def : null;
        }
        public bool IsShopRare(uint awardId)
        {
            return rareShopAwards.Contains(awardId);
        }
    }
}
