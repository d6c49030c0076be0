/*
 * Shows a collapsible list of monsters, one row per MonsterInfo. Awake finds the tween, the toggle
 * button and the row prefab, then builds a looping scroll view sized from the grid's cell width
 * and height. It also raises the two panels' draw order. RefreshList wraps each MonsterInfo in a
 * HotfixCurrencyLoopBaseInfo under the "info" key, which MonsterMiniItem reads back when it fills
 * a row. The drop-down button flips the open state, and the ToggleButton's selected flag is the
 * single record of whether the list is open. Row clicks do not come back here: MonsterMiniItem
 * invokes the static clickMonsterCallback directly.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Item;
using Dalnoro.App.Property;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;
using UI = Dalnoro.App.UI.UIManager;
using Dalnoro.App.MonsterIntrude;

namespace Dalnoro.Module
{
    public class MonsterIntrudeListGroup : IGameHotFixItemInterface
    {
        public ToggleButton btnToggle;

        public TweenPosition tween;

        public GameObject btn;

        public UIScrollView sv;

        public HotfixCurrencyLoopScrollView listSv;
        /// <summary>
        /// Reused between refreshes: cleared and refilled rather than reallocated, and the same
        /// instance is handed to listSv.Init each time.
        /// </summary>
        private List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();

        /// <summary>
        /// Static, so it is shared by every list instance; outside code assigns it and
        /// MonsterMiniItem invokes it with the clicked monster's roleId, doing nothing if it is
        /// unset.
        /// </summary>
        public static Action<uint> clickMonsterCallback;

        public override void Awake()
        {
            var prefabMount = transform.GetComponent<PrefabMount>();
            tween = transform.Find("UpAnchor/Bg").GetComponent<TweenPosition>();
            GameObject btnItem = prefabMount.GetGameObject("MonsterMiniItem");
            btn = transform.Find("UpAnchor/Bg/_DownBtn").gameObject;
            btnToggle = btn.GetComponent<ToggleButton>();

            // AddComponent attaches a new loop scroll view to the "Scroll View" node; the
            // UIScrollView read from the same node is fetched separately below.
            listSv = transform.Find("UpAnchor/Bg/Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            UIGrid listGrid = listSv.transform.Find("Grid").GetComponent<UIGrid>();

            // Row spacing comes from the existing UIGrid's cell size, so resizing the grid in the
            // prefab resizes the loop list.
            listSv.ConfigScrollView(btnItem,
                ArrangeDirection.Vertical,
                listGrid.cellWidth,
                listGrid.cellHeight,
                1,
                1,
                true);

            sv = transform.Find("UpAnchor/Bg/Scroll View").GetComponent<UIScrollView>();
            var listPnl = transform.GetComponent<UIPanel>();
            var svpnl = sv.GetComponent<UIPanel>();
            UIUtil.UpdatePanelOrder(listPnl, 20); // 调整deep值保证显示在最上层
            UIUtil.UpdatePanelOrder(svpnl, 21); // 调整deep值保证显示在最上层
        }

        /// <summary>
        /// Rebuilds the list from scratch: each entry keeps the MonsterInfo under "info" and uses
        /// its roleId as the uid; an empty list initializes an empty scroll view.
        /// </summary>
        public void RefreshList(List<MonsterInfo> datas)
        {
            var bigInfo = baseInfos;
            bigInfo.Clear();
            foreach (var info in datas)
            {
                HotfixCurrencyLoopBaseInfo homeLandFriendMiniBaseInfo = new HotfixCurrencyLoopBaseInfo();
                homeLandFriendMiniBaseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                // This key must match the one MonsterMiniItem.Init reads, or rows will get a null
                // info.
                homeLandFriendMiniBaseInfo.hotfixExtendedDict["info"] = info;
                homeLandFriendMiniBaseInfo.uid = info.roleId;
                bigInfo.Add(homeLandFriendMiniBaseInfo);
            }

            listSv.Init(bigInfo);
        }

        /// <summary>
        /// isPlay chooses between animating the tween (PlayForward/PlayReverse) and snapping
        /// straight to its end or start; either way the toggle's selected state is set to isOpen so
        /// the next click reads the right state.
        /// </summary>
        public void SetListOpen(bool isOpen, bool isPlay)
        {
            if (isPlay)
            {
                if (isOpen)
                {
                    tween.PlayForward();
                }
                else
                {
                    tween.PlayReverse();
                }
            }
            else
            {
                if (isOpen)
                {
                    tween.ResetToEnd();
                }
                else
                {
                    tween.ResetToStart();
                }
            }

            btnToggle.selected = isOpen;
        }

        public override void OnEnable()
        {
            // Subscribed on enable and removed on disable so repeated enable cycles never stack
            // duplicate click handlers.
            UIEventListener.Get(btn).onClick += OnClickBtn;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(btn).onClick -= OnClickBtn;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public void OnClickBtn(GameObject btn)
        {
            // Reads the current state from the toggle and animates to the opposite, e.g. selected
            // true closes the list with PlayReverse.
            SetListOpen(!btnToggle.selected, true);
        }
    }
}
