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
        public NewPetSpouseDefintion GetDef(uint p0)
        { return default; }
        public NewPetSpouseLevelDefintion GetLevelDef(NewPetSpouseDefintion def, long level)
        { return default; }
        public NewPetSpouseLevelDefintion GetLevelDef(uint pos, long level = 0)
        { return default; }
    }
}
