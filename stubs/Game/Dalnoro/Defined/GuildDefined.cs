// Stand-in for the client's GuildDefined: the guild levels.
// Left empty: InitializeMedal (src's patches replace them and do not call them).
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuildDefined
    {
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
