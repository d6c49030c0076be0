// Stand-in for the client's SnowZoneTextDefinition: a row of the snow zone text table.
using Qingame.Utils;
namespace Dalnoro.Defined
{
    public class SnowZoneTextDefinition
    {
        public uint id;
        public string des1;
        public string des2;
        public string des3;

        public static SnowZoneTextDefinition Create(BS2Info info, int[] node)
        {
            SnowZoneTextDefinition def = new SnowZoneTextDefinition();
            string value;
            if (info.TryGetValue(node, "id", out value))
            {
                uint.TryParse(value, out def.id);
            }
            if (info.TryGetValue(node, "des1", out value))
            {
                def.des1 = value;
            }
            if (info.TryGetValue(node, "des2", out value))
            {
                def.des2 = value;
            }
            if (info.TryGetValue(node, "des3", out value))
            {
                def.des3 = value;
            }
            return def;
        }
    }
}
