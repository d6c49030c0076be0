/*
 * Holds a daily top-up sub-activity's pay amount, award list, mail id and tran value. A configured
 * limit of 0 is reported as one use, and IsHaveAward answers true for any item.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    /// <summary>
    /// 每日充值活动
    /// </summary>
    public class ActivityDailyPayDefinition : BaseChildActivityDefinition
    {
        public int payNum;
        public ActivityItemList getAwards;
        public uint mailId;
        public uint tran;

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
    }
}
