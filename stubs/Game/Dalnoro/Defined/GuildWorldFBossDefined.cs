// Stand-in for the client's GuildWorldFBossDefined: its config table, as loaded.
// Left empty: Initialize (src's patches replace them and do not call them).
using Dalnoro.App;

namespace Dalnoro.Defined
{
    public class GuildWorldFBossDefined
    {
        private static GuildWorldFBossDefined _instance;

        public static GuildWorldFBossDefined GetInstance()
        {
            return _instance ?? (_instance = new GuildWorldFBossDefined());
        }

        public void Initialize(byte[] bytes)
        {
        }
    }
}
