/*
 * Holds a mini-game sub-activity: time and count limits, a rate, the extra-reward weight range,
 * game and clear types, three reward lists, a weight, a rank-display flag and a point cap. The
 * class has no access modifier, so it is internal to its assembly. GetLimit returns {_limit, 0},
 * and IsHaveAward is always false.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    class ActivitySmallGameDefinition : BaseChildActivityDefinition
    {
        //小游戏玩法限制时间
        public int time;
        //次数限制
        public int count;
        //倍率
        public int rate;
        //额外奖励随机权重 最低多少
        public int extraMin;
        //额外奖励 随机权重 最大多少
        public int extraMax;
        //类型对应前端模块
        public int gameType;
        //对应布置表，对应小游戏UI名字释放母体
        public uint gameId;
        //清理类型（玩法的区分）
        public int clearType;
        //固定奖励
        public ActivityItemList specialAward;
        //基础奖励
        public ActivityItemList baseAward;
        //额外奖励
        public ActivityItemList extraAward;
        //额外奖励权重
        public int weight;
        //是否显示排行榜
        public bool rankShow;
        //积分上限
        public int pointMax;

        /// <summary>
        /// Slot 1 is always 0 here, whatever _limit is. For example, _limit 5 gives {5, 0}.
        /// </summary>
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
    }
}
