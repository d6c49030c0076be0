/*
 * Runs the panel for a staged tour activity. It shows the activity's remaining time and one of
 * three views: a countdown with the running stage's item, the list of every stage, or the rewards
 * of a stage whose time has passed. It also shows a join-reward button. Awake looks up the child
 * widgets by path, Init starts a per-second RefreshTime tick and calls RefreshUI, and RefreshUI
 * rebuilds everything from the tour handler's ActivityTourInfo. Clicks send join requests through
 * ActivityManager, and the join event for this activity's id triggers another RefreshUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


using Dalnoro.Defined;

using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.TimeDate;

using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Utils;


namespace Dalnoro.Module
{
    /// <summary>
    /// Hosted as a hotfix activity panel; the host supplies transform, panel and activityInfo,
    /// which this class reads but never sets directly.
    /// </summary>
    public class ActivityTourPanel : IGameHotFixActivityPanelInterface
    {
        private UILabel _desLabel;
        private UILabel _timeLabel;

        /// <summary>
        /// Container for the stage list and countdown label; shown in both non-award layouts.
        /// </summary>
        private GameObject _group;
        private UIScrollView _sv1;
        private UIGrid _grid1;
        private UILabel _leftLabel;

        /// <summary>
        /// Reward view shown only after a stage's time has passed and a sub id is still reported.
        /// </summary>
        private GameObject _award;
        private UIScrollView _sv2;
        private UIGrid _grid2;
        private GameObject _awardButton;

        private GameObject _joinButton;
        private GameObject _joinCanGet;
        private CommonIcon _joinIcon;

        /// <summary>
        /// Prefab taken from the PrefabMount in Awake and used by GetItem as the template for each
        /// stage row.
        /// </summary>
        public GameObject ActivityTourItem;

        /// <summary>
        /// Stage end time from GetTourTime; RefreshLeftTime compares it with server time every
        /// second.
        /// </summary>
        private DateTime _leftTime;

        /// <summary>
        /// Tour state for this activity, refreshed in RefreshUI; click handlers do nothing while it
        /// is null.
        /// </summary>
        private ActivityTourInfo _tourInfo;

        private PrefabMount _mount;

        private GameObject _helpButton;

        /// <summary>
        /// Reward icons under _grid2, reused by index across refreshes; surplus icons are hidden,
        /// not removed, and the cache is released in OnDisable.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);
        /// <summary>
        /// Stage rows under _grid1; only grows through GetItem, and rows beyond the current count
        /// are hidden.
        /// </summary>
        private List<ActivityTourItem> _itemList = new List<ActivityTourItem>();

        /// <summary>
        /// Fetches a fresh ActivityInfo by id, writes it into the host panel's private
        /// _activityInfo field and rebuilds. Nothing changes when either the current or the fetched
        /// info is null.
        /// </summary>
        public override void ActivityListInfoToReset()
        {
            if (activityInfo != null)
            {
                ActivityInfo tmpInfo = ActivityManager.GetActivityInfo(activityInfo.id);
                if (tmpInfo != null)
                {
                    ClassPrivateTool.SetPrivateField(panel, "_activityInfo", tmpInfo, null);
                    RefreshUI();
                }
            }
        }

        public override void Awake()
        {
            _mount = transform.GetComponent<PrefabMount>();
            ActivityTourItem = _mount.GetGameObject("ActivityTourItem");

            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();

            _group = transform.Find("Group").gameObject;
            _sv1 = _group.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid1 = _sv1.transform.Find("Grid").GetComponent<UIGrid>();
            _leftLabel = _group.transform.Find("LeftLabel").GetComponent<UILabel>();

            _award = transform.Find("Award").gameObject;
            _sv2 = _award.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid2 = _sv2.transform.Find("Grid").GetComponent<UIGrid>();
            _awardButton = _award.transform.Find("AwardButton").gameObject;

            _joinButton = transform.Find("JoinButton").gameObject;
            _joinCanGet = _joinButton.transform.Find("CanGet").gameObject;

            _helpButton = transform.Find("HelpButton").gameObject;
        }

        /// <summary>
        /// RefreshTime runs once here so the time label is filled before the first tick. It is
        /// removed before being added so repeated Init calls do not stack callbacks.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            RefreshTime();

            Tick.RemoveSecondsInvoke(RefreshTime);
            Tick.AddSecondsInvoke(RefreshTime);

            RefreshUI();
        }

        /// <summary>
        /// Picks the layout from GetTourTime. A passed end time with a non-zero sub id selects the
        /// award view. An end time still ahead selects the single-stage countdown. Any other result
        /// lists every stage. RefreshJoin runs after any of the three.
        /// </summary>
        private void RefreshUI()
        {
            _tourInfo = HotfixActivityManager.activityTourHandler.GetActivityTourInfo(activityInfo);

            // Cleared first because only the countdown layout re-adds it; the other layouts
            // therefore stop the countdown.
            Tick.RemoveSecondsInvoke(RefreshLeftTime);
            DateTime nowTime = TimeManager.GetServerLocalDateTime();
            uint subId;
            _leftTime = _tourInfo.GetTourTime(out subId);
            // Example: end 12:00, server time 12:05, subId 3 gives the award view for child 3. Had
            // subId been 0, the else branch would run instead.
            if (_leftTime < nowTime && subId != 0)
            {
                _group.SetActive(false);
                _award.SetActive(true);

                // Stage definitions are matched by subId. With no match, the award view is shown
                // but its icons are not rebuilt.
                BaseChildActivityDefinition baseInfo = activityInfo.definition.childList.Find(p => p.subId == subId);
                if (baseInfo != null)
                {
                    ActivityTourDefinition info = baseInfo as ActivityTourDefinition;


                    int awardIndex = 0;
                    for (int i = 0; i < info.getAwards.list.Count; i++)
                    {
                        AwardInfoDefinition def = info.getAwards.list[i];


                        CommonIcon icon;
                        // Icons are reused by position. With 3 cached icons and 5 awards, the
                        // first 3 are reused and 2 are created from the shared icon cache.
                        if (_iconList.Count <= awardIndex)
                        {
                            icon = GameObjectPoolManager.iconCache.AddComponent(_grid2.gameObject);
                            _iconList.Add(icon);
                        }
                        else
                        {
                            icon = _iconList[awardIndex];
                            icon.gameObject.SetActive(true);
                        }
                        icon.SetSize(130, 130);

                        var tempBasePropertyDefinition = UIUtil.UpdateIconShow(icon, def.id, def.type, def.count, false, icon.gameObject, TipsTriggerType.Press, 2);
                        icon.nameLabel = tempBasePropertyDefinition != null ? tempBasePropertyDefinition.name : string.Empty;
                        awardIndex += 1;
                    }

                    List<CommonIcon> itemList = _iconList.GetList();
                    // Hides the icons past the last award. With 5 cached and 2 awards, indices 2
                    // to 4 are deactivated.
                    for (int i = awardIndex; i < itemList.Count; i++)
                    {
                        if (itemList[i] != null && itemList[i].gameObject != null)
                        {
                            itemList[i].gameObject.SetActive(false);
                        }
                    }

                    // Repositioning after the visibility changes keeps the active icons packed,
                    // and the scroll view is reset to its start.
                    _grid2.Reposition();
                    _sv2.ResetPosition();
                }

            }
            else
            {
                // DateTime.MinValue from GetTourTime means no stage is running, and a passed time
                // here (subId 0) has nothing to count down, so the else branch lists every stage.
                if (_leftTime != DateTime.MinValue && _leftTime >= nowTime)
                {
                    // Countdown layout: only the running stage is shown, in row 0, and the
                    // countdown label is visible.
                    _group.SetActive(true);
                    _award.SetActive(false);
                    _leftLabel.gameObject.SetActive(true);
                    BaseChildActivityDefinition baseInfo = activityInfo.definition.childList.Find(p => p.subId == subId);
                    if (baseInfo != null)
                    {
                        ActivityTourDefinition info = baseInfo as ActivityTourDefinition;

                        GetItem(0).Init(activityInfo, info);

                        for (int i = 1; i < _itemList.Count; i++)
                        {
                            _itemList[i].gameObject.SetActive(false);
                        }

                        _grid1.Reposition();
                        _sv1.ResetPosition();

                        // Called once now so the label is correct immediately, then every second
                        // through Tick.
                        RefreshLeftTime();
                        Tick.AddSecondsInvoke(RefreshLeftTime);
                    }
                }
                else
                {
                    // List layout: no countdown, one row per child definition in definition order.
                    _group.SetActive(true);
                    _award.SetActive(false);
                    _leftLabel.gameObject.SetActive(false);

                    for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                    {
                        ActivityTourDefinition info = activityInfo.definition.childList[i] as ActivityTourDefinition;
                        GetItem(i).Init(activityInfo, info);
                    }

                    // Rows left over from an earlier, longer list are hidden. For example, 4 rows
                    // with 2 definitions hides rows 2 and 3.
                    for (int i = activityInfo.definition.childList.Count; i < _itemList.Count; i++)
                    {
                        _itemList[i].gameObject.SetActive(false);
                    }

                    _grid1.Reposition();
                    _sv1.ResetPosition();
                }
            }
            RefreshJoin();
        }

        /// <summary>
        /// The join reward is configured on the first child definition only. A joinItemId of 0
        /// hides the button and skips the rest.
        /// </summary>
        void RefreshJoin()
        {
            ActivityTourDefinition tourDef = activityInfo.definition.childList[0] as ActivityTourDefinition;
           
            if (tourDef.joinItemId == 0)
            {
                _joinButton.SetActive(false);
                return;
            }
            else
            {
                _joinButton.SetActive(true);
            }

            // The icon is created once and kept until OnDisable returns it to the pool.
            if (_joinIcon == null)
            {
                _joinIcon = GameObjectPoolManager.iconCache.AddComponent(_joinButton.transform.Find("Icon").gameObject);
            }

            _joinIcon.SetSize(80, 80);
            _joinIcon.Init(2, tourDef.joinItemId);
            // A quantity of 1 shows no number; any other quantity is shown through SetGetNum.
            if (tourDef.joinItemNum == 1)
            {
                _joinIcon.numLabel = string.Empty;
            }
            else
            {
                _joinIcon.SetGetNum(tourDef.joinItemNum);
            }

            if (_tourInfo != null)
            {
                // The CanGet marker follows canGetJoin, and isSelect marks a join reward already
                // claimed.
                _joinCanGet.SetActive(_tourInfo.canGetJoin);
                _joinIcon.isSelect = _tourInfo.getedJoin;
            }
        }

        /// <summary>
        /// Returns row i, activating a cached one or creating one from the prefab. Callers ask for
        /// indexes in rising order from 0, so a new row is appended exactly at index i. The
        /// HotfixItem is bound to the ActivityTourItem hotfix class only if it has no panel yet.
        /// </summary>
        private ActivityTourItem GetItem(int i)
        {
            if (i < _itemList.Count)
            {
                ActivityTourItem item = _itemList[i];
                item.gameObject.SetActive(true);
                return item;
            }
            else
            {
                GameObject go = NGUITools.AddChild(_grid1.gameObject, ActivityTourItem);
                HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
                if (hotfixItem.panel == null)
                {
                    hotfixItem.InitWithHotfixName(typeof(ActivityTourItem).Name);
                }

                ActivityTourItem item = hotfixItem.panel as ActivityTourItem;
                _itemList.Add(item);
                return item;
            }
        }



        /// <summary>
        /// Once the stage end passes, this rebuilds the whole UI, which lands in the award or list
        /// layout and so stops this tick.
        /// </summary>
        void RefreshLeftTime()
        {
            DateTime nowTime = TimeManager.GetServerLocalDateTime();

            if (_leftTime < nowTime)
            {
                RefreshUI();
                return;
            }
            TimeSpan span = _leftTime - nowTime;
            // Fractional seconds are dropped by the uint cast. For example, 90.7 s left is
            // formatted as 90 s.
            _leftLabel.text = string.Format(LangDefined.GetText("游月剩余时间：{0}"), TimeUtil.Format((uint)(span.TotalSeconds), false, true));
        }

        /// <summary>
        /// Shows one of three texts. A join end time of DateTime.MinValue falls back to the
        /// activity's own time description. A passed join end shows the ended text. Otherwise the
        /// time left is shown as days, hours and minutes.
        /// </summary>
        void RefreshTime()
        {
            DateTime joinTime = HotfixActivityManager.activityTourHandler.GetJoinEndTime(activityInfo);
            if (joinTime == DateTime.MinValue)
            {
                ActivityManager.GetActivityTimeDes(out string timeDes, activityInfo, true);
                _timeLabel.text = timeDes;
            }
            else
            {
                DateTime now = TimeManager.GetServerLocalDateTime();

                if (joinTime <= now)
                {
                    _timeLabel.text = LangDefined.GetText("活动已结束");
                }
                else
                {
                    TimeSpan ts = joinTime - now;
                    // The TimeSpan custom format itself comes through LangDefined. dd, hh and mm
                    // give two-digit days, hours and minutes, and the backslashes make the unit
                    // characters literal. For example, 1 day 2 h 5 min yields 01, 02 and 05.
                    _timeLabel.text = string.Format(LangDefined.GetText("剩余时间：{0}"), ts.ToString(LangDefined.GetText("dd\\天hh\\时mm\\分")));
                }
            }
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        /// <summary>
        /// Removes both per-second callbacks so nothing runs against this panel after it is
        /// destroyed.
        /// </summary>
        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(RefreshLeftTime);

            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        /// <summary>
        /// Undoes OnEnable's subscriptions and releases pooled icons. The join icon is set to null
        /// so RefreshJoin fetches a new one. RefreshTime is re-added only by Init, not by OnEnable.
        /// </summary>
        public override void OnDisable()
        {
            _iconList.OnDisable();

            Tick.RemoveSecondsInvoke(RefreshLeftTime);

            Tick.RemoveSecondsInvoke(RefreshTime);

            if (_joinIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_joinIcon, true);
                _joinIcon = null;
            }

            UIEventListener.Get(_joinButton).onClick -= OnJoinClick;
            UIEventListener.Get(_awardButton).onClick -= this.OnAwardClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_joinButton).onClick += OnJoinClick;
            UIEventListener.Get(_awardButton).onClick += this.OnAwardClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;

            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
        }

        private void OnHelpClick(GameObject go)
        {
            // The help panel receives the activity's name and description as a two-string array.
            UIManager.ShowModule("DesPanel", new string[] { activityInfo.definition.name, activityInfo.definition.des });
        }

        private void OnJoinActivityEvent(uint id, uint arg2, string arg3, int? arg4)
        {
            // Join events for other activities are ignored.
            if (id == activityInfo.id)
            {
                RefreshUI();
            }

        }

        /// <summary>
        /// Re-reads GetTourTime at click time rather than trusting the current layout. A claim is
        /// sent only for a stage that has passed and still has a sub id, and only while the
        /// activity is open; otherwise the ended tip is shown.
        /// </summary>
        private void OnAwardClick(GameObject go)
        {
            if (_tourInfo == null)
            {
                return;
            }

            DateTime nowTime = TimeManager.GetServerLocalDateTime();
            uint subId;
            _leftTime = _tourInfo.GetTourTime(out subId);
            if (_leftTime < nowTime && subId != 0)
            {
                if (ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.Open)
                {
                    ActivityManager.ReqJoinActivity(activityInfo.id, subId, ActivityTourHandler.GetAward);
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                }
            }
        }

        /// <summary>
        /// Sub id 0 requests the join reward. The click does nothing unless canGetJoin is set, and
        /// while the activity is closed it shows the ended tip instead.
        /// </summary>
        private void OnJoinClick(GameObject go)
        {
            if (_tourInfo == null)
            {
                return;
            }

            if (_tourInfo.canGetJoin)
            {
                if (ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.Open)
                {
                    ActivityManager.ReqJoinActivity(activityInfo.id, 0, ActivityTourHandler.GetJoinAward);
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
