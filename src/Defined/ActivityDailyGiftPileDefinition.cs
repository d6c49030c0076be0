using Qingame.Utils;

namespace Dalnoro.Defined
{
    /// <summary>
    /// 每日礼包
    /// </summary>
    public class ActivityDailyGiftPileDefinition : BaseChildActivityDefinition
    {
        //消耗类型 0元宝 1水晶
        public int type;
        //天数
        public int day;
        //奖励ID
        public uint awardId;
        //领取消耗
        //0：水晶领取 1：元宝领取 2：快捷充值领取
        public int cycle;
        public ActivityItemList getAwards;
        //原价
        public int value;
        //货币榜id
        public int group;
        //官方开服时间
        public int realDay;
        //一元购标记
        public int freeType;

        public override int[] GetLimit()
        {
            _limitParams[0] = 1;
            _limitParams[1] = 1;
            return _limitParams;
        }

        /// <summary>
        /// This entry never reports owning any reward.
        /// </summary>
        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }
    }
}
