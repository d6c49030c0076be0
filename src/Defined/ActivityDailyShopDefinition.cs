/*
 * Holds one daily-shop entry with display fields, a day and an award list; GetLimit reports {1,
 * 1}.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    /// <summary>
    /// 每日商店
    /// </summary>
    public class ActivityDailyShopDefinition : BaseChildActivityDefinition
    {
        //生效类型0:当日 1:次日
        public uint type;
        //图标模型
        public uint iconId;
        //是否展示角标
        public bool flagShow;
        public string awardDes;
        public uint awardId;
        //返利角标文字
        public string RebateDes;
        public uint day;
        public ActivityItemList getAwards;

        public override int[] GetLimit()
        {
            _limitParams[0] = 1;
            _limitParams[1] = 1;
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            // Delegates to getAwards, so an entry without a list never matches; otherwise
            // ActivityItemList decides by type and id.
            return getAwards != null && getAwards.IsHaveAward(type,id);
        }
    }
}
