/*
 * Replaces TaskPanel methods so the task window gains two more tabs, a friend-team panel and a
 * medal panel, beside the daily, welk and achieve sub-panels. Awake builds both extra panels on
 * child objects found by name, InitNotify pins red-dot widgets to their tabs, and OnSelectChanged
 * shows the sub-panel for the chosen tab and initializes it. Init and OnEnable hook
 * OnSelectChanging into the private tab bar and OnDisable unhooks it, so tab changes pass through
 * OnSelectChanging, which answers false for the friend-team tab while the player has no team.
 */
using UnityEngine;
using wxb;
using Dalnoro.App.UI;
using Dalnoro.App.Notify;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.App.FriendTeam;

namespace Dalnoro.Hotfix
{
    /// <inheritdoc />
    /// <summary>
    ///     热补面板
    /// </summary>
    [ReplaceType(typeof(TaskPanel))]
    [AutoInitAndRelease]
    // ReSharper disable once UnusedMember.Global
    class HotTaskPanel
    {
        /// <summary>
        /// Each __Hotfix_ field holds the original TaskPanel method that the same-named replacement
        /// stands in for; Awake, InitNotify, Init, OnEnable and OnDisable call Invoke on theirs
        /// before doing their own work.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_InitNotify;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_OnSelectChanged;

        [ReplaceFunction]
        private static void Awake(TaskPanel source)
        {
            __Hotfix_Awake.Invoke(source);
            // Set after the original Awake has run, so this mask alpha is the one left in place.
            source.maskAlpha = 0.7f;

            //添加好友小队面板
            HotfixItem friendTeamTaskItem = source.transform.Find(nameof(FriendTeamTaskPanel)).AddComponent<HotfixItem>();
            // hotfixName and InitAwake are applied only while the item has no panel yet;
            // GetFriendTeamTaskPanel later reads that panel back from this same child.
            if (friendTeamTaskItem.panel == null)
            {
                friendTeamTaskItem.hotfixName = typeof(FriendTeamTaskPanel).Name;
                friendTeamTaskItem.InitAwake();
            }

            //添加勋章面板
            TaskSubPanel friendTeamPanel = source.transform.Find("MedalSubPanel").AddComponent<TaskSubPanel>();
            // The row template comes from the TaskPanel's private _prefabMount, so the medal
            // sub-panel gets its TaskItem rows from the same mount.
            GameObject taskItem = (source.GetPrivateField("_prefabMount") as PrefabMount).GetGameObject("TaskItem");
            friendTeamPanel.TaskItem = taskItem;
            friendTeamPanel.type = (AchieveShowType)HotfixAchieveShowType.Medal;
        }

        [ReplaceFunction]
        private static void InitNotify(TaskPanel source)
        {
            __Hotfix_InitNotify.Invoke(source);
            // GetTabTarget gives the object each red dot attaches to; ShowRedNotify does nothing
            // for a null target.
            TabBar tabBar = source.GetPrivateField("_tab") as TabBar;
            ShowRedNotify(tabBar.GetTabTarget(HotfixTaskPanelFlag.FriendTeam), 10091); //好友小队
            ShowRedNotify(tabBar.GetTabTarget(HotfixTaskPanelFlag.Medal), 10096, posX: 0, posY: 0); //勋章
        }


        [ReplaceFunction]
        // ReSharper disable once RedundantNameQualifier
        public static void Init(TaskPanel source, object obj = null, bool isResume = false)
        {
            __Hotfix_Init.Invoke(source, obj, isResume);
            TabBar tabBar = source.GetPrivateField("_tab") as TabBar;
            // The same handler is added here and again in OnEnable; each first removes any
            // existing subscription, so it stays subscribed once and OnDisable removes it.
            tabBar.OnSelectChanging -= OnSelectChanging;
            tabBar.OnSelectChanging += OnSelectChanging;
            // The tab's Lock child is active exactly while HasTeam() is false; the
            // null-conditional steps skip this when the tab item or its target is missing.
            tabBar.GetTabItem(HotfixTaskPanelFlag.FriendTeam)?.target?.transform.Find("Lock").gameObject.SetActive(!FriendTeamManager.HasTeam());
        }

        [ReplaceFunction]
        private static void OnEnable(TaskPanel source)
        {
            __Hotfix_OnEnable.Invoke(source);
            TabBar tabBar = source.GetPrivateField("_tab") as TabBar;
            tabBar.OnSelectChanging -= OnSelectChanging;
            tabBar.OnSelectChanging += OnSelectChanging;
        }

        [ReplaceFunction]
        private static void OnDisable(TaskPanel source)
        {
            __Hotfix_OnDisable.Invoke(source);
            TabBar tabBar = source.GetPrivateField("_tab") as TabBar;
            // Pairs with the adds in Init and OnEnable, so a disabled panel leaves the tab bar
            // without this handler.
            tabBar.OnSelectChanging -= OnSelectChanging;
        }


