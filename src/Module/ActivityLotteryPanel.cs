/*
 * Drives a daily lottery activity panel: before the draw hour it shows the join state, a countdown
 * to the draw and, from LookWinPrizeTime on, the prize that will be won; after the draw it shows
 * the winner and prize with a countdown to the next round. Init reads the activity info, fetches
 * lottery state from the lottery handler, draws the UI once and hooks a once-per-second tick that
 * updates the countdown and asks the server for public info at fixed moments. Server replies
 * arrive through handler and user events hooked in OnEnable, and each reply re-runs RefreshUI or
 * fills in winner details. Every TryReq call is guarded by IsTryReq, so those requests are spaced
 * more than 3 seconds apart. OnDisable unhooks everything and clears the activity state, so Init
 * must run again after re-enabling.
 */
using System;
using System.Collections;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Login;
using Dalnoro.App.Loader;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityLotteryPanel : IGameHotFixPanelInterface
    {
        private GameObject _helpButton;
        private GameObject _joinButton;
        private GameObject _joined;
        private UILabel _leftTimeLabel;
        private UILabel _leftDesLabel;
        private GameObject _award;
        private CommonIcon _icon;
        private GameObject _unknown;
        private GameObject _awarded;
        private PlayerHeadIcon _head;
        private UILabel _nameLabel;
        private UILabel _serverLabel;
        private ActivityInfo _activityInfo;
        private ActivityLotteryDefinition _def;
        private ActivityLotteryInfo _info;
        private GameObject _noJoin;
        private GameObject _joinTween;
        private GameObject _awardTween;
        private GameObject _noLabel;
        /// <summary>
        /// When true, the next RefreshAwarded plays the award tween once; RefreshAwarded then
        /// resets it to false.
        /// </summary>
        private bool _isPlay = false;

        public override void Awake()
        {
            _helpButton = transform.Find("HelpButton").gameObject;
            _joinButton = transform.Find("JoinButton").gameObject;
            _joined = transform.Find("Joined").gameObject;
            _leftTimeLabel = transform.Find("LeftTimeLabel").GetComponent<UILabel>();
            _leftDesLabel = _leftTimeLabel.transform.Find("LeftDesLabel").GetComponent<UILabel>();

            _award = transform.Find("Award").gameObject;
            _unknown = _award.transform.Find("Unknown").gameObject;

            _awarded = transform.Find("Awarded").gameObject;
            _nameLabel = _awarded.transform.Find("NameLabel").GetComponent<UILabel>();
            _serverLabel = _nameLabel.transform.Find("ServerLabel").GetComponent<UILabel>();
            _noJoin = transform.Find("NoJoin").gameObject;
            _joinTween = transform.Find("JoinTween").gameObject;
            _awardTween = transform.Find("AwardTween").gameObject;
            _noLabel = transform.Find("NoLabel").gameObject;
        }

        /// <summary>
        /// Hour of the day, in server local time, from which the winning prize may be shown;
        /// IsShowAward and IsOutShowAward compare against it.
        /// </summary>
        public static int LookWinPrizeTime = 12;

        public override void Init(object obj = null, bool isResume = false)
        {
            // Resetting to MinValue makes IsTryReq true at once, so the first refresh may request
            // public info immediately.
            _lastTime = DateTime.MinValue;
            _noLabel.SetActive(false);
            _isPlay = false;
            // obj may be the ActivityInfo itself, or an array whose first item is the ActivityInfo
            // and whose optional second item is a boxed bool play flag; any other second item
            // makes the cast throw.
            if (obj is ActivityInfo)
            {
                _activityInfo = obj as ActivityInfo;
            }
            else if (obj is object[])
            {
                object[] objs = obj as object[];
                _activityInfo = objs[0] as ActivityInfo;
                if (objs.Length >= 2)
                {
                    _isPlay = (Boolean)objs[1];
                }
            }

            // Without a child definition nothing else is set up and no tick is added.
            if (_activityInfo == null || _activityInfo.definition == null || _activityInfo.definition.childList.Count == 0)
            {
                return;
            }

            _info = HotfixActivityManager.activityLotteryHandler.GetLotteryInfo(_activityInfo);
            // Only the first child definition is used; if it is not an ActivityLotteryDefinition,
            // _def is null.
            _def = _activityInfo.definition.childList[0] as ActivityLotteryDefinition;
            RefreshUI();

            // Removing before adding keeps a single subscription when Init runs again on an
            // enabled panel.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
            RefreshTime();
        }

        /// <summary>
        /// True once the draw counts as over: always after IsTimeout, and, when the result is
        /// already in, from one minute early. Example with lotteryTime 20: not awarded, 20:00:06
        /// gives true; awarded, 19:59:00 and 20:00:00 both give true, 19:58 gives false.
        /// </summary>
        private bool IsShowOpenAward(DateTime dateTime)
        {
            if (IsTimeout(dateTime))
            {
                return true;
            }

            if (_info.isAwarded)
            {
                int lotteryTime = _info.lotteryTime;
                if (dateTime.Hour >= lotteryTime)
                {
                    return true;
                }

                // A draw at hour 0 is treated as hour 24, so the one-minute window falls at 23:59.
                if (lotteryTime == 0)
                {
                    lotteryTime = 24;
                }

                if (dateTime.Hour == lotteryTime - 1 && dateTime.Minute >= 59)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True from 5 seconds into the draw hour onward. Example with lotteryTime 20: 20:00:05
        /// gives false, 20:00:06 and 21:00:00 give true, 19:59:59 gives false.
        /// </summary>
        private bool IsTimeout(DateTime dateTime)
        {
            if (dateTime.Hour > _info.lotteryTime)
            {
                return true;
            }

            if (dateTime.Hour == _info.lotteryTime)
            {
                if (dateTime.Minute >= 1)
                {
                    return true;
                }

                if (dateTime.Second > 5)
                {
                    return true;
                }
            }

            return false;
        }

        private DateTime _lastTime = DateTime.MinValue;
        /// <summary>
        /// Throttle for TryReq: true when more than 3 seconds have passed since the last request,
        /// which TryReq records in _lastTime.
        /// </summary>
        private bool IsTryReq()
        {
            if ((TimeManager.GetServerLocalDateTime() - _lastTime).TotalSeconds > 3)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the panel in one of two layouts, chosen by IsShowOpenAward. Cancelling
        /// TimeoutInvoke first drops any delayed refresh queued by OnGetActivityPublicInfo, since
        /// this call already does that refresh.
        /// </summary>
        private void RefreshUI()
        {
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            _awardTween.SetActive(false);
            _joinTween.SetActive(false);
            DateTime dateTime = TimeManager.GetServerLocalDateTime();
            if (IsShowOpenAward(dateTime))
            {
                if (_icon != null)
                {
                    _icon.Clear();
                }

                _awarded.SetActive(false);
                _unknown.SetActive(false);
                _joinButton.SetActive(false);
                _joined.SetActive(_info.isJoin);
                _noJoin.SetActive(false);

                // If the draw is over but no result has arrived yet, ask again; the reply comes
                // back through OnGetActivityPublicInfo and calls RefreshUI again.
                if (!_info.isAwarded && IsTryReq())
                {
                    TryReq();
                    _noLabel.SetActive(false);
                }
                else
                {
                    RefreshAwarded(_isPlay);
                }
            }
            else
            {
                _awarded.SetActive(false);
                _noLabel.SetActive(false);
                _joinButton.SetActive(!_info.isJoin);
                _joined.SetActive(_info.isJoin);
                _noJoin.SetActive(!_info.isJoin);

                // Covers the first seconds of the draw hour, before IsTimeout turns true, so the
                // result can be requested early.
                if (dateTime.Hour == _info.lotteryTime && !_info.isAwarded && IsTryReq())
                {
                    TryReq();
                }

                bool isShow = IsShowAward(dateTime);
                // winAwardIndex 0 means the prize index is not known yet, so it is requested once
                // the viewing time has come.
                if (isShow && _info.winAwardIndex == 0 && IsTryReq())
                {
                    TryReq();
                }

                if (!isShow || _info.winAwardIndex == 0)
                {
                    _nameLabel.gameObject.SetActive(false);
                    _unknown.SetActive(true);
                    if (_icon != null)
                    {
                        _icon.Clear();
                    }
                }
                else
                {
                    _nameLabel.gameObject.SetActive(false);
                    _unknown.SetActive(false);
                    ShowWinPrize();
                }
            }
        }

        /// <summary>
        /// True from 2 seconds past LookWinPrizeTime. With the value 12: 12:00:01 gives false,
        /// 12:00:02 gives true.
        /// </summary>
        private bool IsShowAward(DateTime dateTime)
        {
            if (dateTime.Hour > LookWinPrizeTime)
            {
                return true;
            }

            if (dateTime.Hour == LookWinPrizeTime)
            {
                if (dateTime.Minute >= 1)
                {
                    return true;
                }

                if (dateTime.Second > 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same as IsShowAward but 5 seconds past the hour (12:00:06 with the value 12);
        /// RefreshTime uses this later moment for its own request when the index is still 0.
        /// </summary>
        private bool IsOutShowAward(DateTime dateTime)
        {
            if (dateTime.Hour > LookWinPrizeTime)
            {
                return true;
            }

            if (dateTime.Hour == LookWinPrizeTime)
            {
                if (dateTime.Minute >= 1)
                {
                    return true;
                }

                if (dateTime.Second > 5)
                {
                    return true;
                }
            }

            return false;
        }

        private Coroutine _awardTweenCoroutine;
        /// <summary>
        /// Stops a running award tween and clears the handle; OnUserInfoResult checks this handle
        /// to see whether a tween is in progress.
        /// </summary>
        private void StopAwardTweenCoroutine()
        {
            if (_awardTweenCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_awardTweenCoroutine);
                _awardTweenCoroutine = null;
            }
        }

        /// <summary>
        /// A winId of 0 shows the no-winner label. With isPlay the tween is started and shows the
        /// result when it ends; the winner's profile is requested first if the server id and name
        /// are both missing and the winner is another player. Without isPlay the prize is shown at
        /// once and the winner either from _info or, after a profile request, from
        /// OnUserInfoResult.
        /// </summary>
        private void RefreshAwarded(bool isPlay)
        {
            StopAwardTweenCoroutine();
            if (_info.winId != 0)
            {
                _noLabel.SetActive(false);
                if (isPlay)
                {
                    if (_info.winServerId == 0 && string.IsNullOrEmpty(_info.nickName) && _info.winId != UserManager.roleId)
                    {
                        UserManager.RequestUserInfo(_info.winId);
                    }

                    _awardTweenCoroutine = Tick.StartCoroutineInvoke(AwardTween());
                    // Clearing both flags makes the animation play only once; afterwards
                    // OnGetActivityPublicInfo refreshes at once instead of deferring.
                    _info.isTryPlay = false;
                    _isPlay = false;
                }
                else
                {
                    ShowWinPrize();
                    if (_info.winServerId == 0 && string.IsNullOrEmpty(_info.nickName) && _info.winId != UserManager.roleId)
                    {
                        if (_head != null)
                        {
                            _head.Clear();
                        }

                        UserManager.RequestUserInfo(_info.winId);
                    }
                    else
                    {
                        RefreshUser();
                    }
                }
            }
            else
            {
                ShowWinPrize();
                _awarded.SetActive(false);
                _noLabel.SetActive(true);
            }
        }

        /// <summary>
        /// If the local player won, their own profile is copied into _info, so no request is
        /// needed. The head icon is added to the PlayerIcon child on first use and reused after.
        /// </summary>
        private void RefreshUser()
        {
            if (_info.winId == UserManager.roleId)
            {
                _info.nickName = UserManager.nickname;
                _info.winServerId = UserManager.serverId;
                _info.headId = UserManager.HeadImgId;
                _info.headBorderId = UserManager.HeadBorderId;
            }

            _awarded.SetActive(true);
            _nameLabel.gameObject.SetActive(true);
            _serverLabel.text = LoginManager.GetServerName(_info.winServerId);
            _nameLabel.text = _info.nickName;

            if (_head == null)
            {
                _head = AssetManager.AddUIComponent<PlayerHeadIcon>(_awarded.transform.Find("PlayerIcon").gameObject);
            }

            _head.Init(_info.headId, _info.headBorderId, string.Empty, 1);
        }

        /// <summary>
        /// Waits two frames, turns the tween object off and on to restart its animation, hides it
        /// after 2 seconds and then shows the final result through RefreshAwarded(false).
        /// </summary>
        private IEnumerator AwardTween()
        {
            yield return null;
            yield return null;
            _awardTween.SetActive(false);
            _awardTween.SetActive(true);
            yield return new WaitForSeconds(2f);
            _awardTween.SetActive(false);
            RefreshAwarded(false);
        }

        private void SecondsInvoke()
        {
            RefreshTime();
        }

        /// <summary>
        /// Called each second. After the draw it counts down to next midnight, or, when the
        /// activity ends before then, shows the activity's end text; before the draw it counts down
        /// to today's draw hour.
        /// </summary>
        private void RefreshTime()
        {
            DateTime curDateTime = TimeManager.GetServerLocalDateTime();
            if (IsShowOpenAward(curDateTime))
            {
                // Next midnight: at 20:30:00 this gives a span of 3.5 hours.
                DateTime dateTime = new DateTime(curDateTime.Year, curDateTime.Month, curDateTime.Day);
                dateTime = dateTime.AddDays(1);
                if (_activityInfo.endTime != DateTime.MinValue && _activityInfo.endTime < dateTime)
                {
                    _leftDesLabel.text = LangDefined.GetText("活动结束:");
                    string timeDes;
                    ActivityManager.GetActivityTimeDes(out timeDes, _activityInfo, false);
                    _leftTimeLabel.text = timeDes;
                }
                else
                {
                    _leftDesLabel.text = LangDefined.GetText("下轮开始:");
                    TimeSpan spann = (dateTime - curDateTime);
                    // 24 minus lotteryTime is the hours from the draw to midnight; with
                    // lotteryTime 20 that is 4, so at 20:30 the integer part 3 passes and the
                    // countdown shows, while a span of 5 or more whole hours prints zeros.
                    if (((int)spann.TotalHours) > 24 - _def.lotteryTime)
                    {
                        _leftTimeLabel.text = "00:00:00";
                    }
                    else
                    {
                        _leftTimeLabel.text = TimeUtil.Format((uint)spann.TotalSeconds, false, true);
                    }
                }

                // isGet lets this tick request happen only once per _info after the timeout;
                // requests made by RefreshUI are not limited by it.
                if (!_info.isAwarded && !_info.isGet && IsTimeout(curDateTime) && IsTryReq())
                {
                    _info.isGet = true;
                    TryReq();
                }
            }
            else
            {
                // Today's draw moment uses _def.lotteryTime, while the mode checks use
                // _info.lotteryTime.
                DateTime dateTime = new DateTime(curDateTime.Year, curDateTime.Month, curDateTime.Day, _def.lotteryTime, 0, 0);
                _leftDesLabel.text = LangDefined.GetText("距离开奖:");
                TimeSpan timeSpan = dateTime - curDateTime;
                // During the draw hour before the panel switches mode, the span is zero or
                // negative, so zeros are shown instead of casting a negative value to uint.
                if (timeSpan.TotalSeconds <= 0)
                {
                    _leftTimeLabel.text = "00:00:00";
                }
                else
                {
                    _leftTimeLabel.text = TimeUtil.Format((uint)timeSpan.TotalSeconds, false, true);
                }

                // isGet2 keeps this prize-index request to a single attempt per _info.
                if (_info.winAwardIndex == 0 && !_info.isGet2 && IsOutShowAward(curDateTime) && IsTryReq())
                {
                    _info.isGet2 = true;
                    TryReq();
                }
            }
        }

        /// <summary>
        /// winAwardIndex is 1-based: 0 means no prize is known and returns early, 3 shows
        /// winPrize.list[2]. An index past the list leaves the icon as it was. The icon is taken
        /// from the pool on first use and returned in OnDisable.
        /// </summary>
        private void ShowWinPrize()
        {
            int index = _info.winAwardIndex - 1;
            if (index < 0)
            {
                return;
            }

            if (_def.winPrize.list.Count > index)
            {
                if (_icon == null)
                {
                    _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(_award.transform.Find("Icon").gameObject, _icon);
                }

                AwardInfoDefinition awardInfoDefinition = _def.winPrize.list[index];
                UIUtil.UpdateIconShow(_icon, awardInfoDefinition.id, awardInfoDefinition.type, awardInfoDefinition.count, false, _icon.gameObject);
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        /// <summary>
        /// Stops the tween and timers only; event handlers are removed in OnDisable.
        /// </summary>
        public override void OnDestory()
        {
            StopAwardTweenCoroutine();
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
        }

        /// <summary>
        /// Besides unhooking, returns the pooled icon and nulls _activityInfo and _info, so
        /// callbacks that still arrive exit through their null checks.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            UIEventListener.Get(_joinButton).onClick -= OnJoinClick;

            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }

            StopAwardTweenCoroutine();
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            HotfixActivityManager.activityLotteryHandler.OnGetActivityPublicInfo -= OnGetActivityPublicInfo;
            HotfixActivityManager.activityLotteryHandler.OnJoinLottery -= OnJoinLottery;
            HotfixActivityManager.activityLotteryHandler.OnGetActivityWinAwardShow -= OnGetActivityWinAwardShow;
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            if (_info != null)
            {
                _info.isTryPlay = false;
            }
            _activityInfo = null;
            _info = null;
            _isPlay = false;
        }

        /// <summary>
        /// Each handler checks the activity id, so events for other activities are ignored.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            UIEventListener.Get(_joinButton).onClick += OnJoinClick;
            HotfixActivityManager.activityLotteryHandler.OnGetActivityPublicInfo += OnGetActivityPublicInfo;
            HotfixActivityManager.activityLotteryHandler.OnJoinLottery += OnJoinLottery;
            HotfixActivityManager.activityLotteryHandler.OnGetActivityWinAwardShow += OnGetActivityWinAwardShow;
            UserManager.OnUserInfoResult += OnUserInfoResult;
        }

        /// <summary>
        /// Shows the prize once the server sends the winning index, but only after LookWinPrizeTime
        /// and only when the index is non-zero.
        /// </summary>
        private void OnGetActivityWinAwardShow(uint obj)
        {
            if (_activityInfo == null || _info == null || obj != _activityInfo.id)
            {
                return;
            }

            DateTime curDateTime = TimeManager.GetServerLocalDateTime();
            if (IsShowAward(curDateTime))
            {
                if (_info.winAwardIndex == 0)
                {
                    return;
                }

                _nameLabel.gameObject.SetActive(false);
                _unknown.SetActive(false);
                ShowWinPrize();
            }
        }

        /// <summary>
        /// The time is recorded even when the activity is not open, so the 3 second throttle
        /// applies either way.
        /// </summary>
        private void TryReq()
        {
            DateTime curDateTime = TimeManager.GetServerLocalDateTime();
            _lastTime = curDateTime;
            if (_activityInfo != null && ActivityManager.GetActivityOpenState(_activityInfo) == ActivityOpenState.Activity)
            {
                ActivityManager.ReqPublicInfo(_activityInfo.id);
            }
        }

        /// <summary>
        /// Fills the winner's details from a profile reply; the server id is read from passHotData
        /// under "ServerId". While the tween runs, nothing is drawn, because the tween ends in
        /// RefreshAwarded(false), which shows the stored data.
        /// </summary>
        private void OnUserInfoResult(UserInfo obj)
        {
            if (obj != null && _info != null && obj.userId == _info.winId)
            {
                _info.nickName = obj.nickName;
                _info.headId = obj.headId;
                _info.headBorderId = obj.headBorderId;
                string serverId;
                obj.passHotData.TryGetValue("ServerId", out serverId);
                _info.winServerId = StringExtend.ToUInt32(serverId);

                if (_awardTweenCoroutine != null)
                {
                    return;
                }

                // Draws the winner only when the result is in and enough details exist, the same
                // test RefreshAwarded uses to skip a profile request.
                if (_info.isAwarded && _info.winId != 0 && (_info.winServerId != 0 || !string.IsNullOrEmpty(_info.nickName) || _info.winId == UserManager.roleId))
                {
                    RefreshUser();
                }
            }
        }

        /// <summary>
        /// After a join reply the panel is redrawn and, when joined, the join tween is restarted by
        /// toggling it off and on.
        /// </summary>
        private void OnJoinLottery(uint obj)
        {
            if (_activityInfo != null && obj == _activityInfo.id)
            {
                RefreshUI();
                if (_info.isJoin)
                {
                    _noJoin.SetActive(false);
                    _joinTween.SetActive(false);
                    _joinTween.SetActive(true);
                }
            }
        }

        /// <summary>
        /// While a play is pending and a winner exists, an awarded result is shown 0.5 seconds
        /// later through TimeoutInvoke, replacing any earlier pending call; otherwise the panel is
        /// redrawn at once.
        /// </summary>
        private void OnGetActivityPublicInfo(uint obj)
        {
            if (_activityInfo != null && obj == _activityInfo.id)
            {
                if (!_info.isTryPlay || _info.winId == 0)
                {
                    RefreshUI();
                }
                else
                {
                    if (_info.isAwarded)
                    {
                        Tick.RemoveTimeoutInvoke(TimeoutInvoke);
                        Tick.AddTimeoutInvoke(TimeoutInvoke, 0.5f);
                    }
                }
            }
        }

        private void TimeoutInvoke()
        {
            if (_info != null && _info.isAwarded)
            {
                RefreshUI();
            }
        }

        /// <summary>
        /// Checks run in this order: already joined, activity not open, today's draw hour reached,
        /// liveness below getSelectChance; only then is the join request sent, and OnJoinLottery
        /// handles the reply.
        /// </summary>
        private void OnJoinClick(GameObject go)
        {
            if (_info.isJoin)
            {
                return;
            }

            if (ActivityManager.GetActivityOpenState(_activityInfo) != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1);
                return;
            }

            if (TimeManager.GetServerLocalDateTime().Hour >= _def.lotteryTime)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("今日开奖已结束"), 1);
                return;
            }

            if (QuestManager.liveness < _def.getSelectChance)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("日常任务活动度达到{0}可许愿"), _def.getSelectChance), 1);
                return;
            }

            ActivityManager.ReqJoinActivity(_def.id, _def.subId);
        }

        /// <summary>
        /// Opens the description panel with the activity definition's name and description.
        /// </summary>
        private void OnHelpClick(GameObject go)
        {
            if (_activityInfo != null)
            {
                UIManager.ShowModule("DesPanel", new string[] { _activityInfo.definition.name, _activityInfo.definition.des });
            }
        }

        public override void Start()
        {
        }
    }
}
