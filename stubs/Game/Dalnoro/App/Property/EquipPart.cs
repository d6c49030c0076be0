// Stand-in for the client's EquipPart: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.App.Property
{
    public class EquipPart
    {
        private static Dictionary<byte, string> _nameMap = new Dictionary<byte, string>();
        public static string GetName(byte id)
        {
            string name;
            return _nameMap.TryGetValue(id, out name) ? name : string.Empty;
        }
    }
}
