/*
 * Holds a select-turntable sub-activity: its group, the total claim count, the cumulative awards,
 * the weights, the cost item list and the category cap. GetLimit always returns {1, 1} in the
 * inherited array, and IsHaveAward always answers false.
 */
using Qingame.Utils;
namespace Dalnoro.Defined
{
    public class ActivitySelectTurntableDefintion : BaseChildActivityDefinition
    {
        //活动分组用于对应转盘与商店
        //总活动次数 用于次数奖励
        //全局累计次数 用于领取抽奖排行榜奖励
        public uint group;
        //总领取次数
        public uint groupNum;
        //累积奖励
        public ActivityItemList getAwards;
        //权重
        public uint[] weight;
        //类型
        public uint[] costItems;
        //种类上限
        public uint atMost;

        public override int[] GetLimit()
        {
            _limitParams[0] = 1;
            _limitParams[1] = 1;
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }
    }
}
