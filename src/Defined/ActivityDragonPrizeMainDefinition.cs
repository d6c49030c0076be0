/*
 * Holds one row of the dragon-prize main table, keyed by id, which ActivityDragonPrizeDefined
 * stores in order and finds with GetMainDefById. Create reads each field straight from its key and
 * ignores whether the key exists, so the conversion extensions decide the value of a missing one.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityDragonPrizeMainDefinition
    {
        /// <summary>
        /// This row type has no base class, so no shared child fields or limits are parsed for it.
        /// </summary>
        public uint id;
        public int pearlChipNeed;
        public int manaMultiplier;

        public int freeType;
        public int freeTimes;

        public uint buyCostId;
        public int buyCostNum;


        public uint buyAwardId;
        public int buyAwardNum;

        public int timesLimit;

        public static ActivityDragonPrizeMainDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityDragonPrizeMainDefinition definition = new ActivityDragonPrizeMainDefinition();
            string content;
            bS2Info.TryGetValue(node, "id", out content);
            definition.id = content.ToUInt32();
            bS2Info.TryGetValue(node, "pearlChipNeed", out content);
            definition.pearlChipNeed = content.ToInt32();
            bS2Info.TryGetValue(node, "manaMultiplier", out content);
            definition.manaMultiplier = content.ToInt32();
            // The freeTimes field is filled from the dailyFree key; every other field is read from
            // a key of its own name.
            bS2Info.TryGetValue(node, "dailyFree", out content);
            definition.freeTimes = content.ToInt32();
            bS2Info.TryGetValue(node, "freeType", out content);
            definition.freeType = content.ToInt32();

            bS2Info.TryGetValue(node, "buyCostId", out content);
            definition.buyCostId = content.ToUInt32();
            bS2Info.TryGetValue(node, "buyCostNum", out content);
            definition.buyCostNum = content.ToInt32();

            bS2Info.TryGetValue(node, "buyAwardId", out content);
            definition.buyAwardId = content.ToUInt32();

            bS2Info.TryGetValue(node, "buyAwardNum", out content);
            definition.buyAwardNum = content.ToInt32();

            bS2Info.TryGetValue(node, "timesLimit", out content);
            definition.timesLimit = content.ToInt32();

           
            return definition;
        }
    }
}
