// Stand-in for the client's DefinedManager: the config files the host gave it, by name.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public static class DefinedManager
    {
        // Config bytes by file name, and the path each was read from.
        public static Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        public static Dictionary<string, string> paths = new Dictionary<string, string>();
        public static bool isInstanced;

        public static bool TryByteStream2(string name, out byte[] bytes, out string path)
        {
            path = null;
            if (name != null && files.TryGetValue(name, out bytes))
            {
                paths.TryGetValue(name, out path);
                return true;
            }
            bytes = null;
            return false;
        }

        public static void Instances3()
        {
            isInstanced = true;
        }
    }
}
