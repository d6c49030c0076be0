/*
 * A selection panel for faeries, plus its parameter types. The caller builds a
 * ShowFlareSelectPanelOpenParm with the source entries, click and confirm callbacks, and AllCount.
 * Init hooks RefreshEvent to the panel's counter, builds one loop cell per entry sharing the same
 * parameter object, and shows the count. Selection state lives only in each
 * ShowFlareSelectInfo.selectIndex, which the caller's OnClickItem changes; the panel only reads
 * it.
 */
using UnityEngine;
using System;
using Dalnoro.App;
using Dalnoro.App.Faeries;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System.Collections.Generic;
using Dalnoro.Defined;
using hot;

namespace Dalnoro.Module
{
    /// <summary>
    /// One instance is shared by the caller, the panel and every cell.
    /// </summary>
    public class ShowFlareSelectPanelOpenParm
    {
        public List<ShowFlareSelectInfo> selectSource = new List<ShowFlareSelectInfo>();
        public Action<ShowFlareSelectInfo> OnClickItem;
        public Action OnClickConfirm;
        public Action RefreshEvent;
        /// <summary>
        /// Used only as the denominator of the count label.
        /// </summary>
        public int AllCount;
    }

    /// <summary>
    /// selectIndex starts at -1; any value of 0 or more counts as selected.
    /// </summary>
    public class ShowFlareSelectInfo
    {
        public uint uid;
        public FaeriesInfo info;
        public int selectIndex = -1;
    }

    public class ShowFlareSelectPanel : IGameHotFixPanelInterface
    {
        private HotfixCurrencyLoopScrollView itemSv;
        private ShowFlareSelectPanelOpenParm openParm;
        private GameObject confirmBtn;
        private UILabel countLabel;
        public override void Awake()
        {
            countLabel = transform.Find("CountLabel").GetComponent<UILabel>();
            PrefabMount prefabMount = transform.GetComponent<PrefabMount>();
            UIGrid itemGrid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            GameObject itemPrefab = prefabMount.GetGameObject("ShowFlareSelectItem");
            confirmBtn = transform.Find("ConfirmBtn").gameObject;


            itemSv = transform.Find("Scroll View").AddHComponent<HotfixCurrencyLoopScrollView>();
            itemSv.ConfigScrollView(itemPrefab, ArrangeDirection.HORIZONTAL, itemGrid.cellWidth, itemGrid.cellHeight,
                1f,
                itemGrid.maxPerLine);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            openParm = obj as ShowFlareSelectPanelOpenParm;
            // Plain assignment replaces any RefreshEvent the caller set.
            openParm.RefreshEvent = RefreshState;
            RefreshList();
            RefreshState();
        }

        public void RefreshList()
        {
            var source = new List<HotfixCurrencyLoopBaseInfo>();
            foreach (var item in openParm.selectSource)
            {
                HotfixCurrencyLoopBaseInfo h = new HotfixCurrencyLoopBaseInfo();
                h.hotfixExtendedDict = new Dictionary<string, object>();
                h.hotfixExtendedDict["info"] = item;
                // Each cell gets the same openParm so its clicks reach the caller's callbacks and
                // the panel's counter.
                h.hotfixExtendedDict["openParm"] = openParm;
                source.Add(h);
            }
            itemSv.Init(source);
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(confirmBtn).onClick -= OnClickConfirm;
            if (openParm != null)
            {
                // Removes the handler that Init assigned.
                openParm.RefreshEvent -= RefreshState;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(confirmBtn).onClick += OnClickConfirm;
        }

        void OnClickConfirm(GameObject go)
        {
            if (openParm != null)
            {
                // Confirm does nothing until Init has supplied openParm.
                openParm.OnClickConfirm?.Invoke();
            }
        }

        /// <summary>
        /// Counts entries with selectIndex &gt;= 0, the same rule a cell uses to show itself
        /// selected.
        /// </summary>
        void RefreshState()
        {
            int selectCount = 0;
            foreach (var item in openParm.selectSource)
            {
                if (item.selectIndex >= 0)
                {
                    selectCount++;
                }
            }
            // For example, 5 entries with 2 selected and an AllCount of 3 shows "2/3".
            countLabel.text = string.Format("{0}/{1}", selectCount, openParm.AllCount);
        }

        public override void Start()
        {

        }


    }
}
