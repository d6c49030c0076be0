/*
 * Parses one dragon-prize card tier after PhaseChildCommonXml fills the shared fields. It reads
 * type, layer, name, des and icon, zips three comma lists into awards, and stores the parallel
 * flags and flagTimes lists. GetLimitTimes looks up a flag value and returns the flagTimes entry
 * at the same index, while the two ByIndex methods read either array by position. All three return
 * 0 when their arrays are missing or nothing matches. GetLimit reports the configured limit with 0
 * as the second entry.
 */
using System;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityDragonPrizeDefinition : BaseChildActivityDefinition
    {
        public int type;
        public int layer;
        public string name;
        public string des;
        public uint icon;
        public System.Collections.Generic.List<AwardInfoDefinition> awards;
        public int[] flags;
        public int[] flagTimes;

        public override int[] GetLimit()
        {
            _limitParams[0] = _limit;
            _limitParams[1] = 0;
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        public int GetLimitTimes(int flag)
        {
            // Takes the first matching flag. For example, flags {3, 5} and flagTimes {1, 2} give 2
            // for flag 5 and 0 for flag 4. The matching index must also exist in flagTimes.
            if (flags != null && flagTimes != null)
            {
                for (int i = 0; i < flags.Length; i++)
                {
                    if (flag == flags[i])
                    {
                        return flagTimes[i];
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// 由锁获得翻牌限制次数
        /// </summary>
        public int GetLimitTimesByIndex(int index)
        {
            // Also requires awards to be non-null. The loop only confirms that index lies in 0 to
            // flagTimes.Length - 1, so a negative or too-large index returns 0 instead of
            // throwing.
            if (awards != null && flags != null && flagTimes != null)
            {
                for (int i = 0; i < flagTimes.Length; i++)
                {

                    if (i == index)
                    {
                        return flagTimes[index];
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// 由锁获得翻牌奖励ID
        /// </summary>
        public int GetLimitFlagByIndex(int index)
        {
            // Same checks as GetLimitTimesByIndex but bounded by flags; for example, flags {3, 5}
            // and index 1 give 5.
            if (awards != null && flags != null && flagTimes != null)
            {
                for (int i = 0; i < flags.Length; i++)
                {
                    if (i == index)
                    {
                        return flags[index];
                    }
                }
            }
            return 0;
        }

        public static ActivityDragonPrizeDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityDragonPrizeDefinition definition = new ActivityDragonPrizeDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(definition, bS2Info, node);
            string content;
            bS2Info.TryGetValue(node, "type", out content);
            // Missing keys are not detected here; each field takes whatever the conversion returns
            // for the string written to content.
            definition.type = content.ToInt32();
            bS2Info.TryGetValue(node, "layer", out content);
            definition.layer = content.ToInt32();
            bS2Info.TryGetValue(node, "name", out content);
            // name and des are kept as raw strings and are not passed through LangDefined.GetText.
            definition.name = content;
            bS2Info.TryGetValue(node, "des", out content);
            definition.des = content;
            bS2Info.TryGetValue(node, "icon", out content);
            definition.icon = content.ToUInt32();

            bS2Info.TryGetValue(node, "getTypes", out content);
            uint[] rewardIds;
            int[] rewardNums;
            byte[] rewardTypes = content.ToByteArray(',');
            bS2Info.TryGetValue(node, "getIds", out content);
            rewardIds = content.ToUintArray(',');
            bS2Info.TryGetValue(node, "getNums", out content);
            rewardNums = content.ToIntArray(',');

            bS2Info.TryGetValue(node, "flag", out content);
            definition.flags = content.ToIntArray(',');
            bS2Info.TryGetValue(node, "flagTimes", out content);
            definition.flagTimes = content.ToIntArray(',');
            int awardCount = 0;
            // awards stays null unless all three arrays parse. The list has the length of the
            // shortest array, and the loop only runs when awardCount is above 0.
            if (rewardIds != null && rewardTypes != null && rewardNums != null)
            {
                awardCount = Math.Min(rewardIds.Length, Math.Min(rewardTypes.Length, rewardNums.Length));
                definition.awards = new System.Collections.Generic.List<AwardInfoDefinition>();
            }
            for (int i = 0; i < awardCount; i++)
            {
                AwardInfoDefinition award = new AwardInfoDefinition
                {
                    id = rewardIds[i],
                    type = rewardTypes[i],
                    count = rewardNums[i]
                };
                definition.awards.Add(award);
            }
            return definition;
        }
    }
}
