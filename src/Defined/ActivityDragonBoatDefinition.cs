/*
 * Parses a dragon-boat sub-activity after PhaseChildCommonXml. The cost and the weekend ranking
 * rewards are each built into an ActivityItemList from three config keys. reward, mileage, rate
 * and stMileage are single numbers that fall back to 0. A limit of 0 is reported as one use, and
 * IsHaveAward answers true for any item.
 */
using Qingame.Utils;
using UnityEngine;

namespace Dalnoro.Defined
{
    class ActivityDragonBoatDefinition : BaseChildActivityDefinition
    {
        public ActivityItemList costList;
        public uint reward;

        // 周末排名奖励
        public ActivityItemList stRewardList;

        public uint mileage;
        public uint rate;
        public uint stMileage;

        public override int[] GetLimit()
        {
            _limitParams[0] = _limit == 0 ? 1 : _limit;
            _limitParams[1] = 1;

            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return true;
        }

        public static ActivityDragonBoatDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityDragonBoatDefinition result = new ActivityDragonBoatDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(result, bS2Info, node);

            string value;
            bS2Info.TryGetValue(node, "costId", out value);
            string type;
            bS2Info.TryGetValue(node, "costType", out type);
            string num;
            bS2Info.TryGetValue(node, "costNum", out num);

            // The constructor takes type, then id, then count strings, which is not the order in
            // which the keys were read.
            result.costList = new ActivityItemList(type, value, num);

            // value, type and num are reused, so the cost list must be built before these lookups
            // overwrite them.
            bS2Info.TryGetValue(node, "stRewardId", out value);
            bS2Info.TryGetValue(node, "stRewardType", out type);
            bS2Info.TryGetValue(node, "stRewardNum", out num);

            result.stRewardList = new ActivityItemList(type, value, num);

            result.reward = bS2Info.TryGetValue(node, "reward", out value) ? value.ToUInt32() : 0;
            result.mileage = bS2Info.TryGetValue(node, "mileage", out value) ? value.ToUInt32() : 0;
            result.rate = bS2Info.TryGetValue(node, "rate", out value) ? value.ToUInt32() : 0;
            result.stMileage = bS2Info.TryGetValue(node, "stMileage", out value) ? value.ToUInt32() : 0;

            return result;
        }
    }
}
