/*
 * Shows a dot on a grain activity when planting is possible and the player owns a seed item, or,
 * when planting is not possible, when any stage reward can be received. A general activity state
 * change refreshes id 0. Service pushes, joins and award claims refresh the specific activity id;
 * the push and award paths first check that the stored definition type is grain. Init and Destroy
 * add and remove the same four handlers.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    public class ActivityGrainNotifyHandler : MultiNotifyHandle
    {
        public ActivityGrainNotifyHandler(int type) : base(type)
        {
        }

        public override void Init()
        {
            base.Init();
            ActivityManager.OnActivityStateChange += OnActivityStateChange;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnActivityStateChange -= OnActivityStateChange;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        private void OnActivityStateChange()
        {
            DispatchNotifyWithId(0);
        }

        /// <summary>
        /// flag is not used; the activity must be known locally and be of grain type before a
        /// refresh is sent.
        /// </summary>
        private void OnServicePushActivityChange(uint id, bool flag)
        {
            var info = ActivityManager.GetActivityInfo(id);
            if (info != null && info.definition.type == HotfixActivityType.Grain)
            {
                DispatchNotifyWithId(id);
            }
        }

        private void OnJoinActivityEvent(uint id, uint step, string type, int? param)
        {
            if (type == HotfixActivityType.Grain)
            {
                DispatchNotifyWithId(id);
            }
        }

        /// <summary>
        /// The type argument is not used here; the type is read from the stored activity definition
        /// instead.
        /// </summary>
        private void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            var info = ActivityManager.GetActivityInfo(id);
            if (info != null && info.definition.type == HotfixActivityType.Grain)
            {
                DispatchNotifyWithId(id);
            }
        }

        /// <summary>
        /// Null or unparsable ids give 0; a boxed uint or a numeric string such as "17" gives 17.
        /// </summary>
        private uint GetUint(object id)
        {
            if (id == null) return 0;
            uint result = 0;
            System.UInt32.TryParse(id.ToString(), out result);
            return result;
        }

        public override int GetCountById(object id)
        {
            var activityId = GetUint(id);
            if (activityId > 0)
            {
                var data = HotfixActivityManager.activityGrainHandler.GetData(activityId);
                if (data != null)
                {
                    // The two branches are exclusive. While planting is possible, only owned items
                    // from flowerSubList count; stage rewards are checked only when planting is
                    // not possible.
                    if (data.IsCanPlant())
                    {
                        for (int i = 0; i < data.flowerSubList.Count; i++)
                        {
                            if (ItemManager.GetItemCount(data.flowerSubList[i].itemId) > 0)
                            {
                                return 1;
                            }
                        }
                    }
                    else
                    {
                        // Each child entry's subId is asked whether its reward can be received,
                        // and the first yes returns 1.
                        List<BaseChildActivityDefinition> childList = data.info.definition.childList;
                        for (int index = 0; index < childList.Count; index++)
                        {
                            if (data.IsCanReceive(childList[index].subId))
                            {
                                return 1;
                            }
                        }
                    }
                }

            }
            return 0;
        }
    }
}
