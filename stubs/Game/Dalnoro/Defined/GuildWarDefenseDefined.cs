// Stand-in for the client's GuildWarDefenseDefined: the guild war forts.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuildWarDefenseDefined
    {
        private static GuildWarDefenseDefined _instance;

        public static GuildWarDefenseDefined GetInstance()
        {
            return _instance ?? (_instance = new GuildWarDefenseDefined());
        }

        public Dictionary<uint, GuildWarDefenseDefinion> dict = new Dictionary<uint, GuildWarDefenseDefinion>();
    }
}
