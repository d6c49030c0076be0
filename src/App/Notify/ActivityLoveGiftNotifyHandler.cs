/*
 * Shows a dot on a love-gift activity while it is shown and the player holds at least the required
 * number of its cost item. GetCountById records each cost item id in costList, and OnCountChange
 * refreshes id 0 only for those items. Item changes are therefore ignored until the count has been
 * queried.
 */
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.App.Notify;
using Dalnoro.App.Quest;

namespace Dalnoro.App.Notify
{
    public class ActivityLoveGiftNotifyHandler : MultiNotifyHandle
    {
        /// <summary>
        /// Cleared on Init and Destroy and filled lazily by GetCountById, without duplicates.
        /// </summary>
        public List<uint> costList = new List<uint>();
        public ActivityLoveGiftNotifyHandler(int type) : base(type) { }

        public override void Init()
        {
            base.Init();
            this.costList.Clear();
            ItemManager.OnCountChange -= this.OnCountChange;
            ItemManager.OnCountChange += this.OnCountChange;
        }

        private void OnCountChange(uint id, long arg2)
        {
            if (this.costList.Contains(id))
            {
                this.DispatchNotifyWithId(0);
            }
        }


        public override void Destroy()
        {
            base.Destroy();
            this.costList.Clear();
            ItemManager.OnCountChange -= this.OnCountChange;
        }

        /// <summary>
        /// Null or unparsable input gives 0, which GetCountById treats as no activity.
        /// </summary>
        uint GetUint(object id)
        {
            if (id == null) return 0;
            uint result = 0;
            System.UInt32.TryParse(id.ToString(), out result);
            return result;
        }
        public override int GetCountById(object id)
        {
            var groupId = GetUint(id);
            if (groupId == 0)
            {
                return 0;
            }
            var info = ActivityManager.GetActivityInfo(groupId);
            if (info == null)
            {
                return 0;
            }
            // Uses the show state rather than the open state, so the dot follows whether the
            // activity is displayed.
            if (ActivityManager.IsShowActivity(info) == Enums.ActivityShowState.Show)
            {
                var data = HotfixActivityManager.activityLoveGiftHandler.GetInfo(info);
                if (data != null)
                {
                    if (!costList.Contains(data.costId))
                    {
                        costList.Add(data.costId);
                    }
                    //数量足够可以领取
                    if (ItemManager.GetItemCount(data.costId) >= data.costNum)
                    {
                        // The comparison is inclusive: with costNum 10, holding exactly 10 items
                        // gives 1 and holding 9 gives 0.
                        return 1;
                    }
                }

            }

            return 0;
        }
    }
}
