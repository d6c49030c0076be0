/*
 * Reads one prize row for the ranking: a type, its parameter, an icon, and an optional reward list
 * built by pairing item ids with item counts.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class TopArenaRankPrizeDefinition
    {
        /// <summary>
        /// 附加奖励类型,1积分奖励2多人组队任务，3快速挑战奖励, 4,achiTitle称号
        /// </summary>
        public uint type;
        /// <summary>
        /// （1, [积分]
        /// （2，[任务id]
        /// 3,[开启快速挑战层数]
        /// 4 [称号ID]
        /// </summary>
        public uint param;
        public uint iconId;
        public AwardInfoDefinition[] rewardList;
        public static TopArenaRankPrizeDefinition Create(BS2Info bS2Info, int[] node)
        {
            TopArenaRankPrizeDefinition definition = new TopArenaRankPrizeDefinition();
            // Each scalar falls back to 0 when its key is missing.
            definition.type = (uint)(bS2Info.TryGetValue(node, "type", out string value) ? value.ToUInt32() : 0);
            definition.param = (uint)(bS2Info.TryGetValue(node, "param", out value) ? value.ToUInt32() : 0);
            definition.iconId = (uint)(bS2Info.TryGetValue(node, "iconId", out value) ? value.ToUInt32() : 0);
            int rewardCount = 0;
            if (bS2Info.TryGetValue(node, "itemIds", out value))
            {
                uint[] itemIds = value.ToUintArray();
                if (bS2Info.TryGetValue(node, "itemCnts", out value))
                {
                    int[] itemCounts = value.ToIntArray();
                    // Ids and counts are paired by index and only the shorter length is kept: 3
                    // ids with 2 counts give 2 rewards, and the third id is dropped.
                    rewardCount = System.Math.Min(itemIds.Length, itemCounts.Length);
                    // rewardList stays null unless both keys exist and at least one pair results.
                    if (rewardCount > 0)
                    {
                        definition.rewardList = new AwardInfoDefinition[rewardCount];
                        for (int i = 0; i < rewardCount; ++i)
                        {
                            AwardInfoDefinition awardInfo = new AwardInfoDefinition();
                            awardInfo.id = itemIds[i];
                            awardInfo.count = itemCounts[i];
                            // Every reward built here gets this same type, whatever the row's own
                            // type field holds.
                            awardInfo.type = 5; // 道具类型
                            definition.rewardList[i] = awardInfo;
                        }
                    }
                }
            }
            return definition;
        }
    }
}
