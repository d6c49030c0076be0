/*
 * Patches the doctor-lab notify handle so that it counts claimable rewards and reacts when
 * pile-prize targets are reached. Init marks the handle open, runs the original through the
 * __Hotfix_Init handle, and adds the handle to a static list. The first handle in the list
 * subscribes OnTargetComplete to the pile-prize handler, and Destroy unsubscribes it once the list
 * is empty. While subscribed, each claimable target makes every listed handle run its private
 * TryDispatch with the target id. GetCountById builds the count from the lab's own level rewards
 * plus the claimable entries of related activities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.Quest;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityDoctorLabNotifyHandle))]
    class HotActivityDoctorLabNotifyHandle
    {
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_Destroy;

        /// <summary>
        /// Holds the live handles. It is shared by all instances, so one event subscription serves
        /// every handle.
        /// </summary>
        static List<ActivityDoctorLabNotifyHandle> _list = new List<ActivityDoctorLabNotifyHandle>();

        [ReplaceFunction]
        static void Init(ActivityDoctorLabNotifyHandle source)
        {
            // This sets the field declared on the ActivityNotifyHandle base type, and it is set
            // before the original Init runs.
            ClassPrivateTool.SetPrivateField(source, "isOpen", true, typeof(ActivityNotifyHandle));

            __Hotfix_Init.Invoke(source);
            _list.Add(source);

            if (_list.Count == 1)
            {
                // Removing the delegate before adding it keeps a single subscription, even if the
                // handler already holds this delegate.
                ActivityManager.activityPilePrizeHandler.OnTargetReach -= OnTargetComplete;
                ActivityManager.activityPilePrizeHandler.OnTargetReach += OnTargetComplete;
            }
        }

        [ReplaceFunction]
        static void Destroy(ActivityDoctorLabNotifyHandle source)
        {
            __Hotfix_Destroy.Invoke(source);
            // A source that was never registered is left alone, but it still reaches the
            // empty-list check below.
            if (_list.Contains(source))
            {
                _list.Remove(source);
            }

            // Only the destroy that empties the list drops the subscription, so the remaining
            // handles keep receiving targets.
            if (_list.Count == 0)
            {
                ActivityManager.activityPilePrizeHandler.OnTargetReach -= OnTargetComplete;
            }
        }

        static void OnTargetComplete(PilePrizeInfo info)
        {
            // Targets that cannot be claimed are ignored.
            if (info.CanGetAward && _list.Count > 0)
            {
                for (int i = 0; i < _list.Count; i++)
                {
                    ClassPrivateTool.CallPrivateMethod(_list[i], "TryDispatch", info.Id);
                }
            }
        }

        /// <summary>
        /// 获取可领取数量
        /// </summary>
        [ReplaceFunction]
        public static int GetCountById(ActivityDoctorLabNotifyHandle handler, object id)
        {
            // Any id that is not a boxed uint yields 0.
            if (id == null || !(id is uint)) return 0;

            uint activityId = (uint)id;
            ActivityInfo parent = ActivityManager.GetActivityInfo(activityId);
            if (parent.definition.type != "doctor")
                return 0;

            ActivityDoctorLabData data = ActivityManager.activityDoctorLabHandler.GetDoctorLabData(activityId);
            if (data == null) return 0;

            int canGetCount = 0;
            //Activation标记为激活成功,等级标记为正相关
            var defList = parent.definition.childList;
            string seq = ActivityRewardShowUtil.GetSequence(parent).ToString();
            bool isActivation = HotActivityDoctorLabHandler.IsActivationGroup1(parent.id);
            // This loop adds at most 1, because counting any reward breaks out of the loop.
            for (int i = 0; i < defList.Count; i++)
            {
                ActivityDoctorLabDefinition def = defList[i] as ActivityDoctorLabDefinition;
                if (def.level <= data.level)
                {
                    if (ActivityRewardShowUtil.IsEqualSequce(seq, def.passHotData) == false)
                        continue;

                    // The passHotData "group" value is one-based, so "1" becomes extension index
                    // 0. A missing extension or too low a VIP level skips the reward.
                    int group = StringExtend.ToInt32(defList[i].passHotData["group"]) - 1;
                    ActivityDoctorLabSymDefinition symDef = HotActivityExtendDefined.GetDoctorLabExtendDef(parent.id, group);
                    if (symDef == null || UserManager.vipLevel < symDef.VipLvl)
                        continue;

                    if (ActivityManager.IsGetAwardOver(parent, def) == false && def.itemList.list.Count > 0)
                    {
                        // actType 1 counts unconditionally, actType 2 needs meal at or above
                        // MEAL_NORMAL, and actType 3 needs the activation group.
                        if (def.actType == 1)
                        {
                            canGetCount += 1;                            
                            break;
                        }
                        else if (def.actType == 2 && data.meal >= ActivityDoctorLabData.MEAL_NORMAL)
                        {
                            canGetCount += 1;                            
                            break;
                        }
                        else if (def.actType == 3 && isActivation == true)
                        {
                            canGetCount += 1;                            
                            break;
                        }
                    }
                }
                else if (isActivation == false && data.meal < ActivityDoctorLabData.MEAL_NORMAL)
                {
                    // This is reached only for a level above data.level. Without activation and
                    // below MEAL_NORMAL, the scan stops at the first such level.
                    break;
                }

            }

            // At max level the method returns 0, discarding any reward counted above and skipping
            // related activities.
            if (data.def != null && data.level >= data.def.maxLevel)
                return 0;

            uint[] ids = parent.definition.relationIds;
            for (int i = 0; ids != null && i < ids.Length; i++)
            {
                ActivityInfo info = ActivityManager.GetActivityInfo(ids[i]);
                var childRedList = ActivityManager.activityPilePrizeHandler.GetListById(info);
                if (childRedList != null && childRedList.Count > 0)
                {
                    // Each related activity adds its entries that can be claimed and are not
                    // already claimed. For example, 1 from the loop plus related activities with 2
                    // and 1 entries gives 4.
                    canGetCount += childRedList.FindAll(x => { return x.CanGetAward && !ActivityManager.IsGetAwardOver(info, x.Definition); }).Count;
                }

            }

            return canGetCount;
        }
    }
}
