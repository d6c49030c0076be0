// Stand-in for the client's DefinedManager: the config files the host gave it, by name.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public static class DefinedManager
    {
        // Config bytes by file name, and a table's XML text where the host gave it as text (its callers parse that instead).
        public static Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        public static Dictionary<string, string> xmls = new Dictionary<string, string>();
        public static bool isInstanced;

        public static bool TryByteStream2(string name, out byte[] bytes, out string xml)
        {
            xml = null;
            bytes = null;
            if (name == null)
            {
                return false;
            }
            bool found = files.TryGetValue(name, out bytes);
            return xmls.TryGetValue(name, out xml) || found;
        }

        public static void Instances3()
        {
            isInstanced = true;
        }
    }
}
