// Stand-in for the client's NewPetSpouseDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class NewPetSpouseDefined
    {
        private static NewPetSpouseDefined _instance;

        public static NewPetSpouseDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new NewPetSpouseDefined();
            }
            return _instance;
        }
        public static uint MinQuality;
        public Dictionary<uint, NewPetSpouseDefintion> dict = new Dictionary<uint, NewPetSpouseDefintion>();
        public NewPetSpouseDefintion GetDef(uint pos)
        {
            return dict.TryGetValue(pos, out var def) ? def : null;
        }
        public NewPetSpouseLevelDefintion GetLevelDef(NewPetSpouseDefintion def, long level)
        {
            return def != null ? def.list.Find(d => d.level == level) : null;
        }
        public NewPetSpouseLevelDefintion GetLevelDef(uint pos, long level = 0)
        {
            return GetLevelDef(GetDef(pos), level);
        }
    }
}
