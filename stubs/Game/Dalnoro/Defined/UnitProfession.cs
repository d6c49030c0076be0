// Stand-in for the client's UnitProfession: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class UnitProfession
    {
        private static Dictionary<byte, string> _nameMap = new Dictionary<byte, string>();
        public static string GetName(byte id)
        {
            string name;
            return _nameMap.TryGetValue(id, out name) ? name : string.Empty;
        }
    }
}
