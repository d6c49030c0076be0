/*
 * Holds one row of the dragon-prize weight table, which ActivityDragonPrizeDefined groups by id
 * and filters by layer. id and subId are read without checking that their keys exist. layer, the
 * minTimes and maxTimes bounds, and weight2 to weight7 each fall back to 0 when their key is
 * missing.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityDragonPrizeWeightDefinition
    {
        public uint id;
        public uint subId;
        public int layer;
        public int minTimes;
        public int maxTimes;

        /// <summary>
        /// These are six separate fields with suffixes 2 through 7; there is no weight0 or weight1
        /// and no array form.
        /// </summary>
        public int weight2;
        public int weight3;
        public int weight4;
        public int weight5;
        public int weight6;
        public int weight7;
        public static ActivityDragonPrizeWeightDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityDragonPrizeWeightDefinition definition = new ActivityDragonPrizeWeightDefinition();
            string content;
            bS2Info.TryGetValue(node, "id", out content);
            definition.id = content.ToUInt32();
            bS2Info.TryGetValue(node, "subId", out content);
            definition.subId = content.ToUInt32();
            // A row without a layer key gets layer 0, so GetWeightListByLayer returns it only for
            // layer 0.
            definition.layer = bS2Info.TryGetValue(node, "layer", out content) ? content.ToInt32() : 0;
            definition.minTimes = bS2Info.TryGetValue(node, "minTimes", out content) ? content.ToInt32() : 0;
            definition.maxTimes = bS2Info.TryGetValue(node, "maxTimes", out content) ? content.ToInt32(): 0;

            definition.weight2 =  bS2Info.TryGetValue(node, "weight2", out content) ? content.ToInt32() : 0;
            definition.weight3 =  bS2Info.TryGetValue(node, "weight3", out content) ? content.ToInt32() : 0;
            definition.weight4 =  bS2Info.TryGetValue(node, "weight4", out content) ? content.ToInt32() : 0;
            definition.weight5 =  bS2Info.TryGetValue(node, "weight5", out content) ? content.ToInt32() : 0;
            definition.weight6 =  bS2Info.TryGetValue(node, "weight6", out content) ? content.ToInt32() : 0;
            definition.weight7 =  bS2Info.TryGetValue(node, "weight7", out content) ? content.ToInt32() : 0;

            return definition;
        }
    }
}
