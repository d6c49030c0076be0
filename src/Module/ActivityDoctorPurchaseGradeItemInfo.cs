/*
 * Holds one upgrade offer row for the doctor lab purchase panel: the level gain, the current and
 * original prices, the remaining purchase count and the award and activity ids. The level
 * properties combine the gain with the lab's current level, and the discount compares the two
 * prices.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class ActivityDoctorPurchaseGradeItemInfo
    {
        public uint upLevel;
        public int price;
        public int srcPrice;
        public int limitNum;
        public int index;
        public uint awardId;
        public uint activityId;


        public uint TargetLevel
        {
            get { return ActivityManager.activityDoctorLabHandler.GetDoctorLabData(activityId).level + upLevel; }
        }
        
        public uint ToLevel
        {
            get
            {
                // The current lab data is fetched on every read. TargetLevel is not clamped, but
                // this value is capped at the definition's maxLevel.
                var data = ActivityManager.activityDoctorLabHandler.GetDoctorLabData(activityId);
                var level = data.level + upLevel;
                return level >= data.def.maxLevel ? data.def.maxLevel : level;
            }
        }
        
        /// <summary>
        /// Truncates to two decimals, not rounds. For example, price 2 and srcPrice 3 give 66.6
        /// percent, cut to 66, so 0.66. A srcPrice of 0 or less gives 1.
        /// </summary>
        public float discount { get { return srcPrice <= 0 ? 1 : (int) ((price + 0f)/srcPrice*100)/100f; } }

    }
}
