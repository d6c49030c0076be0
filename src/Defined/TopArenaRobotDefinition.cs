/*
 * Builds a robot opponent from a config node: scalar profile values are read in an object
 * initializer with 0 or empty fallbacks, then four per-hero arrays are read after it.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class TopArenaRobotDefinition
    {
        #region field and method
        public uint id;
        public uint group;
        public uint level;
        public string name;
        public uint headImg;
        public uint headBorder;
        public uint score;
        public uint[] unitList;
        public uint[] heroLevel;
        public byte[] heroAdvanced;
        public byte[] heroRank;

        public static TopArenaRobotDefinition Create(BS2Info bS2Info, int[] node)
        {
            // Each initializer line reuses the out variable value declared in the first; the
            // conditional gives 0, or an empty name, when a key is missing.
            TopArenaRobotDefinition definition = new TopArenaRobotDefinition()
            {
                id = (uint)(bS2Info.TryGetValue(node, "id", out string value) ? value.ToUInt32() : 0),
                group = (uint)(bS2Info.TryGetValue(node, "group", out value) ? value.ToUInt32() : 0),
                level = (uint)(bS2Info.TryGetValue(node, "level", out value) ? value.ToUInt32() : 0),
                headImg = (uint)(bS2Info.TryGetValue(node, "headImg", out value) ? value.ToUInt32() : 0),
                headBorder = (uint)(bS2Info.TryGetValue(node, "headBorder", out value) ? value.ToUInt32() : 0),
                score = (uint)(bS2Info.TryGetValue(node, "score", out value) ? value.ToUInt32() : 0),
                name = (bS2Info.TryGetValue(node, "name", out value) ? value.ToString() : string.Empty),
            };
            bS2Info.TryGetValue(node, "unitList", out value);
            definition.unitList = value.ToUintArray();
            // Key mapping differs from field names here: config rank feeds heroRank and advanced
            // feeds heroAdvanced. None of the four arrays is checked against the length of
            // unitList.
            bS2Info.TryGetValue(node, "rank", out value);
            definition.heroRank = value.ToByteArray();
            bS2Info.TryGetValue(node, "heroLevel", out value);
            definition.heroLevel = value.ToUintArray();
            bS2Info.TryGetValue(node, "advanced", out value);
            definition.heroAdvanced = value.ToByteArray();
            return definition;
        }
        #endregion
    }
}
