// Stand-in for the client's EquipDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class EquipDefined
    {
        private Dictionary<uint, EquipMagicDefinition> _magicDict = new Dictionary<uint, EquipMagicDefinition>();
        private static EquipDefined _instance;

        public static EquipDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new EquipDefined();
            }
            return _instance;
        }
        public EquipArtifactDefinition GetArtifactDef(long p0)
        { return default; }
        public EquipDefinition GetEquipDefinition(long p0)
        { return default; }
        public string GetEquipName(uint p0)
        {
            EquipDefinition def = GetEquipDefinition(p0);
            return def != null ? def.name : string.Empty;
        }
        public EquipMagicDefinition GetMagicDef(object p0)
        { return default; }
        public List<EquipDefinition> list = new List<EquipDefinition>();
    }
}
