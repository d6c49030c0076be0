/*
 * Holds one row of the rank award table and builds it from a parsed row through Create. Scalar
 * columns fall back to 0 or an empty string when absent. Three parallel comma-separated reward
 * columns are zipped by position into a list of AwardInfoDefinition.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    /// <summary>
    /// 排行榜奖励定义
    /// </summary>
    public class RankSystemRankAwardDefintion
    {
        /// <summary>
        /// ID
        /// </summary>
        public uint id;
        /// <summary>
        /// Read from the subId column, and 0 when that column is absent.
        /// </summary>
        public uint subId;
        /// <summary>
        /// 组id
        /// </summary>
        public int group;
        /// <summary>
        /// 排行榜名字
        /// </summary>
        public string name;
        /// <summary>
        /// 描述
        /// </summary>
        public string des;
        /// <summary>
        /// 排行榜类型
        /// </summary>
        public uint rankType;
        /// <summary>
        /// 档位条件
        /// </summary>
        public int value1;
        /// <summary>
        /// 奖励列表
        /// </summary>
        public List<AwardInfoDefinition> rewards;
        /// <summary>
        /// 排序
        /// </summary>
        public int sort;

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="bS2Info"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static RankSystemRankAwardDefintion Create(BS2Info bS2Info, int[] node)
        {
            RankSystemRankAwardDefintion info = new RankSystemRankAwardDefintion();
            string str;

            // Each TryGetValue result chooses between converting the column string and the default
            // value.
            info.id = bS2Info.TryGetValue(node, "id", out str) ? str.ToUInt32() : 0;
            info.subId = bS2Info.TryGetValue(node, "subId", out str) ? str.ToUInt32() : 0;
            info.group = bS2Info.TryGetValue(node, "group", out str) ? str.ToInt32() : 0;
            info.name = bS2Info.TryGetValue(node, "name", out str) ? str : string.Empty;
            info.des = bS2Info.TryGetValue(node, "des", out str) ? str : string.Empty;
            info.rankType = bS2Info.TryGetValue(node, "rankType", out str) ? str.ToUInt32() : 0;
            info.value1 = bS2Info.TryGetValue(node, "value1", out str) ? str.ToInt32() : 0;
            bS2Info.TryGetValue(node, "rewardType", out str);
            // rewardType, rewardId and rewardNum are parallel lists: element i of each list
            // together forms reward i.
            byte[] type = str.ToByteArray(',');
            bS2Info.TryGetValue(node, "rewardId", out str);
            uint[] rid = str.ToUintArray(',');
            bS2Info.TryGetValue(node, "rewardNum", out str);
            int[] rnum = str.ToIntArray(',');
            // The reward count is the length of the shortest array. For example, types "1,1,2",
            // ids "100,200" and nums "5,6,7" give two rewards, 1/100/5 and 1/200/6, and the third
            // type and num are dropped.
            int length = type == null || rid == null || rnum == null ? 0 : Math.Min(Math.Min(type.Length, rid.Length), rnum.Length);
            // If any conversion yields null, or the count is 0, rewards stays null rather than
            // becoming an empty list, so readers must check for null.
            if (length > 0)
            {
                info.rewards = new List<AwardInfoDefinition>();
                for (int i = 0; i < length; i++)
                {
                    info.rewards.Add(new AwardInfoDefinition
                    {
                        id = rid[i],
                        count = rnum[i],
                        type = type[i]
                    });
                }
            }

            return info;
        }

        public RankSystemRankAwardDefintion()
        {
        }
    }
}
