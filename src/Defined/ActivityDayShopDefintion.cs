/*
 * Parses one day-shop item. PhaseChildCommonXml first fills the shared child fields, then the
 * scalar keys fall back to 0 or an empty name when missing. Three parallel comma lists are zipped
 * into rewards, and FirstReward exposes the first entry or null. GetLimit passes the configured
 * limit through and sets the second entry to 1 only when that limit is nonzero.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityDayShopDefintion : BaseChildActivityDefinition
    {
        public byte group;

        public string name;

        public byte type;

        public int day;
 
        public uint awardId;

        public int dayLimit;

        public List<AwardInfoDefinition> rewards;

        public override int[] GetLimit()
        {
            _limitParams[0] = _limit;
            // A limit of 0 gives {0, 0}; a limit of 5 gives {5, 1}.
            _limitParams[1] = _limit == 0 ? 0 : 1;

            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        public AwardInfoDefinition FirstReward
        {
            get
            {
                AwardInfoDefinition awardInfoDefinition = null;
                // Returns null both when rewards was never built and when it is empty.
                if (rewards != null && rewards.Count > 0)
                {
                    awardInfoDefinition = rewards[0];
                }
                return awardInfoDefinition;
            }
        }


        public static ActivityDayShopDefintion Create(BS2Info bS2Info, int[] node)
        {
            ActivityDayShopDefintion activityDayShopDefintion = new ActivityDayShopDefintion();
            ActivityDefined.GetInstance().PhaseChildCommonXml(activityDayShopDefintion, bS2Info, node);
            string extend;

            activityDayShopDefintion.group = bS2Info.TryGetValue(node, "group", out extend) ? extend.ToByte() : (byte)0;
            activityDayShopDefintion.name = bS2Info.TryGetValue(node, "name", out extend) ? extend : string.Empty;
            activityDayShopDefintion.type = bS2Info.TryGetValue(node, "type", out extend) ? extend.ToByte() : (byte)0;
            activityDayShopDefintion.day = bS2Info.TryGetValue(node, "day", out extend) ? extend.ToInt32() : 0;
            activityDayShopDefintion.awardId = bS2Info.TryGetValue(node, "awardId", out extend) ? extend.ToUInt32() : 0;
            activityDayShopDefintion.dayLimit = bS2Info.TryGetValue(node, "dayLimit", out extend) ? extend.ToInt32() : 0;
            // Unlike the scalar keys above, these three lookups ignore the TryGetValue result and
            // leave missing keys to the array conversions.
            bS2Info.TryGetValue(node, "rewardId", out extend);
            uint[] rewardIds = extend.ToUintArray(',');
            bS2Info.TryGetValue(node, "rewardType", out extend);
            byte[] rewardTypes = extend.ToByteArray(',');
            bS2Info.TryGetValue(node, "rewardNum", out extend);
            int[] rewardNums = extend.ToIntArray(',');
            // rewards stays null unless all three lists convert to non-null arrays.
            if (rewardIds != null && rewardTypes != null && rewardNums != null)
            {
                activityDayShopDefintion.rewards = new List<AwardInfoDefinition>();
                // Pairs entries by index up to the shortest list and drops the extras. For
                // example, ids "1,2,3", types "2,2" and nums "10,20,30" give two rewards.
                int min = Math.Min(rewardIds.Length, Math.Min(rewardTypes.Length, rewardNums.Length));
                for (int i = 0; i < min; i++)
                {
                    activityDayShopDefintion.rewards.Add(new AwardInfoDefinition() { id = rewardIds[i], type = rewardTypes[i], count = rewardNums[i] });
                }
            }
            return activityDayShopDefintion;
        }
    }
}
