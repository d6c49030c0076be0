// Stand-in for the client's GearDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GearDefined
    {
        public List<GearSkillDefinition> gearSkillDefinitionList = new List<GearSkillDefinition>();
        public List<GearDifficultDefinition> gearDifficultDefinitionList = new List<GearDifficultDefinition>();
        private static GearDefined _instance;

        public static GearDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new GearDefined();
            }
            return _instance;
        }
        public List<GearDifficultDefinition> difficultList
        {
            get { return gearDifficultDefinitionList; }
        }
        // Rows by id, as loaded; enemyKits: the kits that may be set on an enemy's cell.
        public Dictionary<uint, GearBuffDefinition> buffDict = new Dictionary<uint, GearBuffDefinition>();
        public Dictionary<uint, GearKitsDefinition> kitsDict = new Dictionary<uint, GearKitsDefinition>();
        public Dictionary<int, GearMapDefinition> mapDict = new Dictionary<int, GearMapDefinition>();
        public Dictionary<uint, GearUnitDefinition> unitDict = new Dictionary<uint, GearUnitDefinition>();
        public List<uint> enemyKits = new List<uint>();
        public GearBuffDefinition GetBuffDef(uint id)
        {
            return buffDict.TryGetValue(id, out var def) ? def : null;
        }
        public GearDifficultDefinition GetDifficultDef(uint p0)
        {
            return gearDifficultDefinitionList.Find(d => d.id == p0);
        }
        public GearKitsDefinition GetKitsDef(uint id)
        {
            return kitsDict.TryGetValue(id, out var def) ? def : null;
        }
        public object GetKitsName(uint id)
        {
            GearKitsDefinition def = GetKitsDef(id);
            return def != null ? def.name : string.Empty;
        }
        public GearMapDefinition GetMapDef(int id)
        {
            return mapDict.TryGetValue(id, out var def) ? def : null;
        }
        public GearSkillDefinition GetSkillDef(uint p0)
        {
            return gearSkillDefinitionList.Find(d => d.id == p0);
        }
        public GearUnitDefinition GetUnitDef(uint id)
        {
            return unitDict.TryGetValue(id, out var def) ? def : null;
        }
        public bool KitsIsSetinEemy(uint kitsId)
        {
            return enemyKits.Contains(kitsId);
        }
        public List<GearLevelDefinition> levelList = new List<GearLevelDefinition>();
        public List<GearSkillDefinition> skillList = new List<GearSkillDefinition>();
    }
}
