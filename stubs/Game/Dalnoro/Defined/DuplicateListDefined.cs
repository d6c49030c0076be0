// Stand-in for the client's DuplicateListDefined: the copy list and its monsters.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DuplicateListDefined
    {
        public static string duplicateName = "DuplicateList";

        private static DuplicateListDefined _instance;

        public static DuplicateListDefined GetInstance()
        {
            return _instance ?? (_instance = new DuplicateListDefined());
        }

        public DuplicateListDefinition duplicate;
        public List<DuplicateListDefinition> list = new List<DuplicateListDefinition>();
        public Dictionary<uint, string> monsterNames = new Dictionary<uint, string>();
        public Dictionary<uint, string> sectionNames = new Dictionary<uint, string>();

        public string GetMonsterDef(uint monsterId)
        {
            return monsterNames.TryGetValue(monsterId, out string name) ? name : null;
        }

        public string GetName(uint sectionId)
        {
            return sectionNames.TryGetValue(sectionId, out string name) ? name : null;
        }
    }
}
