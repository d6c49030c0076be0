/*
 * Shows a daily-shop activity's pile rewards: days with a single reward definition go into a
 * horizontal loop scroll view, while a day with several definitions becomes a pick-one pile drawn
 * as ActivityDailyShopPileSelect views in a grid. Init groups the activity's PileAward children by
 * day, picks the scroll view's start index and calls RefreshUI, which sets the labels and the
 * get-button state and rebuilds the choice views. Clicking a choice calls back into OnSelect,
 * which records _selectDef, and the get button sends that definition's subId through
 * ActivityManager.ReqJoinActivity. Join and step-update events for the same activity id rebuild
 * the pile, which clears the selection, and redraw the scroll items.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;


namespace Dalnoro.Module
{
    public class ActivityDailyShopPilePanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Number of cells per drag step; Awake sets the drag distance to 120 per cell plus 10, so
        /// the default of 1 gives 130.
        /// </summary>
        public static int ShowNum = 1;
        /// <summary>
        /// Prefab of one pile choice, cloned into _grid by RefreshItemList.
        /// </summary>
        private GameObject ActivityDailyShopPileSelect;
        private UIGrid _grid;
        private UILabel _desLabel;
        private UILabel _tipsLabel;
        private UILabel _dayLabel;
        private UIWidget _getButton;
        private HotfixCurrencyLoopScrollView _sv;
        private ActivityInfo _info;
        private PrefabMount _prefabMount;

        /// <summary>
        /// First definition of the day with several choices; it stands for the whole pile in every
        /// day and claim check. It and _defList stay null when no day has more than one definition.
        /// </summary>
        private ActivityDailyShopDefinition _def;
        /// <summary>
        /// The choice the player picked. Only OnSelect sets it, and each rebuild of the choice list
        /// clears it.
        /// </summary>
        private ActivityDailyShopDefinition _selectDef;
        private List<ActivityDailyShopDefinition> _defList;
        /// <summary>
        /// Pooled choice views. They are reused by index and hidden, not destroyed, when the pile
        /// has fewer choices.
        /// </summary>
        private List<ActivityDailyShopPileSelect> _itemList = new List<ActivityDailyShopPileSelect>();

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            ActivityDailyShopPileSelect = _prefabMount.GetGameObject("ActivityDailyShopPileSelect");

            maskClickClose = false;
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _tipsLabel = transform.Find("TipsLabel").GetComponent<UILabel>();
            _dayLabel = transform.Find("DayLabel").GetComponent<UILabel>();
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
            _getButton = transform.Find("GetButton").GetComponent<UIWidget>();
            // The loop scroll view is added here at runtime, so Awake must run before Init hands
            // it data.
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.isImmediately = true;
            _sv.immediatelyNum = 6;
            var dragDis = (120 * ShowNum) + 10;
            _sv.ConfigScrollView(_prefabMount.GetGameObject("ActivityDailyShopPileItem"), ArrangeDirection.Horizontal, dragDis, 100, 0, 1, false);

        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // _def and _defList are cleared first so a pile from an earlier opening is not
            // redrawn. A missing activity, one without a definition, or one that is not DailyShop
            // closes the panel at once.
            _info = obj as ActivityInfo;
            _def = null;
            _defList = null;
            if (_info == null || _info.definition == null || _info.definition.type != HotfixActivityType.DailyShop)
            {
                UIManager.HideModule(HotfixUIModuleName.ActivityDailyShopPilePanel, true);
                return;
            }

            _desLabel.text = _info.definition.des;
            // Groups the PileAward children by day. A day with one definition is a fixed reward,
            // and a day with several is a pick-one pile.
            Dictionary<uint, List<ActivityDailyShopDefinition>> _defDict = new Dictionary<uint, List<ActivityDailyShopDefinition>>();
            for (int i = 0; i < _info.definition.childList.Count; i++)
            {
                ActivityDailyShopDefinition def = _info.definition.childList[i] as ActivityDailyShopDefinition;
                if (def != null && def.type == ActivityDailyShopHandler.PileAward)
                {
                    List<ActivityDailyShopDefinition> _tempList;
                    if (_defDict.TryGetValue(def.day, out _tempList))
                    {
                        _tempList.Add(def);
                    }
                    else
                    {
                        _tempList = new List<ActivityDailyShopDefinition>();
                        _defDict[def.day] = _tempList;
                        _tempList.Add(def);
                    }
                }
            }
            var list = new List<HotfixCurrencyLoopBaseInfo>();
            int defaultIndex = -1;
            var shopInfo = HotfixActivityManager.activityDailyShopHandler.GetDailyShopInfo(_info);
            var loop = shopInfo.loop;
            // Dictionary enumeration order sets the scroll list order. If more than one day has
            // several definitions, each overwrites _def and _defList, so only one pile is kept.
            foreach (var item in _defDict)
            {
                if (item.Value.Count == 1)
                {
                    var temp = new HotfixCurrencyLoopBaseInfo();
                    temp.hotfixExtendedDict = new Dictionary<string, object>();
                    var def = item.Value[0];
                    // The start index goes to the first single-reward day that is either reached
                    // but unclaimed or not yet reached; reached and claimed days are skipped.
                    // Example: maxDay 7, loop 2 and def.day 3 give curDay 17; with step 17 and no
                    // claim, or with step 12, that day becomes the start.
                    if (defaultIndex == -1)
                    {
                        var curDay = def.day + (loop * shopInfo.maxDay);  //当前天数
                        if (_info.step >= curDay)
                        {
                            if (!shopInfo.IsGeted(def, loop))
                            {
                                defaultIndex = list.Count;
                            }
                        }
                        else
                        {
                            defaultIndex = list.Count;
                        }
                    }
                    temp.hotfixExtendedDict["def"] = item.Value[0];
                    temp.hotfixExtendedDict["info"] = _info;
                    list.Add(temp);
                }
                else if (item.Value.Count > 1)
                {
                    _def = item.Value[0];
                    _defList = item.Value;
                }
            }

            // If the list is empty, or every listed day is reached and claimed, the view starts at
            // index 0.
            if (defaultIndex == -1)
            {
                defaultIndex = 0;
            }
            _sv.Init(list, defaultIndex, false);
            RefreshUI(false);
        }

        /// <summary>
        /// With isRefersh true, only the active choice views are restyled with the current
        /// selection; with false, the list is rebuilt and the selection cleared. It returns early
        /// when there is no pile.
        /// </summary>
        private void RefreshUI(bool isRefersh)
        {
            if (_defList == null)
            {
                return;
            }
            var isGeted = false;
            _dayLabel.text = string.Format(LangDefined.GetText("购买{0}日奖励"), _def.day);
            _tipsLabel.text = string.Format(LangDefined.GetText("购买{0}天以上奖励{1}选1"), _def.day, _defList.Count);
            var shopInfo = HotfixActivityManager.activityDailyShopHandler.GetDailyShopInfo(_info);
            var loop = shopInfo.loop;
            // Converts the pile day to an absolute day in the current loop, as Init does. The
            // button is gray unless that day is reached and unclaimed. isGeted is true only when
            // it is reached and claimed, which lets the choice views gray the claimed choice.
            var realday = _def.day + (loop * shopInfo.maxDay);
            if (_info.step >= realday)
            {
                if (shopInfo.IsGeted(_def, loop))
                {
                    _getButton.SetGray(true);
                    isGeted = true;
                }
                else
                {
                    _getButton.SetGray(false);
                }
            }
            else
            {
                _getButton.SetGray(true);
            }

            if (isRefersh)
            {
                for (int i = 0; i < _itemList.Count; i++)
                {
                    var item = _itemList[i];
                    if (item.gameObject.activeSelf)
                    {
                        item.RefreshUI(isGeted, shopInfo.lastSubId, _selectDef);
                    }
                }
            }
            else
            {
                RefreshItemList(isGeted, shopInfo.lastSubId);
            }
        }
        /// <summary>
        /// Grows _itemList as needed and reuses existing views by index. Views past _defList.Count
        /// are hidden before the grid is repositioned.
        /// </summary>
        private void RefreshItemList(bool isGeted, uint lastSubId)
        {
            _selectDef = null;
            var i = 0;
            for (; i < _defList.Count; i++)
            {
                var def = _defList[i];
                ActivityDailyShopPileSelect item = null;
                if (i >= _itemList.Count)
                {
                    var temp = NGUITools.AddChild(_grid.gameObject, ActivityDailyShopPileSelect).GetComponent<HotfixItem>();
                    // A freshly cloned HotfixItem may not have its panel yet, so the panel is
                    // created from the choice type's name before the cast.
                    if (temp.panel == null)
                    {
                        temp.InitWithHotfixName(typeof(ActivityDailyShopPileSelect).Name);
                    }
                    item = temp.panel as ActivityDailyShopPileSelect;
                    _itemList.Add(item);
                }
                else
                {
                    item = _itemList[i];
                    item.gameObject.SetActive(true);
                }
                // Removing before adding keeps exactly one OnSelect subscription per view, even
                // when views are reused across rebuilds.
                item.OnSelect -= OnSelect;
                item.OnSelect += OnSelect;
                item.Init(def, isGeted, lastSubId);
            }

            for (int j = i; j < _itemList.Count; j++)
            {
                _itemList[j].gameObject.SetActive(false);
            }

            _grid.Reposition();
        }

        /// <summary>
        /// obj is the choice view's root GameObject, so the view is found through its HotfixItem.
        /// Clicking the choice that is already selected does nothing. The selection changes only
        /// when the pile day is reached and unclaimed; a reached but claimed pile ignores the
        /// click, and an unreached one shows a tip.
        /// </summary>
        private void OnSelect(object obj)
        {
            var go = obj as GameObject;
            var bubble = go.GetComponent<HotfixItem>();
            var item = bubble.panel as ActivityDailyShopPileSelect;
            if (item != null && _selectDef != item.def)
            {
                if (item.def != null)
                {
                    var isGeted = false;
                    var shopInfo = HotfixActivityManager.activityDailyShopHandler.GetDailyShopInfo(_info);
                    var loop = shopInfo.loop;
                    var realday = _def.day + (loop * shopInfo.maxDay);
                    if (_info.step >= realday)
                    {
                        if (!shopInfo.IsGeted(_def, loop))
                        {
                            _selectDef = item.def;
                            for (int i = 0; i < _itemList.Count; i++)
                            {
                                ActivityDailyShopPileSelect tempItem = _itemList[i];
                                if (tempItem.gameObject.activeSelf)
                                {
                                    // isGeted stays false here because the pile is known to be
                                    // unclaimed, so no choice is grayed.
                                    tempItem.RefreshUI(isGeted, shopInfo.lastSubId, _selectDef);
                                }
                            }
                            return;
                        }
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("未达到领取条件,无法选择"));
                    }
                }
            }
        }
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Undoes every subscription OnEnable adds and each view's OnSelect added by
        /// RefreshItemList, so a hidden panel gets no callbacks.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_getButton).onClick -= OnGetClick;
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].OnSelect -= OnSelect;
            }
            HotfixActivityManager.activityDailyShopHandler.OnDailyShopStepUpdate -= OnDailyShopStepUpdate;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_getButton).onClick += OnGetClick;
            HotfixActivityManager.activityDailyShopHandler.OnDailyShopStepUpdate += OnDailyShopStepUpdate;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
        }

        /// <summary>
        /// Only joins for this panel's activity rebuild the pile, which drops the current
        /// selection, and redraw the scroll items.
        /// </summary>
        private void OnJoinActivityEvent(uint id, uint arg2, string arg3, int? arg4)
        {
            if (_info != null && id == _info.id)
            {
                RefreshUI(false);
                _sv.UpdateAllItem();
            }
        }

        /// <summary>
        /// Same refresh as a join, triggered when the shop step of this panel's activity changes.
        /// </summary>
        private void OnDailyShopStepUpdate(uint id)
        {
            if (_info != null && id == _info.id)
            {
                RefreshUI(false);
                _sv.UpdateAllItem();
            }
        }

        /// <summary>
        /// Claims the pile only while the activity is in progress, the pile day is reached, the
        /// pile is unclaimed and a choice is selected; the request carries the chosen subId. A
        /// reached but claimed pile does nothing, and an activity not in progress shows the ended
        /// tip.
        /// </summary>
        private void OnGetClick(GameObject go)
        {
            if (_info != null && _def != null)
            {
                if (ActivityManager.GetActivityOpenState(_info) == ActivityOpenState.InActivity)
                {
                    var shopInfo = HotfixActivityManager.activityDailyShopHandler.GetDailyShopInfo(_info);
                    var loop = shopInfo.loop;
                    var realday = _def.day + (loop * shopInfo.maxDay);
                    if (_info.step >= realday && !shopInfo.IsGeted(_def, loop))
                    {
                        if (_selectDef == null)
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("请先选择奖励"));
                            return;
                        }


                        ActivityManager.ReqJoinActivity(_info.id, _selectDef.subId, null, null, true, null);
                    }
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                }
            }
        }
        public override void Start()
        {
        }

    }
}
