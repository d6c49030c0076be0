// Stand-in for the client's HarmoniousDefined: its config table, as loaded.
// Left empty: Initialize (src's patches replace them and do not call them).
using Dalnoro.App;

namespace Dalnoro.Defined
{
    public class HarmoniousDefined
    {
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
