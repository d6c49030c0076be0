// Stand-in for the client's TaixuMirageTalentDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class TaixuMirageTalentDefined
    {
        private static TaixuMirageTalentDefined _instance;

        public static TaixuMirageTalentDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new TaixuMirageTalentDefined();
            }
            return _instance;
        }
        public TaixuMirageTalentDefinition GetDef(uint p0)
        { return default; }
        public List<TaixuMirageTalentDefinition> GetDefListByCamp(byte p0)
        { return default; }
    }
}
