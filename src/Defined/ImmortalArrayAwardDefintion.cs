/*
 * Builds one reward row for a time-ranged entry from a parsed config node: three integers and
 * three reward arrays, each read by key and converted from its string form.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ImmortalArrayAwardDefintion
    {
        public int type;
        public int start;
        public int end;

        public byte[] rewardTypes;
        public uint[] rewardId;
        public uint[] rewardCount;

        public static ImmortalArrayAwardDefintion Create(BS2Info bS2Info, int[] node)
        {
            ImmortalArrayAwardDefintion definition = new ImmortalArrayAwardDefintion();

            bS2Info.TryGetValue(node, "type", out string aux);
            definition.type = aux.ToInt32();

            bS2Info.TryGetValue(node, "start", out aux);
            definition.start = aux.ToInt32();

            bS2Info.TryGetValue(node, "end", out aux);
            definition.end = aux.ToInt32();

            // The three reward arrays come separately from itemType, itemId and itemNum; nothing
            // here checks that their lengths match.
            bS2Info.TryGetValue(node, "itemType", out aux);
            definition.rewardTypes = aux.ToByteArray();

            bS2Info.TryGetValue(node, "itemId", out aux);
            definition.rewardId = aux.ToUintArray();

            bS2Info.TryGetValue(node, "itemNum", out aux);
            definition.rewardCount = aux.ToUintArray();

            return definition;
        }
    }
}
