// Stand-in for the client's GuildDefined: the guild levels.
// Its config file name (MedalTable "guildMedal") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
// Left empty: InitializeMedal (src's patches replace them and do not call them).
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuildDefined
    {
        public const string MedalTable = "guildMedal";

        private static GuildDefined _instance;

        public static GuildDefined GetInstance()
        {
            return _instance ?? (_instance = new GuildDefined());
        }

        public List<GuildDefinition> list = new List<GuildDefinition>();

        public void InitializeMedal(byte[] bytes)
        {
        }
    }
}
