// Stand-in for the client's GuildWorldFBossDefined: its config table, as loaded.
// Its config file name (Table "guildWorldFBoss") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
// Left empty: Initialize (src's patches replace them and do not call them).
using Dalnoro.App;

namespace Dalnoro.Defined
{
    public class GuildWorldFBossDefined
    {
        public const string Table = "guildWorldFBoss";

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
