/*
 * Shows a gift-bag shop activity as a row of tabs over a vertical loop list of shop items, with a
 * description or time label and an optional banner texture. There is one tab per open related
 * activity, or the activity itself when it is a plain shop. Awake looks up the child widgets and
 * configures the item list. Init fills _activityInfoList, InitTab fits pooled tab items to it, and
 * ResetTabSelet selects the first tab. OnClickTab sets _curActivityInfo, the shared state that
 * RefreshActivityTime, RefreshShopItem, SetPersonTexuture and the per-second SecondsInvoke read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using Dalnoro.App.Misc;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.App;

namespace Dalnoro.Module
{
	/// <summary>
	/// Lifecycle overrides left empty here are ones this panel does no work in; OnEnable and
	/// OnDisable pair the award-event subscription.
	/// </summary>
	public class ActivityValueGiftbagPanel: Dalnoro.Hotfix.IGameHotFixActivityPanelInterface
	{
        // 礼包界面
        private HotfixCurrencyLoopScrollView _sv;
        /// <summary>
        /// Holds the templates for both the gift row and the tab item, looked up by type name in
        /// Awake and InitTab.
        /// </summary>
        private PrefabMount _prefabMount;
        // 时间
        private UILabel _timeLabel;
        // 描述
        private UILabel _desLabel;
        // 背景图片
        private UITexture _personTexture;
        // 页签信息
        private List<ActivityValueGiftTabItem> _tabItemList = new List<ActivityValueGiftTabItem>();
        // 分页信息 
        private List<ActivityInfo> _activityInfoList =  new List<ActivityInfo>();
        // 当前显示的活动
        private ActivityInfo _curActivityInfo;
        // 分页
        private GameObject _tabItemPrefab;
        // 分页可拖拽区域
        private UIScrollView _tabSv;
        // 分页网格
        private UIGrid _tabeGrid;
        // 每日00：00刷新
        private UILabel _currentTimeLabel;
        public override void ActivityListInfoToReset()
        {
        }
        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            // The loop scroll view is added at runtime rather than found, and AddComponent adds a
            // new component on each call. Its UIPanel gets an addOrder of 2.
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.GetComponent<UIPanel>().addOrder = 2;
            // The row template is given a HotfixCurrencyLoopBaseItem named after
            // ActivityValueGiftbagItem before ConfigScrollView receives it.
            GameObject item = _prefabMount.GetGameObject(typeof(ActivityValueGiftbagItem).Name);
            item.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(ActivityValueGiftbagItem).Name;
            _sv.ConfigScrollView(item, ArrangeDirection.VERTICAL, 214.0f, 270.0f, 0, 3, false);
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            Transform personTransform = transform.Find("PersonTexture");
            // PersonTexture is optional; when absent, _personTexture stays null and every banner
            // step below is skipped.
            if (personTransform != null)
            {
                _personTexture = personTransform.GetComponent<UITexture>();
            }
            _tabItemPrefab = _prefabMount.GetGameObject(typeof(ActivityValueGiftTabItem).Name);
            _tabSv = transform.Find("TabScrollView").GetComponent<UIScrollView>();
            _tabeGrid = _tabSv.transform.Find("Grid").GetComponent<UIGrid>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _currentTimeLabel = transform.Find("CurrentTimeLabel ").GetComponent<UILabel>();
        }
        public override void CompleteBg(GameObject go)
        {
        }
        public override void CompleteTitle(GameObject go)
        {
        }
        public override void Init(ActivityInfo info)
        {
            // Clearing first means a repeated Init never keeps activities from an earlier call;
            // the tab objects themselves stay pooled in _tabItemList.
            _activityInfoList.Clear();
            // With relationIds, a related activity becomes a tab only if it exists and is
            // currently Open. The tab strip is shown even when none qualify, leaving it empty.
            if (info.definition.relationIds != null)
            {
                _tabSv.gameObject.SetActive(true);
                for (int i = 0; i < info.definition.relationIds.Length; i++)
                {
                    ActivityInfo childInfo = ActivityManager.GetActivityInfo(info.definition.relationIds[i]);
                    if (childInfo != null && ActivityManager.GetActivityOpenState(childInfo) == ActivityOpenState.Open)
                    {
                        _activityInfoList.Add(childInfo);
                    }
                }
            }
            else
            {
                // Without relationIds, only a "shop" activity lists itself as the single tab, with
                // the strip hidden. Any other type leaves the list empty, so ResetTabSelet clears
                // the view.
                if (info.definition.type == "shop")
                {
                    _tabSv.gameObject.SetActive(false);
                    _activityInfoList.Add(info);
                }
            }
            InitTab();
            // Selecting the first tab is what loads items, time and banner; with no tabs, they are
            // cleared.
            ResetTabSelet();
        }
        /// <summary>
        /// 刷新活动时间
        /// </summary>
        private void RefreshActivityTime()
        {
            // All three labels are hidden first, so switching tabs never leaves the previous
            // activity's text showing.
            _desLabel.gameObject.SetActive(false);
            _currentTimeLabel.gameObject.SetActive(false);
            _timeLabel.gameObject.SetActive(false);
            if (_curActivityInfo != null && _curActivityInfo.definition != null)
            {
                if (!string.IsNullOrEmpty(_curActivityInfo.definition.des))
                {
                    _desLabel.gameObject.SetActive(true);
                    _desLabel.text = _curActivityInfo.definition.des;
                }
                // clearType2 values 1, 2 and 3 each show a fixed localized refresh text and return
                // early, leaving the countdown label hidden. Any other value falls through to the
                // countdown.
                if (_curActivityInfo.definition.clearType2 == 1)
                {
                    _currentTimeLabel.gameObject.SetActive(true);
                    _currentTimeLabel.text = LangDefined.GetText("每天00：00刷新");
                    return;
                }
                if (_curActivityInfo.definition.clearType2 == 2)
                {
                    _currentTimeLabel.gameObject.SetActive(true);
                    _currentTimeLabel.text = LangDefined.GetText("每周一00：00刷新");
                    return;
                }
                if (_curActivityInfo.definition.clearType2 == 3)
                {
                    _currentTimeLabel.gameObject.SetActive(true);
                    _currentTimeLabel.text = LangDefined.GetText("每月初00：00刷新");
                    return;
                }
                // SecondsInvoke runs once right away so the label has text before the first tick.
                // Remove precedes Add so repeated refreshes re-register rather than adding another
                // copy.
                SecondsInvoke();
                _timeLabel.gameObject.SetActive(true);
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                Tick.AddSecondsInvoke(SecondsInvoke);
            }
        }
        /// <summary>
        /// 领取奖励活动
        /// </summary>
        /// <param name="id"></param>
        /// <param name="subId"></param>
        /// <param name="type"></param>
        private void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            // An award claim re-initialises each visible tab with its existing activity; the
            // selection, item list and banner are not rebuilt here.
            InitTab();
        }

        // 刷新商店商品
        public void RefreshShopItem()
        {
            // With no selected activity, the list shown in the scroll view is left as it was.
            if (_curActivityInfo == null)
            {
                return;
            }
            List<HotfixCurrencyLoopBaseInfo> taskBaseList = new List<HotfixCurrencyLoopBaseInfo>();
            // 可购买的
            for (int i = 0; i < _curActivityInfo.definition.childList.Count; i++)
            {
                // Only ActivityShopDefinition children whose id equals the current activity's id
                // are listed; other child types and mismatched ids are skipped.
                ActivityShopDefinition def = _curActivityInfo.definition.childList[i] as ActivityShopDefinition;
                // 不同活动下的子活动商品数量不多，所以直接遍历
                if (def != null && def.id == _curActivityInfo.id)
                {
                    ActivityShopItemInfo taskitemInfo = new ActivityShopItemInfo();
                    taskitemInfo.activityInfo = _curActivityInfo;
                    taskitemInfo.activityDef = def;
                    HotfixCurrencyLoopBaseInfo taskBaseInfo = new HotfixCurrencyLoopBaseInfo();
                    // Each row carries its data under the "info" key. SortItem casts that key back
                    // to ActivityShopItemInfo, so every entry must have it.
                    taskBaseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    taskBaseInfo.hotfixExtendedDict["info"] = taskitemInfo;
                    taskBaseList.Add(taskBaseInfo);
                }
            }

            // Sorting moves sold-out items to the end. List.Sort is not stable, so items that
            // compare equal may not keep childList order.
            taskBaseList.Sort(SortItem);
            _sv.Init(taskBaseList, -1);
        }
        /// <summary>
        /// Places a limited item with no purchases left after any item that is not, and treats all
        /// other pairs as equal. GetAwardLeftTimes gives each side's remaining count and whether a
        /// limit applies. Example: left is limited with 0 left and right is limited with 2 left.
        /// Right is not exhausted and left is, so 1 is returned and left sorts after right.
        /// </summary>
        public int SortItem(HotfixCurrencyLoopBaseInfo left, HotfixCurrencyLoopBaseInfo right)
        {
            bool bLimit = false;
            bool aLimit = false;
            ActivityShopItemInfo rightinfo = (ActivityShopItemInfo)right.hotfixExtendedDict["info"];
            ActivityShopItemInfo leftInfo = (ActivityShopItemInfo)left.hotfixExtendedDict["info"];
            int leftTime = ActivityManager.GetAwardLeftTimes(leftInfo.activityInfo, (BaseChildActivityDefinition)leftInfo.activityDef, out aLimit);
            int tempLeftTimes = ActivityManager.GetAwardLeftTimes(rightinfo.activityInfo, (BaseChildActivityDefinition)rightinfo.activityDef, out bLimit);
            // Right exhausted: -1 puts left first, unless left is exhausted too, which gives 0.
            if (bLimit && tempLeftTimes <= 0)
            {
                if (aLimit && leftTime <= 0)
                {
                    return 0;
                }
                return -1;
            }
            if (aLimit && leftTime <= 0)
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
            // Cancelling the pending banner load keeps OnPersonTextureComplete from being
            // requested while disabled. The ticker and award handler are removed to match
            // RefreshActivityTime and OnEnable.
            if (_personTexture != null)
            {
                AssetManager.PreviewCancelLoad(OnPersonTextureComplete);
            }
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }
        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }
        public override void Start()
        {
        }
        /// <summary>
        /// 初始化页签
        /// </summary>
        private void InitTab()
        {
            // activityCount ends equal to _activityInfoList.Count; pooled tabs from that index on
            // are hidden.
            int activityCount = 0;
            for (int i = 0; i < _activityInfoList.Count; i++)
            {
                ActivityValueGiftTabItem item = null;
                // An existing tab object is reused by index and reactivated.
                if (i < _tabItemList.Count)
                {
                    item = _tabItemList[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    // A new tab is spawned under the grid, bound to ActivityValueGiftTabItem
                    // through a HotfixItem, and its panel is kept as the tab. The click handler is
                    // attached only here, once per tab object, so reused tabs are not subscribed
                    // again.
                    GameObject tabObj = NGUITools.AddChild(_tabeGrid.gameObject, _tabItemPrefab);
                    HotfixItem hotfixItem = tabObj.GetComponent<HotfixItem>();
                    if (hotfixItem == null)
                    {
                        hotfixItem = tabObj.AddComponent<HotfixItem>();
                    }
                    hotfixItem.hotfixName = typeof(ActivityValueGiftTabItem).Name;
                    hotfixItem.InitAwake();
                    item = hotfixItem.panel as ActivityValueGiftTabItem;
                    _tabItemList.Add(item);
                    UIEventListener.Get(tabObj).onClick += OnClickTab;
                }
                item.Init(_activityInfoList[i]);
                activityCount++;
            }
            for (int i = activityCount; i < _tabItemList.Count; i++)
            {
                _tabItemList[i].gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// 初始化时重置选中的页签状态
        /// </summary>
        private void ResetTabSelet()
        {
           // Tab 0 was filled with _activityInfoList[0] by InitTab, so clicking it selects the
           // first activity.
           if(_activityInfoList.Count > 0)
            {
                OnClickTab(_tabItemList[0].gameObject);
            }
            else
            {
                // With no activities, the selection, ticker, labels, item list and banner are all
                // cleared. The ticker is removed explicitly because RefreshActivityTime only adds
                // it.
                _curActivityInfo = null;
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                RefreshActivityTime();
                _sv.Init(new List<HotfixCurrencyLoopBaseInfo>(), -1);
                if (_personTexture != null)
                {
                    AssetManager.PreviewCancelLoad(OnPersonTextureComplete);
                    _personTexture.mainTexture = null;
                }
            }
        }
        /// <summary>
        /// 设置底图资源
        /// </summary>
        private void SetPersonTexuture()
        {
            if (_curActivityInfo == null)
            {
                return;
            }
            if (_personTexture != null)
            {
                // The previous activity's load is cancelled and its texture cleared before the new
                // load starts. Without a unitImgId entry, the banner stays empty.
                AssetManager.PreviewCancelLoad(OnPersonTextureComplete);
                _personTexture.mainTexture = null;
                string unitImgId;
               if(_curActivityInfo.definition.passHotData.TryGetValue("unitImgId",out unitImgId))
                {
                    // unitImgId is stored as text in passHotData and converted with ToUInt32 for
                    // the preview load.
                    uint id = unitImgId.ToUInt32();
                    AssetManager.PreviewLoad("Preview/Activity", id, OnPersonTextureComplete, null, LangManager.systemLang,true);
                }
            }
        }
        /// <summary>
        /// 加载底图完成
        /// </summary>
        /// <param name="tex"></param>
        private void OnPersonTextureComplete(Texture2D tex)
        {
            _personTexture.mainTexture = tex;
        }
        /// <summary>
        /// 秒计时
        /// </summary>
        private void SecondsInvoke()
        {
            // Reads _curActivityInfo on every tick, so after a tab switch the same registered
            // handler shows the new activity's time.
            string timeString = string.Empty;
            ActivityManager.GetActivityTimeDes(out timeString, _curActivityInfo, true);
            _timeLabel.text = timeString;
        }
        /// <summary>
        /// 点击页签
        /// </summary>
        /// <param name="go"></param>
        private void OnClickTab(GameObject go)
        {
            // Only the clicked tab is marked selected and supplies _curActivityInfo. If go matches
            // no tab, every tab is deselected and the previous activity stays current.
            for (int i = 0; i < _tabItemList.Count; i++)
            {
                if (go == _tabItemList[i].gameObject)
                {
                    _tabItemList[i].isSelect = true;
                    _curActivityInfo = _tabItemList[i]._chooseInfo;
                }
                else
                {
                    _tabItemList[i].isSelect = false;
                }
            }
            // Labels and ticker, item list, then banner are refreshed, all from the newly chosen
            // _curActivityInfo.
            RefreshActivityTime();
            RefreshShopItem();
            SetPersonTexuture();
        }
    }
}
