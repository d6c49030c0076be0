/*
 * Lists every pile-prize task belonging to the activities related to a lucky-draw activity, each
 * as a GoToItem row inside a scroll view. Init collects the tasks from each related activity in
 * relationIds order, and ShowItemList turns them into rows, reusing the rows it already has. Other
 * activity types, or a null argument, leave the earlier rows as they were.
 */
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    class GoToPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Pool of rows created so far; it only grows, and rows beyond the current data are hidden
        /// rather than destroyed.
        /// </summary>
        private List<GoToItem> goToItems = new List<GoToItem>();
        private List<PilePrizeInfo> _pilePrizeInfos = new List<PilePrizeInfo>();
        private UIScrollView _sv;
        private UIGrid _grid;
        private GameObject ItemPrefab;
        public override void Awake()
        {
            PrefabMount mount = transform.GetComponent<PrefabMount>();
            _grid = transform.Find("GetWayList/ScrollView/Grid").GetComponent<UIGrid>();
            _sv = transform.Find("GetWayList/ScrollView").GetComponent<UIScrollView>();
            ItemPrefab = mount.GetGameObject("GoToItem");
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj != null)
            {
                ActivityInfo info = obj as ActivityInfo;
                if (info != null)
                {
                    ActivityDefinition definition = info.definition;
                    if (definition.type == Enums.HotfixActivityType.LuckDraw)
                    {
                        // The list is cleared only for the lucky-draw case, so each such Init
                        // replaces the previous contents instead of appending to them.
                        _pilePrizeInfos.Clear();
                        if (definition.relationIds != null && definition.relationIds.Length > 0)
                        {
                            foreach (var relationId in definition.relationIds)
                            {
                                ActivityInfo relationInfo = ActivityManager.GetActivityInfo(relationId);
                                List<PilePrizeInfo> relationPilePrizeInfos = ActivityManager.activityPilePrizeHandler.GetListById(relationInfo);
                                for (int i = 0; i < relationPilePrizeInfos.Count; i++)
                                {
                                    _pilePrizeInfos.Add(relationPilePrizeInfos[i]);
                                }
                            }
                        }
                        ShowItemList(_pilePrizeInfos);
                    }
                }
            }
        }

        /// <summary>
        /// Reuses pooled rows by index and creates more only when the data is longer. For example,
        /// with 3 pooled rows and 5 tasks, rows 0 to 2 are reused and 2 are created; a later call
        /// with 2 tasks reuses 2 and hides the other 3.
        /// </summary>
        public void ShowItemList(List<PilePrizeInfo> pilePrizeInfos)
        {
            int index = 0;
            index = 0;
            for (; index < pilePrizeInfos.Count; index++)
            {
                GoToItem item;
                if (index < goToItems.Count)
                {
                    item = goToItems[index];
                }
                else
                {
                    // New rows are cloned from the mounted prefab under the grid, given a
                    // HotfixItem if the prefab lacks one, and bound to the GoToItem hotfix class,
                    // whose panel is then used as the row.
                    GameObject go = UnityEngine.Object.Instantiate(ItemPrefab, _grid.transform);
                    HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
                    if(hotfixItem==null)
                    {
                        hotfixItem = go.AddComponent<HotfixItem>();
                    }
                    hotfixItem.InitWithHotfixName("GoToItem");
                  
                    item = hotfixItem.panel as GoToItem;
                    goToItems.Add(item);
                }
                item.gameObject.SetActive(true);
                item.Init(pilePrizeInfos[index]);
            }
            for (; index < goToItems.Count; index++)
            {
                goToItems[index].gameObject.SetActive(false);
            }
            // The grid is repositioned after all rows are shown or hidden, then the scroll view is
            // reset to its start.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnClose(GameObject button)
        {
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }
    }
}
