using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    /// <summary>
    /// One row of the server pile-prize shop: a group of pile-prize steps, the shop pack bought
    /// for it and the player's progress on the activity.
    /// </summary>
    public class ActivitySeverPileShopItemInfo
    {
        public uint group;
        public ActivityInfo activityInfo;
        public ActivitySeverPilePrizeInfo info;
        public List<ActivitySeverPilePrizeDefinition> list = new List<ActivitySeverPilePrizeDefinition>();
        public ActivityShopDefinition shopDef;
        public ActivityInfo shopInfo;
    }
}
