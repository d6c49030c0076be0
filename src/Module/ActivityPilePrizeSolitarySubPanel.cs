/*
 * Lists the tasks of one pile-prize activity in a looping vertical scroll view under the
 * activity's title and description. Awake attaches a HotfixCurrencyLoopBaseItem, named after
 * ActivityPilePrizeSolitarySubItem, to the mounted item prefab and configures the scroll view with
 * that prefab. Init fills the labels and builds the list. Each child definition is paired with the
 * PilePrizeInfo that has the same subId, and definitions with no such progress entry are left out.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityPilePrizeSolitarySubPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// 描述label
        /// </summary>
        private UILabel _desLabel;
        /// <summary>
        /// 名称label
        /// </summary>
        private UILabel _nameLabel;

        private PrefabMount _prefabMount = null;

        private HotfixCurrencyLoopScrollView _scrollView;

        private ActivityInfo _activityInfo;

        /// <summary>
        /// 窗口初始化
        /// </summary>
        public override void Awake()
        {
            _prefabMount = transform.GetComponent<Dalnoro.Mount.PrefabMount>();
            GameObject itemPrefab = _prefabMount.GetGameObject("ActivityPilePrizeSolitarySubItem");
            // hotfixName is set before InitAwake is called on the prefab's loop item component,
            // which is the order these calls take here.
            HotfixCurrencyLoopBaseItem item = itemPrefab.AddComponent<HotfixCurrencyLoopBaseItem>();
            item.hotfixName = typeof(ActivityPilePrizeSolitarySubItem).Name;
            item.InitAwake();

            _scrollView = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            // Unlike the pay-prize panel, the cell size is fixed at 200×145 instead of being read
            // from a grid.
            _scrollView.ConfigScrollView(itemPrefab, ArrangeDirection.Vertical, 200, 145, 0, 1);


            // Raises the scroll view panel's order by 3 through addOrder.
            _scrollView.GetComponent<UIPanel>().addOrder = 3;

            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("Title/TitleLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// 初始化窗口数据
        /// </summary>
        /// <param name="obj"></param>
        public override void Init(object obj = null, bool isResume = false)
        {
            _activityInfo = obj as ActivityInfo;
            // A null or non-ActivityInfo argument leaves the labels and the list as they were.
            if (_activityInfo != null)
            {
                _desLabel.text = _activityInfo.definition.des;
                _nameLabel.text = _activityInfo.definition.name;
                RefreshItemList();
            }
        }

        /// <summary>
        /// 更新列表
        /// </summary>
        private void RefreshItemList()
        {
            List<HotfixCurrencyLoopBaseInfo> list = new List<HotfixCurrencyLoopBaseInfo>();
            List<PilePrizeInfo> pInfoList = ActivityManager.activityPilePrizeHandler.GetListById(_activityInfo);
            // If the handler returns no list, no entries are built and the scroll view is still
            // initialised, with an empty list.
            if (pInfoList != null)
            {
                for (int i = 0; i < _activityInfo.definition.childList.Count; i++)
                {
                    ActivityPilePrizeDefinition def = _activityInfo.definition.childList[i] as ActivityPilePrizeDefinition;
                    ActivityPilePrizeItemInfo itemInfo = new ActivityPilePrizeItemInfo();
                    itemInfo.activityInfo = _activityInfo;
                    itemInfo.activityDef = def;
                    // Find returns the first entry whose subId matches, or null. A null result
                    // skips the definition entirely.
                    itemInfo.pInfo = pInfoList.Find(p => p.subId == itemInfo.activityDef.subId);
                    if (itemInfo.pInfo != null)
                    {
                        HotfixCurrencyLoopBaseInfo hcblInfo = new HotfixCurrencyLoopBaseInfo();
                        hcblInfo.hotfixExtendedDict = new Dictionary<string, object>();
                        // The entry is stored under "Info", the exact key that
                        // ActivityPilePrizeSolitarySubItem.Init reads.
                        hcblInfo.hotfixExtendedDict["Info"] = itemInfo;
                        list.Add(hcblInfo);
                    }
                }
            }
            
            _scrollView.Init(list);
        }

        /// <summary>
        /// 关闭按钮事件
        /// </summary>
        /// <param name="button"></param>
        public override void OnClose(GameObject button = null)
        {

        }

        /// <summary>
        /// 窗口销毁
        /// </summary>
        public override void OnDestory()
        {

        }

        /// <summary>
        /// 窗口移除
        /// </summary>
        public override void OnDisable()
        {

        }

        /// <summary>
        /// 窗口添加
        /// </summary>
        public override void OnEnable()
        {

        }

        /// <summary>
        /// 窗口Start事件
        /// </summary>
        public override void Start()
        {
        }
    }
}
