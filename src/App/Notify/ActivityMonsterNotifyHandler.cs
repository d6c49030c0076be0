/*
 * Returns how many times the first award of a shown monster activity's first child can be afforded
 * from the player's holdings. It refreshes that activity whenever a hit succeeds for it.
 */
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.Activity;

namespace Dalnoro.App.Notify
{
    public class ActivityMonsterNotifyHandler : ActivityNotifyHandle
    {

        public ActivityMonsterNotifyHandler(int type) : base(type)
        {
        }

        public override void Init()
        {
            base.Init();
            HotfixActivityManager.activityMonsterHandler.OnHitSuccess += OnHitSuccess;
        }

        private void OnHitSuccess(uint activityId, int monsterType, int multi)
        {
            this.DispatchNotifyWithId(activityId);
        }

        public override void Destroy()
        {
            base.Destroy();
            HotfixActivityManager.activityMonsterHandler.OnHitSuccess -= OnHitSuccess;
        }

        public override int GetCountById(object id)
        {
            var activityId = GetUint(id);
            if (activityId > 0)
            {
                var info = ActivityManager.GetActivityInfo(activityId);
                if (info != null && ActivityManager.IsShowActivity(info) == ActivityShowState.Show)
                {
                    // Only the first child is read; entries with monsterType 3, or with no awards,
                    // give 0.
                    var child = info.definition.childList[0] as ActivityMonsterDefinition;
                    if (child != null && child.monsterType != 3 && child.awardList != null && child.awardList.Count > 0)
                    {
                        var award = child.awardList[0];
                        var have = Property.ItemManager.GetItemCount(award.id);
                        if (award.count != 0)
                        {
                            // have is cast to int and then divided by the award count. For
                            // example, holding 25 with an award count of 10 returns 2. A zero
                            // award count skips the division and returns 0.
                            return (int)have / award.count;
                        }
                    }
                }
            }


            return 0;
        }

    }
}
