/*
 * Shows a single tier of a pay-reward activity, chosen by subId into curSubId, with no tab list.
 * Init always starts on the first child tier. The panel also has an optional countdown label
 * refreshed every second through Tick, and an optional description label that swaps with a
 * placeholder node. RefreshUI redraws the background, the buttons and the award list, and the
 * activity and award events subscribed in OnEnable all call it. The per-second callback is
 * registered in Init and removed in both OnDisable and OnDestory, so a panel that is hidden and
 * shown again without a new Init call gets no countdown updates.
 */
using System;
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
    class FirstPayHaoHuaGroup2 : IGameHotFixItemInterface
    {
        private PreviewLoad _bg;
        private GameObject _closeButton;
        private GameObject _goButton;
        private GameObject _getAwardButton;
        private GameObject _hasGetButton;
        private UIScrollView _sv;
        private UIGrid _grid;
        private UILabel _payNumLabel;
        private readonly ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);
        private ActivityInfo _activityInfo;
        private UILabel _timeLabel;
        /// <summary>
        /// subId of the tier on screen. RefreshCurAward, RefreshBtn and OnGoClick look it up with
        /// Find, so a subId that is not in childList makes their lookups return null.
        /// </summary>
        private uint curSubId;
        /// <summary>
        /// Optional label for the tier description; it stays null when its node is missing.
        /// </summary>
        private UILabel _backValueLabel;
        /// <summary>
        /// Optional node shown instead of _backValueLabel when the tier has no description.
        /// </summary>
        private Transform _noBackValue;

        /// <summary>
        /// CloseButton, GoBtn, GetAwardBtn, HasGetAwardBtn, curCountLabel, Bg and the item grid are
        /// required, and a missing one throws. TimeLabel, BackValueLabel and NoBackValue may be
        /// absent.
        /// </summary>
        public override void Awake()
        {
            _sv = transform.Find("ItemScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();


            _closeButton = transform.Find("CloseButton").gameObject;
            _goButton = transform.Find("GoBtn").gameObject;
            _getAwardButton = transform.Find("GetAwardBtn").gameObject;
            _hasGetButton = transform.Find("HasGetAwardBtn").gameObject;
            _payNumLabel = transform.Find("curCountLabel").GetComponent<UILabel>();
            _bg = transform.Find("Bg").AddComponent<PreviewLoad>();

            transform.GetComponentInParent<UIPanel>();
            _sv.GetComponent<UIPanel>().UpdatePanelOrder(2);
            Transform timeTran = transform.Find("TimeLabel");
            if (timeTran != null)
            {
                _timeLabel = timeTran.GetComponent<UILabel>();
            }
            Transform backValueTran = transform.Find("BackValueLabel");
            if (backValueTran != null)
            {
                _backValueLabel = backValueTran.GetComponent<UILabel>();
            }
            _noBackValue = transform.Find("NoBackValue");
        }

        /// <summary>
        /// A null activity, or one with no child tiers, returns early without drawing anything or
        /// starting the countdown.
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

                curSubId = _activityInfo.definition.childList[0].subId;
                RefreshUI();
                ShowHero();
                // Runs the countdown once right away so the label has text before the first tick.
                // Removing the callback before adding it keeps one registration when Init is
                // called more than once.
                SecondsInvoke();
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                Tick.AddSecondsInvoke(SecondsInvoke);

            }
        }
        /// <summary>
        /// If the clear time is DateTime.MinValue, shows the general activity time text. If the
        /// clear time falls before endTime, or endTime is unset, shows the clear-time text.
        /// Otherwise falls back to the activity text. Example: clear time 10:00 and end time 12:00
        /// → clear-time text.
        /// </summary>
        private void SecondsInvoke()
        {
            if (_timeLabel != null)
            {
                DateTime time = HotfixActivityManager.GetClearTime(_activityInfo);
                if (time == DateTime.MinValue)
                {
                    ActivityManager.GetActivityTimeDes(out string timeDes, _activityInfo, true);
                    _timeLabel.text = timeDes;
                }
                else
                {
                    if (_activityInfo.endTime == DateTime.MinValue || time < _activityInfo.endTime)
                    {
                        _timeLabel.text = HotfixActivityManager.GetClearTimeDes(time);
                    }
                    else
                    {
                        ActivityManager.GetActivityTimeDes(out string timeDes, _activityInfo, true);
                        _timeLabel.text = timeDes;
                    }
                }
            }
        }

        /// <summary>
        /// Has no tab step; it redraws only the background, the buttons and the award list for
        /// curSubId.
        /// </summary>
        private void RefreshUI()
        {
            RefreshDes();
            RefreshBtn();
            RefreshCurAward();
        }

        private void RefreshCurAward()
        {
            // A subId that is not found leaves the threshold label, the awards and the description
            // unchanged.
            BaseChildActivityDefinition childDef = _activityInfo.definition.childList.Find(p => p.subId == curSubId);
            if (childDef != null)
            {
                ActivityPayPrizeDefinition def = childDef as ActivityPayPrizeDefinition;
                _payNumLabel.text = string.Format(LangDefined.GetText("{0}元"), def.payNum);
                RefreshList(def.award, def);
                // A non-empty description shows _backValueLabel with that text and hides
                // _noBackValue. An empty description does the reverse. Each node is touched only
                // if Awake found it.
                if (!string.IsNullOrEmpty(childDef.des))
                {
                    if (_backValueLabel != null)
                    {
                        _backValueLabel.gameObject.SetActive(true);
                        _backValueLabel.text = childDef.des;
                    }
                    if (_noBackValue != null)
                    {
                        _noBackValue.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (_backValueLabel != null)
                    {
                        _backValueLabel.gameObject.SetActive(false);
                    }
                    if (_noBackValue != null)
                    {
                        _noBackValue.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Reuses icons by position and creates new ones from the shared icon cache only when the
        /// list is too short, then hides the surplus. All icons share the tier's IsGetAwardOver
        /// value as isSelect. The grid is repositioned before the scroll view is reset.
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
        /// The background is changed only while it is active in the hierarchy. An id of 0 clears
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
        /// Go is shown when step is below payNum, GetAward when the tier is reached and
        /// GetAwardLeftTimes is above 0, and HasGet otherwise. Example: payNum 6, step 6, 1 time
        /// left → GetAward. def comes from the curSubId lookup and is dereferenced directly.
        /// </summary>
        private void RefreshBtn()
        {
            ActivityPayPrizeDefinition def = _activityInfo.definition.childList.Find(p => p.subId == curSubId) as ActivityPayPrizeDefinition;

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

        protected UIUnitResView _model;
        /// <summary>
        /// Creates the model view from "HeroModel" the first time unitImgId is nonzero. An id of 0
        /// clears only a model that already exists.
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

        /// <summary>
        /// Stops the per-second countdown before removing the same handlers that OnEnable added.
        /// </summary>
        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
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

        private void OnPayAmountEvent(int obj)
        {
            RefreshUI();
        }

        /// <summary>
        /// Claims the first tier in childList with times left, whatever curSubId is, and sends at
        /// most one request per click.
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
        /// A "tran" entry that parses to a nonzero uint jumps to that target. Any other case opens
        /// "PayPanel" with argument 3.
        /// </summary>
        private void OnGoClick(GameObject go)
        {
            ActivityPayPrizeDefinition def = _activityInfo.definition.childList.Find(p => p.subId == curSubId) as ActivityPayPrizeDefinition; ;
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


        /// <summary>
        /// Hides the module under both registered names, so the close works whichever name opened
        /// it.
        /// </summary>
        private void OnCloseClick(GameObject go)
        {
            UIManager.HideModule(HotfixUIModuleName.FirstPayHaoHuaPanel);
            UIManager.HideModule(typeof(FirstPayHaoHuaPanel2).Name);
        }

        public override void Start()
        {

        }

        /// <summary>
        /// Removes the per-second callback again in case the object is destroyed without going
        /// through OnDisable.
        /// </summary>
        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        private void OnServicePushActivityChange(uint id, bool flag)
        {
            RefreshUI();
        }

        private void OnActivityStateChange()
        {
            RefreshUI();
        }

        /// <summary>
        /// Skips the refresh when Init has not run yet or was given a null activity.
        /// </summary>
        private void OnStateChange(uint id, string str)
        {
            if (_activityInfo != null)
            {
                RefreshUI();
            }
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
        /// Cuts both times down to midnight and returns whole days between them. Example: 22:00 on
        /// one day to 02:00 two days later gives 2.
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
