/*
 * Reads one rank tier of the score table from a config node: an id, description and icon, a
 * start/end pair, a min/max rank pair, a team count and a float score multiplier.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class TopArenaScoreRatioDefinition
    {
        public uint rankId;
        public string describe;
        public uint iconId;
        public uint start;
        public uint end;
        public float scoreRatio;
        public uint rankMin;
        public uint rankMax;
        public uint teamNum;
        public static TopArenaScoreRatioDefinition Create(BS2Info bS2Info, int[] node)
        {
            // All fields come from one object initializer; a missing key yields 0, 0f or an empty
            // string, so a node with no keys still builds a tier.
            TopArenaScoreRatioDefinition definition = new TopArenaScoreRatioDefinition()
            {
                rankId = (uint)(bS2Info.TryGetValue(node, "rankId", out string value) ? value.ToUInt32() : 0),
                iconId = (uint)(bS2Info.TryGetValue(node, "iconId", out value) ? value.ToUInt32() : 0),
                start = (uint)(bS2Info.TryGetValue(node, "start", out value) ? value.ToUInt32() : 0),
                end = (uint)(bS2Info.TryGetValue(node, "end", out value) ? value.ToUInt32() : 0),
                rankMin = (uint)(bS2Info.TryGetValue(node, "rankMin", out value) ? value.ToUInt32() : 0),
                rankMax = (uint)(bS2Info.TryGetValue(node, "rankMax", out value) ? value.ToUInt32() : 0),
                teamNum = (uint)(bS2Info.TryGetValue(node, "teamNum", out value) ? value.ToUInt32() : 0),
                scoreRatio = (bS2Info.TryGetValue(node, "scoreRatio", out value) ? value.ToFloat() : 0f),
                describe = (bS2Info.TryGetValue(node, "describe", out value) ? value : string.Empty),
            };
            // No order is enforced between start and end or between rankMin and rankMax; the
            // values are stored as read.
            return definition;
        }
    }
}
