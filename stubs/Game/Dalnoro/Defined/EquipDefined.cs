// Stand-in for the client's EquipDefined: a definition table; holds the rows the client loads into it.
// Its config file name (Table) appears nowhere in src: the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class EquipDefined
    {
        public const string Table = "equip";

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
        // Artifact rows by equipment id, as loaded.
        public Dictionary<uint, EquipArtifactDefinition> artifactDict = new Dictionary<uint, EquipArtifactDefinition>();

        public EquipArtifactDefinition GetArtifactDef(long equipId)
        {
            return artifactDict.TryGetValue((uint)equipId, out var def) ? def : null;
        }
        public EquipDefinition GetEquipDefinition(long id)
        {
            return list.Find(d => d.id == id);
        }
        public string GetEquipName(uint p0)
        {
            EquipDefinition def = GetEquipDefinition(p0);
            return def != null ? def.name : string.Empty;
        }
        public EquipMagicDefinition GetMagicDef(object magicId)
        {
            return _magicDict.TryGetValue(System.Convert.ToUInt32(magicId), out var def) ? def : null;
        }
        public List<EquipDefinition> list = new List<EquipDefinition>();
    }
}
