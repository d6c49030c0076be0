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
        public void GetEquipName(uint p0)
        { }
        public EquipMagicDefinition GetMagicDef(object p0)
        { return default; }
        public List<object> list = new List<object>();
    }
}
