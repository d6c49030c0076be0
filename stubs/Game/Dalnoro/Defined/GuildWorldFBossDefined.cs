// Stand-in for the client's GuildWorldFBossDefined: its config table, as loaded.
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
