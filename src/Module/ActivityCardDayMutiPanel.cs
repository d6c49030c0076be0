/*
 * Lays out a row of day-card items. Init gathers this activity and its related activities that can
 * still be joined or have progress, then reuses or creates one hotfix-driven ActivityCardDayItem
 * for each and hides the surplus. The grid is left-aligned for scrolling when the cards overflow
 * the view and centered when they all fit.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Utils;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;

namespace Dalnoro.Module
{
    public class ActivityCardDayMutiPanel :IGameHotFixActivityPanelInterface
    {
        private GameObject _itemPrefab ;
        private UIScrollView _scrollView;
        private UIGrid _grid;
        /// <summary>
        /// Pool of created items, reused by index across Init calls; surplus entries are hidden,
        /// not destroyed.
        /// </summary>
        private List<ActivityCardDayItem> _items = new List<ActivityCardDayItem>();
        private DateTime _lastPayTime;
        public override void ActivityListInfoToReset(){
            
        }

        public override void Awake()
        {
            PrefabMount prefabMount = transform.GetComponent<PrefabMount>();
            _itemPrefab = prefabMount.GetGameObject("ActivityCardDayItem");
            _scrollView = transform.Find("Scroll View").GetComponent<UIScrollView>();
            // Sets the scroll view's panel one depth above the enclosing panel so the cards draw
            // over it.
            if (transform.GetComponentInParent<UIPanel>() != null)
            {
                _scrollView.GetComponent<UIPanel>().depth = transform.GetComponentInParent<UIPanel>().depth + 1;
            }
            _scrollView.GetComponent<UIPanel>().addOrder = 2;
            _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public bool IsShowActivity(ActivityInfo info)
        {
            // An activity is listed if it can still be joined or its step shows progress; e.g. one
            // that can no longer be joined but has step 2 is still shown.
            return HotActivityCardDayHandler.IsCanJoin(info)||info.step>0;
        }

        public override void Init(ActivityInfo info)
        {
            List < ActivityInfo > actInfo= new List<ActivityInfo>();
            // The main activity comes first, then related ones in relationIds order; ids with no
            // known activity are skipped.
            if (IsShowActivity(info))
            {
                actInfo.Add(info);
            }
            foreach (uint id in info.definition.relationIds)
            {
                ActivityInfo temp = ActivityManager.GetActivityInfo(id);
                if (temp != null && IsShowActivity(temp))
                {
                    actInfo.Add(temp);
                }
            }
            for (int i = 0; i < actInfo.Count; i++)
            {
                ActivityCardDayItem panel = null;
                if (i < _items.Count)
                {
                    panel = _items[i];
                    panel.gameObject.SetActive(true);
                }
                else
                {
                    // New items are built from the mounted prefab and bound to the
                    // ActivityCardDayItem hotfix class, with a HotfixItem component added if the
                    // prefab lacks one.
                    GameObject go = NGUITools.AddChild(_grid.gameObject, _itemPrefab);
                    HotfixItem hiu = go.GetComponent<HotfixItem>();
                    if (hiu == null)
                    {
                        hiu = go.AddComponent<HotfixItem>();
                    }
                    hiu.InitWithHotfixName(typeof(ActivityCardDayItem).Name);
                    panel = hiu.panel as ActivityCardDayItem;
                    _items.Add(panel);
                }
                panel.Init(actInfo[i]);
                panel.SetTexture(actInfo[i].definition.iconId);
            }
            for(int i = actInfo.Count; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }
            //根据数量显示位置
            if (actInfo.Count * _grid.cellWidth >= _scrollView.GetComponent<UIPanel>().GetViewSize().x)
            {
                // Left alignment is used once the total width reaches the view width; e.g. 4 cards
                // of 250 in a 900-wide view (1000 ≥ 900) scroll from the left, while 3 cards (750)
                // are centered.
                _grid.pivot = UIWidget.Pivot.Left;
                _scrollView.contentPivot = UIWidget.Pivot.Left;
            }
            else
            {
                _grid.pivot = UIWidget.Pivot.Center;
                _scrollView.contentPivot = UIWidget.Pivot.Center;
            }
            // Grid layout and scroll position are reset after the pivots change so the new
            // alignment takes effect.
            _grid.Reposition();
            _scrollView.ResetPosition();
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
        }
        public override void OnDisable(){ }

        public override void Start()
        {
        }
    }
}
