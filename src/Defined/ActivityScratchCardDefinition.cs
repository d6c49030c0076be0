/*
 * Builds a scratch-card sub-activity from one config row. Create fills the shared child fields
 * through ActivityDefined. It then reads per-round comma lists (type, weight, double-start
 * position), three display flags, the card type and group, a round reward item list and the cost
 * item. A missing list cell leaves its array null, and a missing flag cell reads as false.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityScratchCardDefinition : BaseChildActivityDefinition
    {
        /// <summary>
        /// Award, Task and Task3 are the byte values 1, 2 and 3.
        /// </summary>
        public static byte Award = 1;
        public static byte Task = 2;
        public static byte Task3 = 3;
        //1是物品，2是积分
        public byte type;
        //每轮抽取类型
        public uint[] raceType;
        //每轮抽取概率权重
        public uint[] raceWeight;
        //每轮双倍起始位置
        public uint[] start;
        //轮次奖励
        public ActivityItemList rewards;
        //消耗道具Id
        public uint costId;
        //消耗道具数量
        public uint costNum;
        //消耗类型
        public byte costType;
        //是否直接显示次数(大于0)
        public bool isShow;
        //领取轮次奖励是否显示气泡
        public bool isShowOut;
        //是否最佳位增加显示获得个数(大于0)
        public bool isBest;
        public uint group;


        /// <summary>
        /// Slot 0 is _limit, and slot 1 is 0 only when _limit is 0. For example, _limit 4 gives {4,
        /// 1}.
        /// </summary>
        public override int[] GetLimit()
        {
            _limitParams[0] = _limit;
            _limitParams[1] = (_limit == 0) ? 0 : 1;
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        public static ActivityScratchCardDefinition Create(BS2Info bS2Info, int[] node)
        {
            var r = new ActivityScratchCardDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(r, bS2Info, node);

            string strObj;
            r.raceType = bS2Info.TryGetValue(node, "raceType", out strObj) ? strObj.ToUintArray(',') : null;
            r.raceWeight = bS2Info.TryGetValue(node, "raceWeight", out strObj) ? strObj.ToUintArray(',') : null;
            r.start = bS2Info.TryGetValue(node, "start", out strObj) ? strObj.ToUintArray(',') : null;
            // A flag is true when its cell parses to a non-zero number, so "2" also counts as
            // true.
            r.isShow = bS2Info.TryGetValue(node, "isShow", out strObj) ? strObj.ToUInt32() != 0 : false;
            r.isShowOut = bS2Info.TryGetValue(node, "isShowOut", out strObj) ? strObj.ToUInt32() != 0 : false;
            r.isBest = bS2Info.TryGetValue(node, "isBest", out strObj) ? strObj.ToUInt32() != 0 : false;
            r.type = bS2Info.TryGetValue(node, "type", out strObj) ? strObj.ToByte() : (byte)0;
            r.group = bS2Info.TryGetValue(node, "group", out strObj) ? strObj.ToUInt32() : (uint)0;


            string rewardNum, rewardId, rewardType;
            // The cells are read in num, id, type order, but they are passed to ActivityItemList
            // as type, id, num.
            bS2Info.TryGetValue(node, "rewardNum", out rewardNum);
            bS2Info.TryGetValue(node, "rewardId", out rewardId);
            bS2Info.TryGetValue(node, "rewardType", out rewardType);
            r.rewards = new ActivityItemList(rewardType, rewardId, rewardNum);
            // The cost item comes from the cells named itemId, itemNum and itemType.
            r.costId = bS2Info.TryGetValue(node, "itemId", out strObj) ? strObj.ToUInt32() : (uint)0;
            r.costNum = bS2Info.TryGetValue(node, "itemNum", out strObj) ? strObj.ToUInt32() : (uint)0;
            // costType is assigned only when the itemType cell exists. Otherwise it keeps the byte
            // default 0.
            if (bS2Info.TryGetValue(node, "itemType", out strObj))
            {
                r.costType = strObj.ToByte();
            }

            return r;
        }
    }
}
