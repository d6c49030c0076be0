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
        public List<TaixuMirageTalentDefinition> list = new List<TaixuMirageTalentDefinition>();

        public TaixuMirageTalentDefinition GetDef(uint id)
        {
            return list.Find(d => d.id == id);
        }
        public List<TaixuMirageTalentDefinition> GetDefListByCamp(byte camp)
        {
            return list.FindAll(d => d.camp == camp);
        }
    }
}
