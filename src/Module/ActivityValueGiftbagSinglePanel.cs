/*
 * Shows one gift-bag shop activity without tabs: a vertical loop list of its shop items, its
 * description or countdown, and an optional banner. It also shows an optional resource bar and an
 * optional progress strip for a related "pilePrize" activity. Init sets _curActivityInfo to the
 * passed activity and finds the first related pilePrize activity and its first pending
 * PilePrizeInfo. It then refreshes time, items, banner, resource bar and progress strip in that
 * order. Items gated above the player's VIP level are left out, and the list is rebuilt on VIP
 * changes.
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
using Dalnoro.App.Quest;
using Dalnoro.App.User;
using Dalnoro.App.Utils;

namespace Dalnoro.Module
{
	/// <summary>
	/// OnEnable subscribes the award and VIP events, RefreshPilePrize subscribes progress updates,
	/// and OnDisable removes all three along with the ticker and any pending banner load.
	/// </summary>
	public class ActivityValueGiftbagSinglePanel: Dalnoro.Hotfix.IGameHotFixActivityPanelInterface
	{
        // 礼包界面
        private HotfixCurrencyLoopScrollView _sv;
        /// <summary>
        /// Holds the gift row template, looked up by type name in Awake.
        /// </summary>
        private PrefabMount _prefabMount;
        // 时间
        private UILabel _timeLabel;
        // 描述
        private UILabel _desLabel;
        // 背景图片
        private UITexture _personTexture;
        // 当前显示的活动
        private ActivityInfo _curActivityInfo;
        // 每日00：00刷新
        private UILabel _currentTimeLabel;
        // 累计领取所有礼包
        private Transform _pilePrize;
        // 当前正在进行中的累计领取所有礼包活动，其实应该是可领取状态，但是目前没有这样的业务；
        private ActivityInfo _pilePrizeActivityInfo;
        // 累计领取所有礼包礼包信息
        private PilePrizeInfo _pilePrizeInfo;
        /// <summary>
        /// Child widgets of the PilePrize node. They are looked up only when that node exists, so
        /// each use sits behind the _pilePrize null check.
        /// </summary>
        private UILabel _pilePrizeNameLabel;
        private UIProgressBar _pilePrizBar;
        private UILabel _pilePrizProLabel;
        private GameObject _pilePrizCompleteSprite;
        // 资源栏
        public Transform _resToolBar;
        private List<ActivityInfo> _activityInfoList = new List<ActivityInfo>();
        public override void ActivityListInfoToReset()
        {
        }
        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            // The loop scroll view is added at runtime, and AddComponent adds a new component on
            // each call; the row template is tagged with the ActivityValueGiftbagItem name before
            // configuration.
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.GetComponent<UIPanel>().addOrder = 2;
            GameObject item = _prefabMount.GetGameObject(typeof(ActivityValueGiftbagItem).Name);
            item.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(ActivityValueGiftbagItem).Name;
            _sv.ConfigScrollView(item, ArrangeDirection.VERTICAL, 214.0f, 270.0f, 0, 3, false);
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            Transform personTransform = transform.Find("PersonTexture");
            if (personTransform != null)
            {
                _personTexture = personTransform.GetComponent<UITexture>();
            }
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _currentTimeLabel = transform.Find("CurrentTimeLabel ").GetComponent<UILabel>();
            // 资源栏
            _resToolBar = transform.Find("ResourcesToolBar");
            // 累计领取所有礼包活动,因为不考虑累计领取的重复活动，所以直接只限制一个活动
            _pilePrize = transform.Find("PilePrize");
            // The PilePrize block is optional, but when it is found, its name label, bar, the
            // bar's ProLabel and CompleteSprite must all exist.
            if (_pilePrize != null)
            {
                _pilePrizeNameLabel = _pilePrize.Find("NameLabel").GetComponent<UILabel>();
                _pilePrizBar = _pilePrize.Find("Bar").GetComponent<UIProgressBar>();
                _pilePrizProLabel = _pilePrizBar.transform.Find("ProLabel").GetComponent<UILabel>();
                _pilePrizCompleteSprite = _pilePrize.Find("CompleteSprite").gameObject;
            }
            
        }
        public override void CompleteBg(GameObject go)
        {
        }
        public override void CompleteTitle(GameObject go)
        {
        }
        public override void Init(ActivityInfo info)
        {
            // Pile-prize state is cleared first, so an activity without a pilePrize relation shows
            // no leftover progress.
            _pilePrizeActivityInfo = null;
            _pilePrizeInfo = null;
            _activityInfoList.Clear();
            _curActivityInfo = info;
            // The relation scan reads base.activityInfo, the panel's own activity, while the shop
            // list and labels use the info argument.
            if (base.activityInfo.definition.relationIds != null)
            {
                for (int i = 0; i < base.activityInfo.definition.relationIds.Length; i++)
                {
                    ActivityInfo childInfo = ActivityManager.GetActivityInfo(base.activityInfo.definition.relationIds[i]);
                    // Only the first related activity of type "pilePrize" is used. The loop stops
                    // there even when it has no pending entry, in which case _pilePrizeInfo stays
                    // null.
                    if (childInfo != null && childInfo.definition.type == "pilePrize")
                    {
                        _pilePrizeActivityInfo = childInfo;
                        List<PilePrizeInfo> pilePrizeInfoList = ActivityManager.activityPilePrizeHandler.GetNeedProcessList(_pilePrizeActivityInfo.id);
                        if (pilePrizeInfoList != null && pilePrizeInfoList.Count > 0)
                        {
                            _pilePrizeInfo = pilePrizeInfoList[0];
                        }
                        break;
                    }
                }
            }
            // Each refresh reads the fields just set. ResInit and RefreshPilePrize hide their
            // blocks when there is nothing to show.
            RefreshActivityTime();
            RefreshShopItem();
            SetPersonTexuture();
            ResInit();
            RefreshPilePrize();
        }
        /// <summary>
        /// 刷新累计领取礼包活动
        /// </summary>
        private void RefreshPilePrize()
        {
            if (_pilePrize == null)
            {
                return;
            }
            if (_pilePrizeInfo != null)
            {
                _pilePrize.gameObject.SetActive(true);
                _pilePrizeNameLabel.text = _pilePrizeInfo.Definition.des;
                // The bar value is CurrentStep divided by needStep as floats. With CurrentStep 3
                // and needStep 5, the bar reads 0.6 and the label "3/5".
                _pilePrizBar.value = (float)((QuestInfo)_pilePrizeInfo).CurrentStep / (float)_pilePrizeInfo.needStep;
                _pilePrizProLabel.text = string.Format("{0}/{1}",((Dalnoro.App.Quest.QuestInfo)_pilePrizeInfo).CurrentStep,_pilePrizeInfo.needStep);
                _pilePrizCompleteSprite.SetActive(((Dalnoro.App.Quest.QuestInfo)_pilePrizeInfo).IsStepComplete);
                // Removing before adding keeps exactly one OnTargetUpdate subscription however
                // often this runs, including when OnTargetUpdate itself calls back in.
                ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
                ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
            }
            else
            {
                _pilePrize.gameObject.SetActive(false);
            }
        }

        private void OnTargetUpdate(PilePrizeInfo info)
        {
            // Only updates for the tracked entry's Id redraw the strip; other entries, and any
            // update while nothing is tracked, are ignored.
            if(_pilePrizeInfo != null && info.Id == _pilePrizeInfo.Id)
            {
                RefreshPilePrize();
            }
        }

        /// <summary>
        /// 刷新资源栏
        /// </summary>
        private void ResInit()
        {
            if (_resToolBar != null)
            {
                // The bar is shown only when the panel's own activity lists at least one
                // titleItemId; otherwise it is hidden.
                if (base.activityInfo != null && base.activityInfo.definition.titleItemId != null && base.activityInfo.definition.titleItemId.Length > 0)
                {
                    _resToolBar.gameObject.SetActive(true);
                    _resToolBar.transform.localPosition = new UnityEngine.Vector3(500.0f, 316.0f);
                    List<ResourcesBarItemInfo> infos = ComponentUtil.CreateResourceBar(base.activityInfo.definition.titleItemId);
                    ResourcesToolBarInfo toolBarInfo = new ResourcesToolBarInfo();
                    toolBarInfo.parent = _resToolBar.gameObject;
                    toolBarInfo.infoList = infos;
                    uint[] relationIds = base.activityInfo.definition.relationIds;
                    // 资源兑换和活动资源要相同,默认给每个资源项配置资源兑换
                    if (relationIds != null)
                    {
                        // Resource entries and relationIds are paired by index. With 3 resources
                        // and 2 relationIds, only the first 2 resources can get an add button.
                        int minCount = System.Math.Min(infos.Count, relationIds.Length);
                        for (int i = 0; i < minCount; i++)
                        {
                            uint actid = relationIds[i];
                            ActivityInfo acinfo = ActivityManager.GetActivityInfo(actid);
                            // An entry gets an add-button action only when its paired activity is
                            // a "shop" with at least one child; the action opens the exchange
                            // panel for that activity.
                            if (acinfo != null && acinfo.definition.type == "shop" && acinfo.definition.childList != null && acinfo.definition.childList.Count > 0)
                            {
                                // acinfo is declared inside the loop body, so each lambda captures
                                // its own activity rather than the last one looked up.
                                infos[i].addButtonBack = (id) =>
                                {
                                    UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, acinfo);
                                };
                            }
                        }
                    }
                    // The widget key is built from this object's name, so each panel instance
                    // shows its own resource bar.
                    UIManager.ShowWidget("ResourcesToolBar", gameObject.name + "ResourcesToolBar", toolBarInfo, "c", 0f, 0f);
                }
                else
                {
                    _resToolBar.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// 刷新活动时间
        /// </summary>
        private void RefreshActivityTime()
        {
            // Labels are reset on each call. clearType2 1, 2 or 3 shows a fixed localized refresh
            // text and skips the countdown; any other value updates once and then ticks every
            // second.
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
                SecondsInvoke();
                _timeLabel.gameObject.SetActive(true);
                // Remove precedes Add so repeated refreshes re-register the ticker rather than
                // adding another copy.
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
        }

        // 刷新商店商品
        public void RefreshShopItem()
        {
            // Nothing is built before Init sets _curActivityInfo.
            if (_curActivityInfo == null)
            {
                return;
            }
            List<HotfixCurrencyLoopBaseInfo> taskBaseList = new List<HotfixCurrencyLoopBaseInfo>();
            // 可购买的
            for (int i = 0; i < _curActivityInfo.definition.childList.Count; i++)
            {
                // Only ActivityShopDefinition children whose id equals the current activity's id
                // are considered.
                ActivityShopDefinition def = _curActivityInfo.definition.childList[i] as ActivityShopDefinition;
                // 不同活动下的子活动商品数量不多，所以直接遍历
                if (def != null && def.id == _curActivityInfo.id)
                {
                    int vip = 0;
                    // An item is left out only when vipLimitShow exists, parses as an int, and
                    // exceeds the player's vipLevel; a missing or unparsable value lists the item.
                    // With vipLimitShow "5", the item is hidden at VIP 3 and listed at VIP 5.
                    if (def.passHotData.ContainsKey("vipLimitShow") && int.TryParse(def.passHotData["vipLimitShow"], out vip) && vip > UserManager.vipLevel)
                    {
                        
                    }
                    else
                    {
                        ActivityShopItemInfo taskitemInfo = new ActivityShopItemInfo();
                        taskitemInfo.activityInfo = _curActivityInfo;
                        taskitemInfo.activityDef = def;
                        HotfixCurrencyLoopBaseInfo taskBaseInfo = new HotfixCurrencyLoopBaseInfo();
                        // SortItem casts the "info" entry back to ActivityShopItemInfo, so every
                        // row must carry it.
                        taskBaseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                        taskBaseInfo.hotfixExtendedDict["info"] = taskitemInfo;
                        taskBaseList.Add(taskBaseInfo);
                    }
                    
                }
            }

            // Sold-out items move to the end. List.Sort is not stable, so equal items may not keep
            // childList order.
            taskBaseList.Sort(SortItem);
            _sv.Init(taskBaseList, -1);
        }
        /// <summary>
        /// Uses the same ordering as the tabbed panel: a limited item with zero or fewer purchases
        /// left goes after one that is not, and all other pairs compare equal. Example: left is
        /// unlimited and right is limited with 0 left. Right is exhausted and left is not, so -1 is
        /// returned and left comes first.
        /// </summary>
        public int SortItem(HotfixCurrencyLoopBaseInfo left, HotfixCurrencyLoopBaseInfo right)
        {
            bool bLimit = false;
            bool aLimit = false;
            ActivityShopItemInfo rightinfo = (ActivityShopItemInfo)right.hotfixExtendedDict["info"];
            ActivityShopItemInfo leftInfo = (ActivityShopItemInfo)left.hotfixExtendedDict["info"];
            int leftTime = ActivityManager.GetAwardLeftTimes(leftInfo.activityInfo, (BaseChildActivityDefinition)leftInfo.activityDef, out aLimit);
            int tempLeftTimes = ActivityManager.GetAwardLeftTimes(rightinfo.activityInfo, (BaseChildActivityDefinition)rightinfo.activityDef, out bLimit);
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
            if (_personTexture != null)
            {
                // Cancelling the pending banner load keeps OnPersonTextureComplete from being
                // requested while disabled.
                AssetManager.PreviewCancelLoad(OnPersonTextureComplete);
            }
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            UserManager.OnVipLevelChanged -= OnVipLevelChanged;
            // OnTargetUpdate is added in RefreshPilePrize rather than OnEnable. Removing a handler
            // that was never added has no effect on a C# event.
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
        }
        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            UserManager.OnVipLevelChanged += OnVipLevelChanged;
        }

        /// <summary>
        /// A VIP level change rebuilds the item list so items gated by vipLimitShow appear or
        /// disappear; the byte argument is not read.
        /// </summary>
        private void OnVipLevelChanged(byte obj)
        {
            RefreshShopItem();
        }

        public override void Start()
        {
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
                // The previous load is cancelled and the texture cleared before loading the image
                // named by unitImgId. Without that key, the banner stays empty.
                AssetManager.PreviewCancelLoad(OnPersonTextureComplete);
                _personTexture.mainTexture = null;
                string unitImgId;
               if(_curActivityInfo.definition.passHotData.TryGetValue("unitImgId",out unitImgId))
                {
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
            // Reads _curActivityInfo on each tick and writes the formatted remaining time to
            // _timeLabel.
            string timeString = string.Empty;
            ActivityManager.GetActivityTimeDes(out timeString, _curActivityInfo, true);
            _timeLabel.text = timeString;
        }
    }
}
