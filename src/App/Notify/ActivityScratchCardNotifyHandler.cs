/*
 * Lights a red point for an open scratch-card group when the player holds enough of the cost item
 * for its first child card. Init subscribes to item count changes and Destroy removes that
 * subscription. Each change triggers one refresh with id 0 if at least one scratch-card group
 * activity is listed, whichever item changed.
 */
using System;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    /// <summary>
    /// 刮刮卡活动
    /// </summary>
    public class ActivityScratchCardNotifyHandler : ActivityNotifyHandle
    {
        public ActivityScratchCardNotifyHandler(int type) : base(type) { }

        public override void Reset()
        {
            base.Reset();
        }

        public override void Init()
        {
            base.Init();
            ItemManager.OnCountChange += OnItemCountChange;
        }

        public void OnItemCountChange(uint id, long count)
        {
            // The loop body returns on its first pass, so it only checks that the list is
            // non-empty; an empty list dispatches nothing.
            foreach (ActivityInfo activity in ActivityManager.GetActivityListByType(HotfixActivityType.scratchCardGroup, true))
            {
                DispatchNotifyWithId(0); return;
            }
        }
        public override void Destroy()
        {
            base.Destroy();
            ItemManager.OnCountChange -= OnItemCountChange;
        }

        public override int GetCountById(object id)
        {
            ActivityInfo activityInfo = ActivityManager.GetActivityInfo(Convert.ToUInt32(id));
            if (activityInfo == null)
                return 0;
            if ((HotfixActivityOpenState)ActivityManager.GetActivityOpenState(activityInfo) != HotfixActivityOpenState.open)
                return 0;
            if (activityInfo.definition.type == HotfixActivityType.scratchCardGroup)
            {
                if (activityInfo.definition.childList != null && activityInfo.definition.childList.Count > 0)
                {
                    ActivityScratchCardDefinition childDefinition = activityInfo.definition.childList[0] as ActivityScratchCardDefinition;
                    // Only cost type 5 is checked, and holding exactly costNum is enough: a cost
                    // of 3 with 3 owned returns 1.
                    if (childDefinition != null && childDefinition.costType == 5 && ItemManager.GetItemCount(childDefinition.costId) >= childDefinition.costNum)
                        return 1;
                }
                else
                {
                    // A group with no child definitions logs an error and counts as 0.
                    UnityEngine.Debug.LogError("未找到活动 activityInfo" + activityInfo.id + "的子活动");
                }
            }
            return 0;
        }
    }
}
