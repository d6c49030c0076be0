/*
 * Shows a tiered pay-reward activity one tier at a time: tab items list every tier, a grid of
 * icons shows the awards of the selected tier, and one of three buttons shows whether that tier is
 * still to be reached, can be claimed, or is already claimed. Init picks the starting tier into
 * curIndex, and RefreshUI then redraws the background, the buttons, the tabs, the award list and
 * the tab labels from _activityInfo. A tab click only changes curIndex and redraws the parts that
 * depend on it. Every activity or award event subscribed in OnEnable triggers a full RefreshUI, so
 * Init must have set a non-null _activityInfo before any of those events fire.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.Misc;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{

    class FirstPayHaoHuaGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Prefab cloned under _tabGrid whenever RefreshList needs more tab items than _tabList
        /// holds, so it must be assigned before the first refresh.
        /// </summary>
        public GameObject tabItemPerfab;
        private PreviewLoad _bg;
        private GameObject _closeButton;
        private GameObject _goButton;
        private GameObject _getAwardButton;
        private GameObject _hasGetButton;
        private UIScrollView _sv;
        private UIGrid _grid;
        private UIScrollView _tabSv;
        private UIGrid _tabGrid;
        private UILabel _payNumLabel;
        /// <summary>
        /// Award icons are reused by position across refreshes, and any icon past the current award
        /// count is hidden rather than removed.
        /// </summary>
        private readonly ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);
        /// <summary>
        /// One tab item per child definition, reused the same way as the icons; each item's index
        /// equals its position in childList.
        /// </summary>
        private readonly List<FirstPayHaoHuaTabItem> _tabList = new List<FirstPayHaoHuaTabItem>();
        private ActivityInfo _activityInfo;
        /// <summary>
        /// Position of the selected tier in definition.childList. RefreshCurAward, RefreshBtn and
        /// OnGoClick use it directly as a list index, so it must stay below childList.Count.
        /// </summary>
        private uint curIndex;



        /// <summary>
        /// Looks up child nodes by fixed names, so a renamed or missing node throws here. The item
        /// scroll panel and the tab scroll panel get the orders 2 and 4.
        /// </summary>
        public override void Awake()
        {
            _sv = transform.Find("ItemScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

            _tabSv = transform.Find("tabScroll View").GetComponent<UIScrollView>();
            _tabGrid = _tabSv.transform.Find("Grid").GetComponent<UIGrid>();

            _closeButton = transform.Find("CloseButton").gameObject;
            _goButton = transform.Find("GoBtn").gameObject;

            _getAwardButton = transform.Find("GetAwardBtn").gameObject;
            _hasGetButton = transform.Find("HasGetAwardBtn").gameObject;
            _payNumLabel = transform.Find("curCountLabel").GetComponent<UILabel>();
            _bg = transform.Find("Bg").AddComponent<PreviewLoad>();

                transform.GetComponentInParent<UIPanel>();
                _sv.GetComponent<UIPanel>().UpdatePanelOrder(2);
                _tabSv.GetComponent<UIPanel>().UpdatePanelOrder(4);
        }

        /// <summary>
        /// A null activity, or one with no child tiers, returns early and leaves the panel undrawn.
        /// </summary>
        public void Init(ActivityInfo activityInfo)
        {
            _activityInfo = activityInfo;
            if (_activityInfo == null)
            {
                return;
            }
            if (_activityInfo.definition.childList.Count > 0)
            {

                // Stops at the first tier that is either reached but not claimed (IsGetAwardOver
                // is false) or not reached yet. If no tier qualifies, the loop runs out and
                // curIndex stays on the last index. Example: step 60, with tier 30 claimed, tier
                // 50 not claimed and tier 100 → i = 0 is skipped and the loop breaks at i = 1.
                for (int i = 0; i < _activityInfo.definition.childList.Count; i++)
                {
                    // Each child must be an ActivityPayPrizeDefinition, because p is dereferenced
                    // with no null check.
                    ActivityPayPrizeDefinition p = _activityInfo.definition.childList[i] as ActivityPayPrizeDefinition;
                    curIndex = (uint)i;
                    if ((p.payNum <= _activityInfo.step && !ActivityManager.IsGetAwardOver(p)) || p.payNum > _activityInfo.step)
                    {
                        break;
                    }
                }
                RefreshUI();
                ShowHero();


            }
        }


        /// <summary>
        /// RefreshList builds or reuses the tab items and calls Init on them before RefreshTab sets
        /// their selection and labels, so a newly created tab already has its def when its label is
        /// written.
        /// </summary>
        private void RefreshUI()
        {
            RefreshDes();
            RefreshBtn();
            RefreshList();
            RefreshCurAward();
            RefreshTab();
        }

        /// <summary>
        /// Selects the tab whose index equals curIndex and writes the progress as "step/payNum". It
        /// uses the tab's own activityInfo when that is set, and the panel's activity otherwise.
        /// Example: step 60 and payNum 100 give "60/100". An exception inside the block is caught,
        /// so that tab keeps its old label and the loop moves on to the next tab.
        /// </summary>
        private void RefreshTab()
        {
            foreach (FirstPayHaoHuaTabItem item in _tabList)
            {
                item.select.selected = item.index == curIndex;
                try
                {
                    if (item.activityInfo == null)
                    {
                        item.label.text = $"{_activityInfo.step}/{item.def.payNum}";
                    }
                    else
                    {
                        item.label.text = $"{item.activityInfo.step}/{item.def.payNum}";
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Puts the selected tier's pay threshold into _payNumLabel through the localized format
        /// text, then rebuilds the icon grid with that tier's awards.
        /// </summary>
        private void RefreshCurAward()
        {
            BaseChildActivityDefinition childDef = _activityInfo.definition.childList[(int)curIndex];
            if (childDef != null)
            {
                ActivityPayPrizeDefinition def = childDef as ActivityPayPrizeDefinition;
                _payNumLabel.text = string.Format(LangDefined.GetText("{0}元"), def.payNum);
                RefreshList(def.award, def);
            }
        }

        /// <summary>
        /// Reuses icons by position and takes new ones from the shared icon cache under _grid only
        /// when the list is too short, then hides the surplus. Every icon shown gets the same
        /// isSelect value, taken from the tier's IsGetAwardOver. Reposition runs before
        /// ResetPosition so the scroll view fits the new layout.
        /// </summary>
        private void RefreshList(ActivityItemList award, ActivityPayPrizeDefinition def)
        {
            for (int i = 0; i < award.list.Count; ++i)
            {
                AwardInfoDefinition info = award.list[i];
                CommonIcon ci = null;
                if (i < _iconList.Count)
                {
                    ci = _iconList[i];
                    ci.gameObject.SetActive(true);
                }
                else
                {
                    ci = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                    _iconList.Add(ci);
                }
                // Lets a drag that starts on an icon scroll _sv.
                ci.AddComponent<UIDragScrollView>();
                ci.UpdateIcon(info.id, info.type, info.count, false, true, 85, ci.gameObject, TipsTriggerType.ClickForTips, 2);
                ci.isSelect = ActivityManager.IsGetAwardOver(def);

            }

            for (int i = award.list.Count; i < _iconList.Count; ++i)
            {
                _iconList[i].gameObject.SetActive(false);
            }

            _grid.Reposition();
            _sv.ResetPosition();

        }


        /// <summary>
        /// Touches the background only while it is active in the hierarchy. An image id of 0 clears
        /// it, and any other id is loaded from "Preview/Activity" in the system language.
        /// </summary>
        private void RefreshDes()
        {
            if (_bg.gameObject.activeInHierarchy)
            {
                if (_activityInfo.definition.bgImgId == 0)
                {
                    _bg.Clear();
                }
                else
                {
                    _bg.Init("Preview/Activity", _activityInfo.definition.bgImgId, LangManager.systemLang);

                }
            }
        }
        /// <summary>
        /// Shows exactly one button. Go is shown while step is below payNum. GetAward is shown when
        /// step has reached payNum and GetAwardLeftTimes is above 0. HasGet is shown otherwise.
        /// Example: payNum 50, step 60 and 0 times left → HasGet.
        /// </summary>
        private void RefreshBtn()
        {
            ActivityPayPrizeDefinition def = _activityInfo.definition.childList[(int)curIndex] as ActivityPayPrizeDefinition;

            bool canget = false;
            DateTime finishdata = DateTime.MinValue;
            if (_activityInfo.step >= def.payNum)
            {
                canget = true;
            }
            bool hasget = false;
            DateTime curTime = TimeManager.GetServerLocalDateTime();
            int totalDays = GetDays(finishdata, curTime);

            bool isReset;
            int leftTimes = ActivityManager.GetAwardLeftTimes(_activityInfo, def, out isReset);

            // hasget is true here only when the tier is reached and can still be claimed, which is
            // what selects the GetAward button below.
            if (canget && leftTimes > 0)
            {
                hasget = true;
            }
            else
            {
                hasget = false;

            }

            if (!canget)
            {
                _hasGetButton.SetActive(false);
                _goButton.SetActive(true);
                _getAwardButton.SetActive(false);
            }
            else
            {
                if (hasget)
                {
                    _hasGetButton.SetActive(false);
                    _goButton.SetActive(false);
                    _getAwardButton.SetActive(true);
                }
                else
                {
                    _hasGetButton.SetActive(true);
                    _goButton.SetActive(false);
                    _getAwardButton.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Makes one tab per child tier, reusing hidden tabs before creating new ones, and hides
        /// any extra tabs. The i passed to item.Init becomes the tab index that RefreshTab compares
        /// with curIndex.
        /// </summary>
        private void RefreshList()
        {
            int count = 0;

            for (int i = 0; i < _activityInfo.definition.childList.Count; i++)
            {

                ActivityPayPrizeDefinition def = _activityInfo.definition.childList[i] as ActivityPayPrizeDefinition;

                FirstPayHaoHuaTabItem item = null;
                if (count < _tabList.Count)
                {
                    item = _tabList[count];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    // Clones the prefab under the tab grid and binds a HotfixItem to
                    // "FirstPayHaoHuaTabItem"; its panel is cast to the tab type. Only newly
                    // created tabs get the drag component and the click callback, so reused tabs
                    // keep theirs.
                    item = NGUITools.AddChild(_tabGrid.gameObject, tabItemPerfab).AddComponent<HotfixItem>().InitWithHotfixName("FirstPayHaoHuaTabItem").panel as FirstPayHaoHuaTabItem;
                    item.transform.AddComponent<UIDragScrollView>();
                    item.clickCallback = ClickTabCallback;
                    _tabList.Add(item);

                }
                item.Init(def, _activityInfo, i);
                count++;
            }
            for (int i = count; i < _tabList.Count; ++i)
            {
                _tabList[i].gameObject.SetActive(false);
            }

            _tabGrid.Reposition();
            _tabSv.ResetPosition();
        }

        protected UIUnitResView _model;
        /// <summary>
        /// Creates the model view from "HeroModel" the first time unitImgId is nonzero and reuses
        /// it afterwards. An id of 0 only clears a model that already exists.
        /// </summary>
        private void ShowHero()
        {
            if (_activityInfo.definition.unitImgId != 0)
            {
                if (_model == null)
                {
                    _model = transform.Find("HeroModel").AddComponent<UIUnitResView>();
                }
                _model.Init(_activityInfo.definition.unitImgId);
            }
            else
            {
                if (_model != null)
                {
                    _model.Clear();
                }
            }
        }

        /// <summary>
        /// Every subscription here has a matching removal in OnDisable. Keep the two lists in step,
        /// or handlers pile up each time the panel is enabled again.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_closeButton).onClick += OnCloseClick;
            UIEventListener.Get(_goButton).onClick += OnGoClick;
            UIEventListener.Get(_getAwardButton).onClick += OnGetAwardClick;
            ActivityManager.OnPayAmountEvent += OnPayAmountEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnActivityStateChange += OnActivityStateChange;
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            AwardManager.OnAwardValueChanged += OnActivityAwardChanaged;
            AwardManager.OnExchanged += OnActivityAwardChanaged;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_closeButton).onClick -= OnCloseClick;
            UIEventListener.Get(_goButton).onClick -= OnGoClick;
            UIEventListener.Get(_getAwardButton).onClick -= OnGetAwardClick;

            ActivityManager.OnPayAmountEvent -= OnPayAmountEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnActivityStateChange -= OnActivityStateChange;
            ActivityManager.OnStateChange -= OnStateChange;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            AwardManager.OnAwardValueChanged -= OnActivityAwardChanaged;
            AwardManager.OnExchanged -= OnActivityAwardChanaged;
        }

        private void OnActivityAwardChanaged(AwardTimesInfo obj)
        {
            RefreshUI();
        }

        /// <summary>
        /// A tab click redraws only the award list, the tab selection and the buttons. The
        /// background and the tab set are left as they are.
        /// </summary>
        private void ClickTabCallback(uint index)
        {
            curIndex = index;
            RefreshCurAward();
            RefreshTab();
            RefreshBtn();
        }

        private void OnPayAmountEvent(int obj)
        {
            RefreshUI();
        }

        /// <summary>
        /// Requests the first tier in childList that has times left, which may not be the tier on
        /// screen. Example: tiers 0 and 1 are both claimable while tab 1 is selected → the request
        /// is for tier 0. Each click sends at most one request.
        /// </summary>
        private void OnGetAwardClick(GameObject go)
        {
            for (int i = 0; i < _activityInfo.definition.childList.Count; i++)
            {

                ActivityPayPrizeDefinition def = _activityInfo.definition.childList[i] as ActivityPayPrizeDefinition;
                bool isReset;
                int leftTimes = ActivityManager.GetAwardLeftTimes(_activityInfo, def, out isReset);
                if (leftTimes > 0)
                {
                    ActivityManager.ReqGetActivityAward(_activityInfo.id, def.subId, null);
                    break;
                }

            }
        }

        /// <summary>
        /// When the selected tier's passHotData has a "tran" entry that parses to a nonzero uint,
        /// the click jumps to that target. Otherwise it opens "PayPanel" with argument 3.
        /// </summary>
        private void OnGoClick(GameObject go)
        {
            ActivityPayPrizeDefinition def = _activityInfo.definition.childList[(int)curIndex] as ActivityPayPrizeDefinition;
            if (def != null && def.passHotData.ContainsKey("tran"))
            {
                string tranValue = def.passHotData["tran"];
                uint goToId = 0;
                if (uint.TryParse(tranValue, out goToId) && goToId != 0)
                {
                    PanelGoToUtil.GoTo(goToId);
                    return;
                }
            }
            UIManager.ShowModule("PayPanel", 3);
        }


        private void OnCloseClick(GameObject go)
        {
            UIManager.HideModule(HotfixUIModuleName.FirstPayHaoHuaPanel);
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        private void OnServicePushActivityChange(uint id, bool flag)
        {
            RefreshUI();
        }

        private void OnActivityStateChange()
        {
            RefreshUI();
        }

        private void OnStateChange(uint id, string str)
        {
            RefreshUI();
        }

        private void OnGetActivityAwardEvent(uint id, uint subid, string str)
        {
            RefreshUI();
        }

        private void OnGetActivityListInfo()
        {
            RefreshUI();
        }
        /// <summary>
        /// Cuts both times down to midnight and returns the whole-day difference. Example: 23:00 on
        /// one day to 01:00 on the next gives 1.
        /// </summary>
        private int GetDays(DateTime start, DateTime end)
        {
            start = new DateTime(start.Year, start.Month, start.Day);
            end = new DateTime(end.Year, end.Month, end.Day);
            TimeSpan span = end - start;
            return span.Days;
        }
    }

}
