// Stand-in for the client's HarmoniousDefined: its config table, as loaded.
// Its config file name (Table "harmonious") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
// Left empty: Initialize (src's patches replace them and do not call them).
using Dalnoro.App;

namespace Dalnoro.Defined
{
    public class HarmoniousDefined
    {
        public const string Table = "harmonious";

        private static HarmoniousDefined _instance;

        public static HarmoniousDefined GetInstance()
        {
            return _instance ?? (_instance = new HarmoniousDefined());
        }

        public void Initialize(byte[] bytes)
        {
        }
    }
}
