// Stand-in for the client's SkillDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class SkillDefined
    {
        private static SkillDefined _instance;

        public static SkillDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new SkillDefined();
            }
            return _instance;
        }
        public List<SkillDefinition> list = new List<SkillDefinition>();

        // The skill's row for the skin, else its row for no skin (0).
        public SkillDefinition GetSkillDefinition(long id, long skinId = default)
        {
            return list.Find(d => d.id == id && d.skinId == skinId) ?? list.Find(d => d.id == id && d.skinId == 0);
        }
    }
}
