/*
 * Shows a randomly stocked shop activity as a grid of reusable item views, with a refresh button
 * that is free for a set number of uses and costs an item after that. RefreshUI decides between
 * requesting an automatic server refresh, shown as three empty placeholder slots, and drawing the
 * items whose sub ids the server reported. Results return through OnJoinActivityEvent, which
 * either plays the rotation effect and redraws after a delay or redraws at once. The short-lived
 * _isJoin flag stops repeat automatic requests while one is in flight. Event subscriptions are
 * added in OnEnable and removed in OnDisable, and timers are cleared in OnDisable and OnDestory.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Utils;
using Object = System.Object;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.App.Prefs;
using Dalnoro.Hotfix;
using Dalnoro.App.TimeDate;

namespace Dalnoro.Module
{
    public class ActivityRandomShopPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Key for the "don't remind me today" preference, used both when reading the stored date
        /// and when passing it to the alert through extraData.
        /// </summary>
        private const byte NoAlertKey = 128;

        /// <summary>
        /// Pool of item views reused by index; views beyond the current count are hidden rather
        /// than destroyed.
        /// </summary>
        private List<ActivityRandomShopItem> _itemList = new List<ActivityRandomShopItem>();

        private GameObject ActivityRandomShopItem;

        private UIScrollView _sv;
        private UIGrid _grid;
        private PrefabMount _prefabMount;
        private GameObject _refreshButton;
        private UILabel _refreshLabel;
        private UILabel _costLabel;
        private ItemIconLoad _refreshIcon;

        private UILabel _timeLabel;
        private UILabel _desLabel;
        private ActivityRandomShopDefinition _def;
        private GameObject _effect;
        private TweenRotation[] _effectTweens;
        private GameObject _helpButton;

        /// <summary>
        /// Time.time when _isJoin was last set true; zero after it is cleared.
        /// </summary>
        private float _joinTime;

        /// <summary>
        /// True while an automatic refresh request is pending, so a join error can be matched to it
        /// and its alert closed.
        /// </summary>
        private bool _isAutomaticRefresh;

        /// <summary>
        /// Reads true for one second after being set true. Example: set at Time.time 10.0, it reads
        /// true until 11.0 and false afterwards.
        /// </summary>
        private bool _isJoin { get { return Time.time - _joinTime <= 1; } set { if (!value) { _joinTime = 0; } else { _joinTime = Time.time; } } }

        public override void ActivityListInfoToReset()
        {
            // Fetches the latest activity info from ActivityManager and writes it into the panel's
            // private field, so later reads of activityInfo see current data.
            if (activityInfo != null)
            {
                var temp = ActivityManager.GetActivityInfo(activityInfo.id);
                if (temp != null)
                {
                    ClassPrivateTool.SetPrivateField(panel, "_activityInfo", temp);
                }
            }

            // Clearing the flag lets RefreshUI check again whether an automatic refresh is due.
            _isJoin = false;
            RefreshUI(false);
        }

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            _sv = transform.Find("ScrollView").AddComponent<UIScrollView>();
            // Raising the draw order of the scroll view and the button panel keeps them above the
            // parent panel; the sorting order is matched to the parent plus two.
            _sv.GetComponent<UIPanel>().addOrder = 2;
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            ActivityRandomShopItem = _prefabMount.GetGameObject("ActivityRandomShopItem");
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            var panel = transform.Find("Panel").GetComponent<UIPanel>();
            panel.addOrder = 2;
            UIPanel ptr = transform.GetComponentInParent<UIPanel>();
            if (ptr != null)
            {
                panel.sortingOrder = ptr.sortingOrder + 2;
            }
            _refreshButton = panel.transform.Find("RefreshButton").gameObject;
            _refreshLabel = panel.transform.Find("RefreshLabel").GetComponent<UILabel>();
            _costLabel = panel.transform.Find("CostLabel").GetComponent<UILabel>();
            _effect = transform.Find("Effect").gameObject;
            _effectTweens = _effect.GetComponentsInChildren<TweenRotation>();
            // The rotation tweens stay disabled until OnJoinActivityEvent plays them after a paid
            // or free refresh.
            if (_effectTweens != null)
            {
                for (int i = 0; i < _effectTweens.Length; i++)
                {
                    _effectTweens[i].enabled = false;
                }
            }
            _helpButton = transform.Find("HelpButton").gameObject;
        }

        public override void CompleteBg(GameObject go) { }

        public override void CompleteTitle(GameObject go) { }

        public override void Init(ActivityInfo info)
        {
            // The first child definition holds the shop-wide refresh settings, such as free count,
            // cost item and request ids, and is used for every request.
            _def = activityInfo.definition.childList[0] as ActivityRandomShopDefinition;
            _desLabel.text = activityInfo.definition.des;
            RefreshUI(false);
            // Fills the time label at once, then removes before adding the per-second callback so
            // repeated Init calls never register it twice.
            SecondsInvoke();
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
            _effect.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        /// <summary>
        /// Decides whether the shop needs an automatic refresh. That happens when every listed item
        /// is bought, or when the stored refresh time is from an earlier day than the server's
        /// local time. With an empty subIdList only the date check applies.
        /// </summary>
        private bool IsAutoRefresh(ActivityRandomShopInfo shopInfo)
        {
            if (shopInfo.subIdList.Count > 0)
            {
                bool allBought = true;
                for (int i = 0; i < shopInfo.subIdList.Count; i++)
                {
                    // Each sub id is matched to its child definition, and the loop stops at the
                    // first item not yet bought.
                    BaseChildActivityDefinition def = activityInfo.definition.childList.Find(p => p.subId == shopInfo.subIdList[i]);
                    if (!ActivityManager.IsGetAwardOver(activityInfo, def))
                    {
                        allBought = false;
                        break;
                    }
                }

                if (allBought)
                {
                    return true;
                }
            }
            

            if (!shopInfo.refreshTime.IsInTodayTimeLocal() && shopInfo.refreshTime < TimeManager.GetServerLocalDateTime())
            {
                return true;
            }

            return false;
        }

        private void RefreshUI(bool isTween)
        {
            var info = HotfixActivityManager.activityRandomShopHandler.GetRandomShopInfo(activityInfo.id);
            // The one-second _isJoin window blocks a second automatic request while the first is
            // in flight.
            if (!_isJoin && IsAutoRefresh(info))
            {
                // Shows placeholders while the server restocks; RefreshNull also sets _isJoin.
                RefreshNull(isTween);
                ReqRefresh(true);
            }
            else
            {
                RefreshList(isTween);
            }

            RefresTimes();
        }
        private void RefreshNull(bool isTween)
        {
            // Exactly three placeholder slots are shown during an automatic refresh, whatever the
            // stock size.
            for (int i = 0; i < 3; i++)
            {
                var item = GetItem(i);
                item.Init(null, isTween);
                item.SetItemSelector(i);
            }

            for (int i = 3; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }

            _grid.Reposition();
            _sv.ResetPosition();
            _isJoin = true;
        }

        /// <summary>
        /// Walks the definition's child list in order, so items appear in definition order rather
        /// than in subIdList order; only children whose subId the server listed get a slot.
        /// </summary>
        private void RefreshList(bool isTween)
        {
            var info = HotfixActivityManager.activityRandomShopHandler.GetRandomShopInfo(activityInfo.id);
            int index = 0;
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                BaseChildActivityDefinition def = activityInfo.definition.childList[i];
                if (info.subIdList.Contains(def.subId))
                {
                    ActivityRandomShopDefinition d = def as ActivityRandomShopDefinition;
                    var item = GetItem(index);
                    item.Init(d, isTween);
                    item.SetItemSelector(index);
                    index += 1;
                }
            }

            // Hides pooled views left over from an earlier, longer list.
            for (int i = index; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
            _grid.Reposition();
            _sv.ResetPosition();
        }

        /// <summary>
        /// Returns the pooled view at index and activates it, or creates a new one from the prefab
        /// under the grid and adds it to the pool. Callers ask for indices in rising order from
        /// zero, so the pool grows one at a time.
        /// </summary>
        private ActivityRandomShopItem GetItem(int index)
        {
            ActivityRandomShopItem item;
            if (index < _itemList.Count)
            {
                item = _itemList[index];
                item.gameObject.SetActive(true);
            }
            else
            {
                var hotfixItem = NGUITools.AddChild(_grid.gameObject, ActivityRandomShopItem).GetComponent<HotfixItem>();
                // A new instance may not have its hotfix panel yet; it is set up by the item
                // type's name before the cast.
                if (hotfixItem.panel == null)
                {
                    hotfixItem.InitWithHotfixName(typeof(ActivityRandomShopItem).Name);
                }
                item = hotfixItem.panel as ActivityRandomShopItem;
                _itemList.Add(item);
            }

            return item;
        }

        /// <summary>
        /// Shows the free-use counter while free refreshes remain, otherwise the cost icon and
        /// amount. Example: freeRefreshTimes 3 and times 1 shows 2/3; at times 3 the cost view
        /// appears instead.
        /// </summary>
        private void RefresTimes()
        {
            var info = HotfixActivityManager.activityRandomShopHandler.GetRandomShopInfo(activityInfo.id);
            if (info.times < _def.freeRefreshTimes)
            {
                _costLabel.gameObject.SetActive(false);
                _refreshLabel.gameObject.SetActive(true);
                if (_refreshIcon != null)
                {
                    _refreshIcon.Clear();
                }
                _refreshLabel.text = string.Format(LangDefined.GetText("免费次数:{0}/{1}"), _def.freeRefreshTimes - info.times, _def.freeRefreshTimes);
            }
            else
            {
                _refreshLabel.gameObject.SetActive(false);
                _costLabel.gameObject.SetActive(true);
                // The cost icon component is added once and reused on later calls.
                if (_refreshIcon == null)
                {
                    _refreshIcon = _costLabel.transform.Find("RefreshIcon").AddComponent<ItemIconLoad>();
                }
                _refreshIcon.Init(_def.refreshCostId);
                _costLabel.text = _def.refreshCostNum.ToString();
            }
        }

        private void SecondsInvoke()
        {
            string des = String.Empty;
            ActivityManager.GetActivityTimeDes(out des, activityInfo, true);
            _timeLabel.text = des;
        }

        /// <summary>
        /// Clears both timers so none fires after the panel is destroyed.
        /// </summary>
        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
        }

        public override void OnDisable()
        {
            // Undoes everything OnEnable subscribed, and clears both flags so a re-enabled panel
            // starts fresh.
            _isJoin = false;
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            UIEventListener.Get(_refreshButton).onClick -= OnRefreshClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            HotfixActivityManager.activityRandomShopHandler.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnJionActivityErrorEvent -= OnJionActivityErrorEvent;
            _isAutomaticRefresh = false;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_refreshButton).onClick += OnRefreshClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            HotfixActivityManager.activityRandomShopHandler.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnJionActivityErrorEvent += OnJionActivityErrorEvent;
        }

        private void OnHelpClick(GameObject go)
        {
            if (activityInfo != null)
            {
                object desData = new string[] { activityInfo.definition.name, activityInfo.definition.des };
                UIManager.ShowModule("DesPanel", desData);
            }
        }

        /// <summary>
        /// Only errors for this activity during an automatic refresh close the default alert;
        /// errors after manual refreshes are left alone.
        /// </summary>
        private void OnJionActivityErrorEvent(uint id)
        {
            if (activityInfo != null && id == activityInfo.id && _isAutomaticRefresh)
            {
                _isAutomaticRefresh = false;
                UIManager.HideModule("DefaultAlertPanel", true);
            }
        }

        /// <summary>
        /// Applies the same auto-refresh check as RefreshUI when the server pushes a change, but
        /// without redrawing. _isJoin is set first so a second push within a second does not send
        /// another request.
        /// </summary>
        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            if (activityInfo != null && id == activityInfo.id)
            {
                var info = HotfixActivityManager.activityRandomShopHandler.GetRandomShopInfo(activityInfo.id);
                if (!_isJoin && IsAutoRefresh(info))
                {
                    _isJoin = true;
                    ReqRefresh(true);
                }
            }
        }

        private void OnJoinActivityEvent(uint id, bool isAddTimes)
        {
            if (activityInfo.id == id)
            {
                // With isAddTimes the shop shows placeholders and plays the rotation effect; after
                // 1.5 seconds TimeoutInvoke redraws. By then the one-second _isJoin window has
                // passed, so RefreshUI checks for an automatic refresh again.
                if (isAddTimes)
                {
                    RefreshNull(false);
                    if (_effectTweens != null)
                    {
                        for (int i = 0; i < _effectTweens.Length; i++)
                        {
                            _effectTweens[i].ResetToStart();
                            _effectTweens[i].PlayForward();
                        }
                    }
                    Tick.AddTimeoutInvoke(TimeoutInvoke, 1.5f);
                }
                else
                {
                    // Any other join result ends a pending automatic refresh and redraws at once
                    // with the tween.
                    _isAutomaticRefresh = false;
                    RefreshUI(true);
                }
            }
        }

        private void TimeoutInvoke()
        {
            RefreshUI(true);
        }

        /// <summary>
        /// Refuses when the activity is no longer open. While free uses remain it requests
        /// directly; otherwise it asks for confirmation with the cost unless the stored no-alert
        /// date is today.
        /// </summary>
        private void OnRefreshClick(GameObject go)
        {
            if (ActivityManager.GetActivityOpenState(activityInfo) != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1f);
                return;
            }
            
            var info = HotfixActivityManager.activityRandomShopHandler.GetRandomShopInfo(activityInfo.id);
            if (info.times < _def.freeRefreshTimes)
            {
                ReqRefresh(false);
                return;
            }

            if (!PrefsManager.GetNoAlertTime(NoAlertKey, 0).IsInTodayTimeLocal())
            {
                var msg = string.Format(LangDefined.GetText("是否使用{0}{1}刷新秘宝?"), _def.refreshCostNum, ItemDefined.GetInstance().GetItemName(_def.refreshCostId));
                var alertInfo = new AlertInfo();
                alertInfo.title = LangDefined.GetText("提示");
                alertInfo.extraData = new Object[] { LangDefined.GetText("今日不再提示"), NoAlertKey };
                alertInfo.message = msg;
                alertInfo.OnConfirm = p =>
                {
                    ReqRefresh(false);
                };
                UIManager.ShowAlert("CanSetStateAlertPanel", alertInfo);
            }
            else
            {
                ReqRefresh(false);
            }
        }

        /// <summary>
        /// Records whether the request was automatic, so OnJionActivityErrorEvent can tell them
        /// apart, and passes 1 for automatic or 2 for manual as the last argument of the join
        /// request.
        /// </summary>
        private void ReqRefresh(bool automaticRefresh)
        {
            if (ActivityManager.GetActivityOpenState(activityInfo) != ActivityOpenState.Activity)
            {
                return;
            }

            if (automaticRefresh)
            {
                _isAutomaticRefresh = true;
                ActivityManager.ReqJoinActivity(_def.id, _def.subId, 1);
            }
            else
            {
                _isAutomaticRefresh = false;
                ActivityManager.ReqJoinActivity(_def.id, _def.subId, 2);
            }
        }

        public override void Start()
        {
        }
    }
}
