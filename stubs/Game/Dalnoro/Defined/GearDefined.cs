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
        public GearBuffDefinition GetBuffDef(uint p0)
        { return default; }
        public GearDifficultDefinition GetDifficultDef(uint p0)
        {
            return gearDifficultDefinitionList.Find(d => d.id == p0);
        }
        public GearKitsDefinition GetKitsDef(uint p0)
        { return default; }
        public object GetKitsName(uint p0)
        { return default; }
        public GearMapDefinition GetMapDef(int p0)
        { return default; }
        public GearSkillDefinition GetSkillDef(uint p0)
        {
            return gearSkillDefinitionList.Find(d => d.id == p0);
        }
        public GearUnitDefinition GetUnitDef(uint p0)
        { return default; }
        public bool KitsIsSetinEemy(uint p0)
        { return default; }
        public List<GearLevelDefinition> levelList = new List<GearLevelDefinition>();
        public List<GearSkillDefinition> skillList = new List<GearSkillDefinition>();
    }
}
