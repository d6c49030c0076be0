/*
 * Drives a multi-day pay-prize group. Init takes an activity and keeps its first child definition
 * as the source of the payment threshold. It then builds the day rows, picks which of three action
 * buttons to show, and starts a once-per-second update of the time label. Button state compares
 * the activity's step with that definition's payNum, and compares the calendar days since
 * completion with each child's "day" value. While enabled, the group listens to button clicks and
 * ActivityManager events and reruns RefreshUI for changes to its own activity. Init must follow
 * Awake, because every refresh uses the objects found there.
 */
using System; 
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class FirstPayGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Row prefab, assigned by the owning panel before Init; RefreshList clones it under the
        /// grid.
        /// </summary>
        public UnityEngine.GameObject FirstPayDayItem;
        PreviewLoad _bg;
        UnityEngine.GameObject _closeButton;
        UnityEngine.GameObject _goButton; 
        UnityEngine.GameObject _getAwardButton;
        UnityEngine.GameObject _hasGetButton;
        UnityEngine.GameObject _Button;
        UIScrollView _sv;
        UIGrid _grid;
        ActivityInfo _activityInfo;
        UILabel _timeLabel;
        public int interval = 10;
        /// <summary>
        /// First child of the activity definition; it supplies payNum for the paid check and the
        /// "tran" jump target, and when it is null Init does no refresh.
        /// </summary>
        ActivityPayPrizeDefinition _firstDef;
        public override void Awake()
        {
            _sv = transform.Find("ItemScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _closeButton = transform.Find("CloseButton").gameObject;
            _goButton = transform.Find("GoBtn").gameObject; 
            _getAwardButton = transform.Find("GetAwardBtn").gameObject;
            _hasGetButton = transform.Find("HasGetAwardBtn").gameObject;
            _bg = transform.Find("Bg").AddComponent<PreviewLoad>();
            // Puts the scroll view's panel one depth above the enclosing panel, with the same
            // sorting order, so the list draws over it.
            var _panel = GetComponentInParent<UIPanel>();
            if (_panel != null)
            {
                UIPanel thispanel = _sv.GetComponent<UIPanel>();
                thispanel.depth = _panel.depth + 1;
                thispanel.sortingOrder = _panel.sortingOrder;
            }
            // The time label is optional; without it SecondsInvoke changes nothing.
            var timetrans = transform.Find("TimeLabel");
            if (timetrans != null)
            {
                _timeLabel = timetrans.GetComponent<UILabel>();
            }
        }

        private List<FirstPayDayItem> _itemList = new List<FirstPayDayItem>();

        public void Init(ActivityInfo activityInfo)
        {
            _activityInfo = activityInfo;
            // A null activity returns before any refresh or tick registration, leaving the
            // displayed UI as it was.
            if (_activityInfo == null)
            {
                return;
            }

            _firstDef = null;
            if (_activityInfo.definition.childList.Count > 0)
            {
                _firstDef = _activityInfo.definition.childList[0] as ActivityPayPrizeDefinition;
            }

            if (_firstDef != null)
            {

                RefreshUI();
                // Called once right away so the label is filled before the first tick; removing
                // before adding keeps repeated Init calls from registering the handler twice.
                SecondsInvoke();
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                Tick.AddSecondsInvoke(SecondsInvoke);
            }
        }

        void SecondsInvoke()
        {
            if (_timeLabel != null)
            {
                var dt = HotfixActivityManager.GetClearTime(_activityInfo);

                // MinValue from GetClearTime means there is no clear time, so the general activity
                // time text is shown.
                if (dt == DateTime.MinValue)
                {
                    ActivityManager.GetActivityTimeDes(out string str, _activityInfo);
                    _timeLabel.text = str;
                }
                else
                {
                    // The clear countdown is shown only when the activity has no end time or the
                    // clear time comes before the end; otherwise the end-based description is
                    // used.
                    if (_activityInfo.endTime == DateTime.MinValue || dt < _activityInfo.endTime)
                    {
                        _timeLabel.text = HotfixActivityManager.GetClearTimeDes(dt);
                    }
                    else
                    {
                        ActivityManager.GetActivityTimeDes(out string str, _activityInfo);
                        _timeLabel.text = str;
                    }
                }
            }
        }
        void RefreshUI()
        {
            RefreshDes();
            RefreshBtn();
            RefreshList();
        }

        void RefreshDes()
        {
            // A zero background id clears the preview instead of loading one.
            if (_activityInfo.definition.bgImgId == 0)
            {
                _bg.Clear();
                return;
            }
            _bg.Init("Preview/Activity", _activityInfo.definition.bgImgId);
        }
        /// <summary>
        /// Chooses among the go, claim and claimed buttons. payAll needs both step at least payNum
        /// and a completion time other than MinValue. A child counts as claimable when its day is
        /// at most challDays and it has left times above zero.
        /// </summary>
        void RefreshBtn()
        {
            bool payAll = false;
            var time = DateTime.MinValue;
            if (_activityInfo.step >= _firstDef.payNum)
            {
                time = HotfixActivityPayPrizeHandler.GetCompleteTime(_activityInfo.id);
                if (time != DateTime.MinValue)
                {
                    payAll = true;
                }
            }
            else
            {
                payAll = false;
            }

            bool getOne = false;
            var noretime = TimeManager.GetServerLocalDateTime();

            // Counts calendar days from completion to server time, inclusive, so a completion
            // yesterday gives 2. When payAll is false, time stays MinValue and the large result is
            // never used, because payAll gates the check below.
            var challDays = GetDays(time, noretime) + 1;

            for (int i = 0; i < _activityInfo.definition.childList.Count; i++)
            {
                var childact = _activityInfo.definition.childList[i] as ActivityPayPrizeDefinition;
                string daystr; int day;
                if (childact.passHotData.TryGetValue("day", out daystr))
                {
                    day = Convert.ToInt32(daystr);
                }
                else
                {
                    // A child without a "day" entry gets int.MaxValue, so it can never satisfy
                    // challDays >= day.
                    day = int.MaxValue;
                }

                int _leftDay = ActivityManager.GetAwardLeftTimes(_activityInfo, childact, out var _resetZero);

                if (payAll && challDays >= day && _leftDay > 0)
                {
                    getOne = true;
                    break;
                }
            }

            // Not paid shows go; paid with a claimable day shows claim; paid with nothing
            // claimable shows claimed.
            if (!payAll)
            {
                _hasGetButton.SetActive(false);
                _goButton.SetActive(true);
                _getAwardButton.SetActive(false);
            }
            else if (getOne)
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
        /// <summary>
        /// Reuses existing rows by position and creates rows from the prefab only when the activity
        /// has more children than rows built so far; extra rows are hidden. Each row gets its child
        /// index, which FirstPayDayItem uses for its first-icon layout.
        /// </summary>
        void RefreshList()
        {
            int useCount = 0;
            for (int i = 0; i < _activityInfo.definition.childList.Count; i++)
            {
                ActivityPayPrizeDefinition def = _activityInfo.definition.childList[i] as ActivityPayPrizeDefinition;
                FirstPayDayItem com = null;
                if (useCount < _itemList.Count)
                {
                    com = _itemList[useCount];
                    com.gameObject.SetActive(true);
                }
                else
                {
                    UnityEngine.GameObject ob = NGUITools.AddChild(_grid.gameObject, FirstPayDayItem);
                    // The script instance is taken from the attached HotfixItem's panel; the drag
                    // component lets dragging a row scroll the list.
                    com = ob.AddComponent<HotfixItem>().InitWithHotfixName(nameof(FirstPayDayItem)).panel as FirstPayDayItem;
                    com.transform.AddComponent<UIDragScrollView>();
                    _itemList.Add(com);
                }

                com.Init(def, _activityInfo, i);
                useCount++;
            }
            for (int i = useCount; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }

            _grid.Reposition();
            // Resets the scroll view after repositioning so it starts from the new layout.
            _sv.ResetPosition();
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_closeButton).onClick += OnCloseClick;
            UIEventListener.Get(_goButton).onClick += OnGoClick;
            UIEventListener.Get(_getAwardButton).onClick += OnGetAwardClick;
            // Each subscription here has a matching removal in OnDisable.
            ActivityManager.OnPayAmountEvent += OnPayAmountEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnActivityStateChange += OnActivityStateChange;
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
        }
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
        }
        /// <summary>
        /// A payment only affects which button shows, so only RefreshBtn runs.
        /// </summary>
        private void OnPayAmountEvent(int obj)
        {
            RefreshBtn();
        }

        /// <summary>
        /// Sends one claim request, for the earliest child in definition order with left times
        /// above zero; the award event that follows refreshes the whole group.
        /// </summary>
        void OnGetAwardClick(UnityEngine.GameObject go)
        {
            for (int i = 0; i < _activityInfo.definition.childList.Count; i++)
            {
                var childact = _activityInfo.definition.childList[i] as ActivityPayPrizeDefinition;

                int _leftDay = ActivityManager.GetAwardLeftTimes(_activityInfo, childact, out var _resetZero);
                if (_leftDay > 0)
                {
                    ActivityManager.ReqGetActivityAward(_activityInfo.id, childact.subId);
                    break;
                }
            }
        }

        void OnGoClick(UnityEngine.GameObject go)
        {
            //前往
            if (_firstDef != null && _firstDef.passHotData.ContainsKey("tran"))
            {
                var sid = _firstDef.passHotData["tran"];
                uint id = 0;
                // Only a parsable nonzero "tran" id jumps there; anything else falls through to
                // opening PayPanel with argument 3.
                if (uint.TryParse(sid, out id) && id != 0)
                {
                    PanelGoToUtil.GoTo(id);
                    return;
                }
            }
            UIManager.ShowModule("PayPanel", 3);
        }

        void OnCloseClick(UnityEngine.GameObject go)
        {
            UIManager.HideModule("FirstPayPanel");
            UIManager.HideModule(nameof(FirstPayHaoHuaPanel2));
        }

        public override void Start()
        {
        }
        public override void OnDestory()
        {
            // Drops the per-second tick, as OnDisable does.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }


        void OnServicePushActivityChange(uint id, bool flag)
        {
            // Refreshes only for pushes about the shown activity.
            if (id == _activityInfo.id)
            {
                RefreshUI();
            }
        }
        void OnActivityStateChange()
        {
            // Refreshes on any state change, but only once Init has found a first definition,
            // since RefreshBtn reads _firstDef.payNum.
            if (_activityInfo != null && _firstDef != null)
            {
                RefreshUI();
            }
        }
        void OnStateChange(uint id, string str)
        {//活动状态改变
            if (_activityInfo != null && id == _activityInfo.id)
            {
                RefreshUI();
            }
        }
        void OnGetActivityAwardEvent(uint id, uint subid, string str)
        {
            if (_activityInfo != null && id == _activityInfo.id)
            {
                RefreshUI();
            }
        }


        void OnGetActivityListInfo()
        {
            RefreshUI();
        }

        /// <summary>
        /// Whole days between the two dates after dropping the time of day, so 23:00 to 01:00 the
        /// next day gives 1; the result is negative when end is earlier.
        /// </summary>
        int GetDays(DateTime start, DateTime end)
        {
            DateTime start1 = new DateTime(start.Year, start.Month, start.Day);
            DateTime end1 = new DateTime(end.Year, end.Month, end.Day);
            TimeSpan time = end1 - start1;
            return time.Days;
        }
    }
}
