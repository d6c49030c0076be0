// Stand-in for the client's GuildRedPackeDefined: the guild red packets.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuildRedPackeDefined
    {
        private static GuildRedPackeDefined _instance;

        public static GuildRedPackeDefined GetInstance()
        {
            return _instance ?? (_instance = new GuildRedPackeDefined());
        }

        public List<GuildRedPackeDefinition> list = new List<GuildRedPackeDefinition>();

        public GuildRedPackeDefinition GetDef(uint id)
        {
            return list.Find(p => p.id == id);
        }

        public List<GuildRedPackeDefinition> GetDefListByType(object type)
        {
            byte value = System.Convert.ToByte(type);
            return list.FindAll(p => p.type == value);
        }
    }
}
