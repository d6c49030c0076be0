// Stand-in for the client's EquipMagicDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class EquipMagicDefinition
    {
        public List<double> baseList = new List<double>();
        public byte nextId;
        public string[] typeList;
    }
}
