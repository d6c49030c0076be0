// Stand-in for the client's GuildResearchLevelDefinition: one level of a guild research (attributes and cost).
using Qingame.Utils;
namespace Dalnoro.Defined
{
    public class GuildResearchLevelDefinition
    {
        public byte pro;
        public uint researchId;
        public uint level;
        public string[] attrType = new string[0];
        public double[] attrValue = new double[0];
        public uint[] costIdArr = new uint[0];
        public uint[] costNumArr = new uint[0];

        public static GuildResearchLevelDefinition Create(BS2Info info, int[] node)
        {
            GuildResearchLevelDefinition def = new GuildResearchLevelDefinition();
            string value;
            if (info.TryGetValue(node, "pro", out value))
            {
                byte.TryParse(value, out def.pro);
            }
            if (info.TryGetValue(node, "researchId", out value))
            {
                uint.TryParse(value, out def.researchId);
            }
            if (info.TryGetValue(node, "level", out value))
            {
                uint.TryParse(value, out def.level);
            }
            if (info.TryGetValue(node, "attrType", out value))
            {
                def.attrType = Split(value);
            }
            if (info.TryGetValue(node, "attrValue", out value))
            {
                string[] parts = Split(value);
                def.attrValue = new double[parts.Length];
                for (int i = 0; i < parts.Length; i++)
                {
                    double.TryParse(parts[i], out def.attrValue[i]);
                }
            }
            if (info.TryGetValue(node, "costId", out value))
            {
                def.costIdArr = ToUInts(Split(value));
            }
            if (info.TryGetValue(node, "costNum", out value))
            {
                def.costNumArr = ToUInts(Split(value));
            }
            return def;
        }

        private static string[] Split(string value)
        {
            return string.IsNullOrEmpty(value) ? new string[0] : value.Split(',');
        }

        private static uint[] ToUInts(string[] parts)
        {
            uint[] result = new uint[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                uint.TryParse(parts[i], out result[i]);
            }
            return result;
        }
    }
}
