// Stand-in for the client's DuplicateListDefined: the copy list and its monsters.
// Its config file name (Table "duplicateList": each row a section and the copy table holding its levels, and the monster
// table holding its monsters) is the stand-in's own; the client reads it at its start (GlobalLogic.ReadTables).
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DuplicateListDefined
    {
        public const string Table = "duplicateList";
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
