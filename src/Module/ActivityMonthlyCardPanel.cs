/*
 * Activity panel listing every "card" type activity in a horizontal grid. Awake takes the item
 * prefab and places the scroll view's panel one depth above its parent with addOrder 2. Init
 * fetches and sorts the card list, fills or reuses one ActivityMonthlyCardItem per card and hides
 * the leftovers. It then centers the row when it fits the view and left-aligns it otherwise.
 * _items persists across Init calls so items are reused.
 */
namespace Dalnoro.Module
{
    using Dalnoro.App.Activity;
    using Dalnoro.App.Misc;
    using Dalnoro.Defined;
    using Dalnoro.Enums;
    using Dalnoro.Hotfix;
    using Dalnoro.Mount;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class ActivityMonthlyCardPanel : IGameHotFixActivityPanelInterface
    {
        private List<ActivityMonthlyCardItem> _items = new List<ActivityMonthlyCardItem>();
        private GameObject _itemPrefab;
        private UIScrollView _scrollView;
        private UIGrid _grid;
        private DateTime _lastPayTime;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            PrefabMount prefabMount = base.transform.GetComponent<PrefabMount>();
            this._itemPrefab = prefabMount.GetGameObject("ActivityMonthlyCardItem");
            this._scrollView = base.transform.Find("Scroll View").GetComponent<UIScrollView>();
            if (base.transform.GetComponentInParent<UIPanel>() != null)
            {
                this._scrollView.GetComponent<UIPanel>().depth = base.transform.GetComponentInParent<UIPanel>().depth + 1;
            }
            this._scrollView.GetComponent<UIPanel>().addOrder = 2;
            this._grid = this._scrollView.transform.Find("Grid").GetComponent<UIGrid>();
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }


        public override void Init(ActivityInfo info)
        {
            // The list comes from ActivityManager by type; the info argument is not read.
            List<ActivityInfo> activityListByType = ActivityManager.GetActivityListByType("card", true);
   
            // List.Sort is not stable, so cards with equal priority may come out in any order.
            activityListByType.Sort(new Comparison<ActivityInfo>(ActivityMonthlyCardPanel.CardSort));
            for (int i = 0; i < activityListByType.Count; i++)
            {
                ActivityMonthlyCardItem item = null;
                if (i < this._items.Count)
                {
                    item = this._items[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    // A HotfixItem is added when the prefab lacks one, then bound to the item
                    // class by name.
                    GameObject itemObj = NGUITools.AddChild(this._grid.gameObject, this._itemPrefab);
                    HotfixItem hotfixItem = itemObj.GetComponent<HotfixItem>();
                    if (hotfixItem == null)
                    {
                        hotfixItem = itemObj.AddComponent<HotfixItem>();
                    }
                    hotfixItem.InitWithHotfixName(typeof(ActivityMonthlyCardItem).Name);
                    item = hotfixItem.panel as ActivityMonthlyCardItem;
                    this._items.Add(item);
                    // The texture index is set only when an item is created, so a reused item
                    // keeps the one from its creation.
                    item.SetTexture(i);
                }
                item.Init(activityListByType[i]);
            }
            for (int j = activityListByType.Count; j < this._items.Count; j++)
            {
                this._items[j].gameObject.SetActive(false);
            }
            // With 4 cards, a cell width of 300 and a view width of 1000, 1200 is at least 1000,
            // so the row is left-aligned and scrolls from the first card. With 3 cards, 900 is
            // less than 1000, so the row is centered.
            if ((activityListByType.Count * this._grid.cellWidth) >= this._scrollView.GetComponent<UIPanel>().GetViewSize().x)
            {
                this._grid.pivot = UIWidget.Pivot.Left;
                this._scrollView.contentPivot = UIWidget.Pivot.Left;
            }
            else
            {
                this._grid.pivot = UIWidget.Pivot.Center;
                this._scrollView.contentPivot = UIWidget.Pivot.Center;
            }
            // The flag has the grid lay out its children on its next update, not at once.
            this._grid.repositionNow = true;
            this._scrollView.ResetPosition();
        }

        /// <summary>
        /// Missing or unparsable priorities count as 0, and lower values sort first. For "2"
        /// against a missing entry, 2 &gt; 0 returns 1, so the card without a priority comes first.
        /// </summary>
        private static int CardSort(ActivityInfo x, ActivityInfo y)
        {
            int xPriority = 0;
            int yPriority = 0;
            string xPriorityText = null;
            if (x.definition.passHotData.TryGetValue("priority", out xPriorityText))
            {
                int.TryParse(xPriorityText, out xPriority);
            }
            string yPriorityText = null;
            if (y.definition.passHotData.TryGetValue("priority", out yPriorityText))
            {
                int.TryParse(yPriorityText, out yPriority);
            }
            if (xPriority < yPriority)
            {
                return -1;
            }
            if (xPriority > yPriority)
            {
                return 1;
            }
            return 0;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
