// Stand-in for the client's UnitParam: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.App.Unit
{
    public class UnitParam
    {
        public int advanced;
        public Dictionary<object, object> dict = new Dictionary<object, object>();
        public List<EquipInfo> equipList = new List<EquipInfo>();
        public uint level;
        public object monsterDataDef;
        public byte rank;
        public UnitDefinition unitDef;
        public uint unitId;
    }
}
