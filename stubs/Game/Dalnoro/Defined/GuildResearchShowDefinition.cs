// Stand-in for the client's GuildResearchShowDefinition: how a guild research is shown (its icon).
using Qingame.Utils;
namespace Dalnoro.Defined
{
    public class GuildResearchShowDefinition
    {
        public byte pro;
        public uint researchId;
        public string icon;

        public static GuildResearchShowDefinition Create(BS2Info info, int[] node)
        {
            GuildResearchShowDefinition def = new GuildResearchShowDefinition();
            string value;
            if (info.TryGetValue(node, "pro", out value))
            {
                byte.TryParse(value, out def.pro);
            }
            if (info.TryGetValue(node, "researchId", out value))
            {
                uint.TryParse(value, out def.researchId);
            }
            if (info.TryGetValue(node, "icon", out value))
            {
                def.icon = value;
            }
            return def;
        }
    }
}
