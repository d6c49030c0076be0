/*
 * Builds a monster sub-activity definition from one row of a parsed config table (BS2Info plus a
 * node), reading each cell by name and falling back to zero, empty or null when a cell is absent.
 * Create reads the common fields itself, including des, rather than going through the shared child
 * parser. Rewards come from three parallel comma lists that are zipped into AwardInfoDefinition
 * entries. The two preview blocks are stored as raw strings and parsed later by
 * ActivityMonsterShowDefinition. GetLimit reports {0, 0}, and IsHaveAward is always false.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityMonsterDefinition : BaseChildActivityDefinition
    {
        //id 如果是0剔除
        public uint id;
        //subId 子活动Id
        public uint subId;
        //monsterType 击杀的怪物类型
        public int monsterType;
        //获得奖励
        public List<AwardInfoDefinition> awardList;
        //怪物总血量
        public int hp;
        //怪物攻击
        public int attack;
        //怪物模型
        public uint monsterId;
        //随机奖励库
        public uint rewardGroup;
        //怪物获得击杀奖励库
        public uint killGroup;
        //参与击杀上限
        public int killNum;
        //参与击杀的上下限
        public int[] killNumRange;
        //活动规则二级页奖励预览
        public ActivityMonsterShowDefinition rewardShow;
        //击杀奖励预览
        public ActivityMonsterShowDefinition killShow;

        /// <summary>
        /// Writes 0 into both slots of the shared inherited array and returns that same array, so
        /// the caller sees {0, 0}.
        /// </summary>
        public override int[] GetLimit()
        {
            _limitParams[0] = (int)0;
            _limitParams[1] = 0;
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        /// <summary>
        /// Each cell is read with TryGetValue, and its text is converted only when the cell exists,
        /// so a missing cell leaves the field at its default.
        /// </summary>
        public static ActivityMonsterDefinition Create(BS2Info bs2, int[] node)
        {
            var r = new ActivityMonsterDefinition();
            string strObj;
            r.id = bs2.TryGetValue(node, "id", out strObj) ? strObj.ToUInt32() : 0;
            r.subId = bs2.TryGetValue(node, "subId", out strObj) ? strObj.ToUInt32() : 0;
            // The cell is parsed as a byte and then widened to int, so monsterType can only hold 0
            // to 255.
            r.monsterType = bs2.TryGetValue(node, "monsterType", out strObj) ? strObj.ToByte() : (byte)0;

            // The three reward cells are parallel lists: entry i of itemType, itemId and itemNum
            // together make one award.
            string itemTypeStr = bs2.TryGetValue(node, "itemType", out strObj) ? strObj : string.Empty;
            string itemIdStr = bs2.TryGetValue(node, "itemId", out strObj) ? strObj : string.Empty;
            string itemNumStr = bs2.TryGetValue(node, "itemNum", out strObj) ? strObj : string.Empty;
            byte[] types = itemTypeStr.ToByteArray(',');
            uint[] ids = itemIdStr.ToUintArray(',');
            int[] nums = itemNumStr.ToIntArray(',');
            // awardList stays null unless all three lists parse to non-null arrays with at least
            // one element.
            if ((types != null) && (ids != null) && (nums != null))
            {
                // Only the first min positions are paired. For example, types "1,2,3", ids "10,20"
                // and nums "5,6,7" give two awards, (1,10,5) and (2,20,6), and the third type and
                // num are dropped.
                int min = Math.Min(Math.Min(types.Length, ids.Length), nums.Length);
                if (min > 0)
                {
                    r.awardList = new List<AwardInfoDefinition>();
                    for (int i = 0; i < min; i++)
                    {
                        r.awardList.Add(new AwardInfoDefinition
                        {
                            type = types[i],
                            id = ids[i],
                            count = nums[i],
                        });
                    }
                }
            }

            r.rewardGroup = bs2.TryGetValue(node, "rewardGroup", out strObj) ? strObj.ToUInt32() : (uint)0;
            r.killGroup = bs2.TryGetValue(node, "killGroup", out strObj) ? strObj.ToUInt32() : (uint)0;
            r.killNum = bs2.TryGetValue(node, "killNum", out strObj) ? strObj.ToInt32() : 0;
            // killNumRange is read from its own cell and stays null when that cell is absent.
            r.killNumRange = bs2.TryGetValue(node, "killNumRange", out strObj) ? strObj.ToIntArray(',') : null;
            // The total hit points come from the cell named "monsterHel".
            r.hp = bs2.TryGetValue(node, "monsterHel", out strObj) ? strObj.ToInt32() : 0;
            r.attack = bs2.TryGetValue(node, "attack", out strObj) ? strObj.ToInt32() : 0;
            r.monsterId = bs2.TryGetValue(node, "monsterId", out strObj) ? strObj.ToUInt32() : (uint)0;
            r.des = bs2.TryGetValue(node, "des", out strObj) ? strObj : string.Empty;


            string rewardShow = bs2.TryGetValue(node, "rewardShow", out strObj) ? strObj : string.Empty;
            string rewardTittle = bs2.TryGetValue(node, "rewardShowTittle", out strObj) ? strObj : string.Empty;
            string rewardDes = bs2.TryGetValue(node, "rewardShowDes", out strObj) ? strObj : string.Empty;

            // Both preview objects are always created, even from empty strings, because the split
            // into arrays happens on first access.
            r.rewardShow = new ActivityMonsterShowDefinition(rewardShow, rewardTittle, rewardDes);

            string show = bs2.TryGetValue(node, "killShow", out strObj) ? strObj : string.Empty;
            string showTitle = bs2.TryGetValue(node, "killShowTittle", out strObj) ? strObj : string.Empty;
            string showDes = bs2.TryGetValue(node, "killShowDes", out strObj) ? strObj : string.Empty;
            r.killShow = new ActivityMonsterShowDefinition(show, showTitle, showDes);

            return r;
        }    
    }
}
