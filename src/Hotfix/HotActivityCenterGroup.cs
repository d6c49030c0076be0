/*
 * Replaces methods of ActivityCenterGroup. SetCenterType adds a notify badge per toggle and shows
 * only toggles whose id has activities. It then picks the tab to open and passes it to
 * OnSelectChanged. OnSelectChanged syncs toggle selection, rebuilds the group through Init and
 * shows the matching Top header. GridOper reorders showPanelList by the priority stored in each
 * definition's passHotData before invoking its hook.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Dalnoro;
using Dalnoro.Defined;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;
using System.Linq;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Module.ActivityCenterGroup))]
    public class HotActivityCenterGroup
    {
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_GridOper;

        [ReplaceFunction]
        public static void Awake(Module.ActivityCenterGroup source)
        {
            __Hotfix_Awake.Invoke(source);
            // Set after the hook runs, so the addOrder of 10 is the one that stays on the scroll
            // panel.
            source.scrollPanel.GetComponent<UIPanel>().addOrder = 10;
        }

        [ReplaceFunction]
        static void GridOper(Module.ActivityCenterGroup group, UIGrid grid)
        {
            // Works on a copy so the list can be cleared and refilled by insertion. An entry with
            // a priority goes before the first placed entry with a larger priority, and all others
            // are appended. For example, A(5), B(none), C(3) gives C, A, B, while A(5), B(none),
            // C(7) gives A, B, C because B is skipped in comparisons. The strict less-than keeps
            // equal priorities in input order.
            List<App.Activity.ActivityInfo> panelList = new List<App.Activity.ActivityInfo>(group.showPanelList);

            group.showPanelList.Clear();

            if (panelList != null && panelList.Count > 0)
            {
                for (int i = 0; i < panelList.Count; i++)
                {
                    App.Activity.ActivityInfo info = panelList[i];
                    int index = group.showPanelList.Count;
                    string priority;
                    if (info != null && info.definition != null &&
                        info.definition.passHotData.TryGetValue("priority", out priority) &&
                        !string.IsNullOrEmpty(priority))
                    {
                        for (int j = 0; j <= group.showPanelList.Count - 1; j++)
                        {
                            App.Activity.ActivityInfo activityInfo = group.showPanelList[j];
                            string otherPriority;
                            if (activityInfo != null && activityInfo.definition != null &&
                                activityInfo.definition.passHotData.TryGetValue("priority", out otherPriority) &&
                                !string.IsNullOrEmpty(otherPriority) && priority.ToInt32() < otherPriority.ToInt32())
                            {
                                index = j;
                                break;
                            }
                        }
                    }

                    if (index >= group.showPanelList.Count)
                    {
                        group.showPanelList.Add(info);
                    }
                    else
                    {
                        group.showPanelList.Insert(index, info);
                    }
                }
            }

            __Hotfix_GridOper.Invoke(group, grid);
        }


        [ReplaceFunction]
        static void SetCenterType(Module.ActivityCenterGroup group, Enums.CenterType selectType, uint selectId,
            params byte[] ids)
        {
            // Set before OnSelectChanged, so selectId and selectActivityInfo are reset only when
            // the opened tab differs from selectType.
            group.centerType = selectType;

            AddNotify(group, ids);

            byte firstEnableActivityId = 0;

            App.Activity.ActivityManager.CheckCompleteHide();
            List<App.Activity.ActivityInfo> _tempActivityList = new List<App.Activity.ActivityInfo>();

            // Toggles beyond ids.Length or without activities are hidden. The opened tab is the
            // first shown id unless selectType's id is shown: ids 2, 3, 5 with 2 and 3 populated
            // and selectType 3 opens 3. If no toggle is shown, 0 is passed on.
            for (int i = 0; i < group.toggles.Count; ++i)
            {
                _tempActivityList.Clear();
                if (i < ids.Length)
                {
                    App.Activity.ActivityManager.InsertActivityInfo(_tempActivityList, (Enums.CenterType)ids[i]);
                    if (_tempActivityList.Count > 0)
                    {
                        group.toggles[i].Init((Enums.CenterType)ids[i], Enums.CenterType.GetNotifyType((Enums.CenterType)ids[i]));
                        group.toggles[i].gameObject.SetActive(true);
                        if (firstEnableActivityId == 0 || ids[i] == (byte)selectType)
                            firstEnableActivityId = ids[i];
                    }
                    else
                        group.toggles[i].gameObject.SetActive(false);
                }
                else
                    group.toggles[i].gameObject.SetActive(false);
            }
            
            // With isHideTab set and GetTanNum returning 1, every toggle is hidden, but a tab is
            // still opened below.
            if (group.isHideTab && (int)group.CallPrivateMethod("GetTanNum") == 1)
            {
                for (int i = 0; i < group.toggles.Count; ++i)
                    group.toggles[i].gameObject.SetActive(false);
            }

            group.selectId = selectId;
            group.CallPrivateMethod("OnSelectChanged", (Enums.CenterType)firstEnableActivityId);
        }

        [ReplaceFunction]
        static void OnSelectChanged(Module.ActivityCenterGroup group, Enums.CenterType type)
        {
            // Switching type drops the old selection before Init runs.
            if (group.centerType != type)
            {
                group.centerType = type;
                group.selectId = 0;
                group.selectActivityInfo = null;
            }

            for (int i = 0; i < group.toggles.Count; ++i)
            {
                group.toggles[i].selected = group.toggles[i].centerType == group.centerType;
            }

            // The previous tab item is hidden and forgotten before Init rebuilds the group.
            if (group.lastTabItem != null)
            {
                group.lastTabItem.Hide();
                group.lastTabItem = null;
            }

            group.Init();

            // All Top children are hidden, and then one header is shown: WonderfulActivities for
            // ActivityType2 and TimeActivitys for every other type. A header that is missing is
            // skipped.
            NGUITools.SetActiveChildren(group.transform.Find("Top").gameObject, false);
            if ((byte)type == (byte)Enums.CenterType.ActivityType1)
            {
                Transform t = group.transform.Find("Top/TimeActivitys");
                if (t != null)
                    t.gameObject.SetActive(true);
            }
            else if ((byte)type == (byte)Enums.CenterType.ActivityType3)
            {
                Transform t = group.transform.Find("Top/TimeActivitys");
                if (t != null)
                    t.gameObject.SetActive(true);
            }
            else if ((byte)type == (byte)Enums.CenterType.ActivityType2)
            {
                Transform t = group.transform.Find("Top/WonderfulActivities");
                if (t != null)
                    t.gameObject.SetActive(true);
            }
            else
            {
                Transform t = group.transform.Find("Top/TimeActivitys");
                if (t != null)
                    t.gameObject.SetActive(true);
            }
        }


        /// <summary>
        /// Shows one NotifyRoundTip widget per toggle that has an id, named CenterTypeNotify plus
        /// the index, offset 40 by 40, with the type from HotfixCenterType.GetNotify; null ids show
        /// nothing.
        /// </summary>
        public static void AddNotify(Module.ActivityCenterGroup group, byte[] ids)
        {
            if (ids != null)
            {
                List<Module.ActivityCenterBar> bars = group.toggles;
                for (int i = 0; i < bars.Count; i++)
                {
                    if (i < ids.Length)
                    {
                        App.Notify.NotifyInfo ni = new App.Notify.NotifyInfo();
                        ni.attachObject = bars[i].gameObject;
                        ni.type = HotfixCenterType.GetNotify((Enums.CenterType)ids[i]);
                        ni.offsetX = 40;
                        ni.offsetY = 40;
                        App.UI.UIManager.ShowWidget("NotifyRoundTip", "CenterTypeNotify" + i.ToString(), ni);
                    }
                }
            }
        }

         
    }
}
