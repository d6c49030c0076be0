// Stand-in for the client's GuildResearchDefinition: one guild research; its reader adds the level definitions in order.
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class GuildResearchDefinition
    {
        public byte pro;
        public uint researchId;
        public string name;
        public uint maxLevel;
        public int previousLevel;
        public List<GuildResearchLevelDefinition> subList = new List<GuildResearchLevelDefinition>();

        public static GuildResearchDefinition Create(BS2Info info, int[] node, GuildResearchLevelDefinition first)
        {
            GuildResearchDefinition def = new GuildResearchDefinition();
            if (first != null)
            {
                def.pro = first.pro;
                def.researchId = first.researchId;
                def.maxLevel = first.level;
            }
            return def;
        }
    }
}
