/*
 * Patches the doctor-lab reward row and its info object. RefreshIcon fills a pooled list of icons
 * from a definition's awards, and award events later update the got state of the matching normal
 * or super icons. RefreshUI adds a mask over the super rewards while the meal is not open, using
 * IsOpenMeal on the info object.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Mount;
using wxb;
using static ClassPrivateTool;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityDoctorLabRewardShowItem))]
    class HotActivityDoctorLabRewardShowItem
    {
        static wxb.Hotfix __Hotfix_RefreshIcon;
        static wxb.Hotfix __Hotfix_RefreshUI;

        /// <summary>
        /// The empty body means claiming from an icon does nothing here. RefreshIcon passes this
        /// method to the icons as their callback.
        /// </summary>
        [ReplaceFunction]
        static void OnReceiveAward(ActivityDoctorLabRewardShowItem item, bool isSuper)
        {
        }

        [ReplaceFunction]
        static void OnGetActivityAwardEvent(ActivityDoctorLabRewardShowItem item, uint id, uint subId, string type)
        {
            var data = item.Info;
            // Events for other activities or types are ignored. The normal and super rows are
            // checked separately, so one event updates both when their subIds are equal.
            if (id == data.activity.id && type == data.activity.definition.type)
            {
                if (data.normalDef.subId == subId)
                {
                    bool isGot = ActivityManager.IsGetAwardOver(data.normalDef);
                    List<ActivityDoctorLabRewardIcon> _normalIconList = GetPrivateField(item, "_normalIconList") as List<ActivityDoctorLabRewardIcon>;
                    for (int i = 0; i < _normalIconList.Count; i++)
                    {
                        _normalIconList[i].SetGotState(isGot);
                    }
                }

                if (data.superDef.subId == subId)
                {
                    bool isGot = ActivityManager.IsGetAwardOver(data.superDef);
                    List<ActivityDoctorLabRewardIcon> _superIconList = GetPrivateField(item, "_superIconList") as List<ActivityDoctorLabRewardIcon>;
                    for (int i = 0; i < _superIconList.Count; i++)
                    {
                        _superIconList[i].SetGotState(isGot);
                    }
                }
            }
        }

        [ReplaceFunction]
        static void RefreshIcon(ActivityDoctorLabRewardShowItem item, UIGrid grid, List<ActivityDoctorLabRewardIcon> list, ActivityDoctorLabDefinition def, bool isSuper)
        {
            // The unlock state and got state are computed once and applied to every icon of this
            // definition.
            bool isUnlock = isSuper ? item.Info.IsSuperUnlock() : item.Info.IsUnlock();
            bool isGotAward = ActivityManager.IsGetAwardOver(def);

            List<Dalnoro.Defined.AwardInfoDefinition> awards = def.itemList.list;
            for (int i = 0; i < awards.Count; i++)
            {
                ActivityDoctorLabRewardIcon icon = null;
                // Pooled icons are reused first and new ones are created only for extra awards.
                // For example, 3 awards with a pool of 1 create 2 icons, while a pool of 5 reuses
                // 3 and hides 2.
                if (i < list.Count)
                {
                    list[i].gameObject.SetActive(true);
                    icon = list[i];
                }
                else
                {
                    icon = NGUITools.AddChild(grid.gameObject, item.GetComponent<PrefabMount>().GetGameObject("ActivityDoctorLabRewardIcon")).GetComponent<ActivityDoctorLabRewardIcon>();
                    // New icons inherit the preview flag, which makes SetGotState and SetOpenState
                    // skip their visuals.
                    icon.isPreview = item.isPreview;
                    list.Add(icon);
                }

                // Builds a delegate bound to this item's OnReceiveAward.
                System.Action<bool> cb = GetDelegate(typeof(System.Action<bool>), "OnReceiveAward", item.GetType(), item) as System.Action<bool>;
                icon.gameObject.SetActive(true);
                icon.Init(awards[i], isSuper, cb);
                icon.SetOpenState(isUnlock);
                icon.SetGotState(isGotAward);
            }

            // Surplus icons are hidden, not destroyed, so they remain in the pool for later
            // refreshes.
            for (int i = awards.Count; i < list.Count; i++)
            {
                list[i].gameObject.SetActive(false);
            }
            grid.repositionNow = true;
        }

        [ReplaceFunction]
        static void RefreshUI(ActivityDoctorLabRewardShowItem item)
        {
            __Hotfix_RefreshUI.Invoke(item);
            Transform supperMask = item.transform.Find("SuperMask/Sprite");
            if (supperMask != null && item.Info != null)
            {
                // The mask is visible while the meal is not open.
                supperMask.gameObject.SetActive(!item.Info.IsOpenMeal());
            }
        }
    }

    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityDoctorLabRewardShowItemInfo))]
    class HotActivityDoctorLabRewardShowItemInfo
    {
        [ReplaceFunction]
        public static bool IsOpenMeal(ActivityDoctorLabRewardShowItemInfo itemInfo)
        {
            // The one-based "group" value becomes an index. The method returns true when the
            // activation value from GetMealParam reaches MEAL_NORMAL.
            int group = StringExtend.ToInt32(itemInfo.superDef.passHotData["group"]) - 1;
            int activation;
            HotActivityDoctorLabData.GetMealParam(itemInfo.activity.id, group, out activation);
            return activation >= ActivityDoctorLabData.MEAL_NORMAL;
        }
    }
}