        [ReplaceFunction]
        private static void OnSelectChanged(TaskPanel source, int index)
        {
            // The daily, welk and achieve panels come from private fields, the medal panel from
            // the component Awake added to MedalSubPanel, and the friend-team panel from its
            // HotfixItem.
            TaskSubPanel welk = source.GetPrivateField("_welk") as TaskSubPanel;
            TaskDailySubPanel daily = source.GetPrivateField("_daily") as TaskDailySubPanel;
            TaskSubPanel tuJian = source.GetPrivateField("_achieve") as TaskSubPanel;
            TaskSubPanel medalPanel = source.transform.Find("MedalSubPanel").GetComponent<TaskSubPanel>();
            FriendTeamTaskPanel friendTeamTaskPanel = GetFriendTeamTaskPanel(source);

            // Each branch activates one of the five sub-panels, deactivates the other four, then
            // calls Init on the shown one; an index matching none of the five flags changes
            // nothing.
            if (index == TaskPanelFlag.Daily)
            {
                daily.gameObject.SetActive(true);
                welk.gameObject.SetActive(false);
                tuJian.gameObject.SetActive(false);
                ((IGameHotFixItemInterface)friendTeamTaskPanel).gameObject.SetActive(false);
                medalPanel.gameObject.SetActive(false);
                ((TaskSubPanel)daily).Init();
            }
            else if (index == TaskPanelFlag.Welk)
            {
                welk.gameObject.SetActive(true);
                daily.gameObject.SetActive(false);
                tuJian.gameObject.SetActive(false);
                ((IGameHotFixItemInterface)friendTeamTaskPanel).gameObject.SetActive(false);
                medalPanel.gameObject.SetActive(false);
                welk.Init();
            }
            else if (index == TaskPanelFlag.Achieve)
            {
                tuJian.gameObject.SetActive(true);
                daily.gameObject.SetActive(false);
                welk.gameObject.SetActive(false);
                ((IGameHotFixItemInterface)friendTeamTaskPanel).gameObject.SetActive(false);
                medalPanel.gameObject.SetActive(false);
                tuJian.Init();
            }
            else if (index == HotfixTaskPanelFlag.FriendTeam)
            {
                tuJian.gameObject.SetActive(false);
                daily.gameObject.SetActive(false);
                welk.gameObject.SetActive(false);
                ((IGameHotFixItemInterface)friendTeamTaskPanel).gameObject.SetActive(true);
                medalPanel.gameObject.SetActive(false);
                friendTeamTaskPanel.Init(null, false);
            }
            else if (index == HotfixTaskPanelFlag.Medal)
            {
                tuJian.gameObject.SetActive(false);
                daily.gameObject.SetActive(false);
                welk.gameObject.SetActive(false);
                ((IGameHotFixItemInterface)friendTeamTaskPanel).gameObject.SetActive(false);
                medalPanel.gameObject.SetActive(true);
                medalPanel.Init();
            }
        }

        /// <summary>
        /// Shows the typeName widget pinned to target at the given offsets, keyed by "TaskPanel"
        /// plus the type, e.g. "TaskPanel10091" for the friend-team tab and "TaskPanel10096" for
        /// the medal tab, so the two red dots use different keys.
        /// </summary>
        private static void ShowRedNotify(GameObject target, int type, string typeName = "NotifyRoundTip", int posX = 0, int posY = 0)
        {
            if (target != null)
            {
                NotifyInfo notifyInfo = new NotifyInfo
                {
                    attachObject = target,
                    offsetX = posX,
                    offsetY = posY,
                    type = type
                };
                UIManager.ShowWidget(typeName, nameof(TaskPanel) + notifyInfo.type, notifyInfo);
            }
        }

        /// <summary>
        /// Returns the panel held by the HotfixItem on the FriendTeamTaskPanel child; the as-cast
        /// gives null if that panel is another type.
        /// </summary>
        private static FriendTeamTaskPanel GetFriendTeamTaskPanel(TaskPanel source)
        {
            GameObject friendTeamTaskPanel = source.transform.Find(nameof(FriendTeamTaskPanel)).gameObject;
            HotfixItem hotfix = friendTeamTaskPanel.GetComponent<HotfixItem>();
            return hotfix.panel as FriendTeamTaskPanel;
        }

        /// <summary>
        /// Answers false, after showing a floating tip, only for the friend-team index while
        /// HasTeam() is false; every other index, and the friend-team index with a team, gets true.
        /// </summary>
        private static bool OnSelectChanging(int index)
        {
            if (index == HotfixTaskPanelFlag.FriendTeam)
            {
                if (FriendTeamManager.HasTeam() == false)
                {

                    UIManager.ShowFloatTips(LangDefined.GetText("未加入小队"));
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return true;
        }
    }
}
