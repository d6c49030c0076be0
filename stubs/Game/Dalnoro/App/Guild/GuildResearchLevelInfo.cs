// Stand-in for the client's GuildResearchLevelInfo: the level a guild has reached in one research.
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Guild
{
    public class GuildResearchLevelInfo
    {
        public byte pro;
        public uint researchId;
        public uint level;
        public GuildResearchDefinition def;
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();

        public GuildResearchLevelDefinition currentLvDef
        {
            get
            {
                if (def == null)
                {
                    return null;
                }
                return def.subList.Find(d => d.level == level);
            }
        }

        public static GuildResearchLevelInfo CreateProto(SpObject data)
        {
            GuildResearchLevelInfo info = new GuildResearchLevelInfo();
            if (data != null)
            {
                if (data.ContainsKey("pro"))
                {
                    info.pro = data["pro"].AsByte();
                }
                if (data.ContainsKey("researchId"))
                {
                    info.researchId = data["researchId"].AsUint();
                }
                if (data.ContainsKey("level"))
                {
                    info.level = data["level"].AsUint();
                }
            }
            return info;
        }
    }
}
