/*
 * Keeps lottery state for each activity id and decides when to show the result panel
 * automatically. GetLotteryInfo creates each entry lazily and fills in its lottery hour. InitJson
 * and JoinActivity record the join time. ChatTry sends a public-info request near the lottery
 * hour, at most once an hour. GetActivityPublicInfoSuccess reads the Step1/Step2/Step3 reply,
 * updates win state and raises events. It can also hand the entry to TryPlay, which shows the
 * panel at once if the main scene is free; otherwise it hooks UI show/hide events and retries
 * three frames after each change. The midnight time reset, Reset and OnLoginOut all drop those
 * hooks and the pending coroutine.
 */
using Qingame.Sproto;
using System.Collections.Generic;
using System;
using System.Collections;
using Qingame.Utils;
using static System.Convert;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Scene;
using Dalnoro.App.Guide;

namespace Dalnoro.App.Activity
{
    public class ActivityLotteryHandler : BaseActivityHandler
    {
        /// <summary>
        /// Time of the last ChatTry that sent a request. It starts at MinValue, so the first hourly
        /// check always passes.
        /// </summary>
        private DateTime _chatTryTime = DateTime.MinValue;

        /// <summary>
        /// Lottery state per activity id. Entries are only added through GetLotteryInfo, and Reset
        /// and OnLoginOut clear the whole map.
        /// </summary>
        private Dictionary<uint, ActivityLotteryInfo> _dict = new Dictionary<uint, ActivityLotteryInfo>();

        /// <summary>
        /// Raised with the activity id after a join succeeds.
        /// </summary>
        public Action<uint> OnJoinLottery;

        /// <summary>
        /// Raised when a type 1 reply carries a non-zero Step2.
        /// </summary>
        public Action<uint> OnGetActivityPublicInfo;

        /// <summary>
        /// Raised only when a type 1 reply changes winAwardIndex.
        /// </summary>
        public Action<uint> OnGetActivityWinAwardShow;

        /// <summary>
        /// Entry whose result panel is waiting to be shown. TryPlay clears it once it shows the
        /// panel or gives up.
        /// </summary>
        private ActivityLotteryInfo _playInfo;

        /// <summary>
        /// At most one delayed TryPlay runs at a time. StopCoroutineInvoke cancels it before a new
        /// one starts.
        /// </summary>
        private UnityEngine.Coroutine _coroutine;

        /// <summary>
        /// 获取抽奖数据
        /// </summary>
        public ActivityLotteryInfo GetLotteryInfo(ActivityInfo info)
        {
            // A new entry keeps lotteryTime at -1 unless the first child definition is an
            // ActivityLotteryDefinition. ChatTry skips entries still at -1.
            if (!this._dict.TryGetValue(info.id, out var activityLotteryInfo))
            {
                activityLotteryInfo = (new ActivityLotteryInfo
                {
                    id = info.id
                });
                if (info.definition.childList.Count > 0)
                {
                    ActivityLotteryDefinition activityLotteryDefinition = info.definition.childList[0] as ActivityLotteryDefinition;
                    if (activityLotteryDefinition != null)
                    {
                        activityLotteryInfo.lotteryTime = activityLotteryDefinition.lotteryTime;
                    }
                }
                // Stored so later calls return the same object and its flags persist across
                // replies.
                this._dict[info.id] = activityLotteryInfo;
            }
            return activityLotteryInfo;
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {

        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            // Returns the same notify type whatever definition is passed.
            return 10127;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
            // Removing before adding keeps repeated Initialize calls from registering the listener
            // twice.
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            TimeManager.AddTimeResetListener(TimeResetListener);
        }
        public void ChatTry()
        {
            var dateTime = TimeManager.GetServerLocalDateTime();
            // Hourly throttle. Example: the last request was at 12:59:30 and it is now 13:30:00,
            // so only 1830 seconds have passed and nothing is sent.
            if ((dateTime - _chatTryTime).TotalSeconds < 3600)
            {
                return;
            }
            foreach (var item in this._dict)
            {
                var lotteryInfo = item.Value;
                // The activity must be open, have a configured hour, be inside the IsTryAwaed
                // window, have tries left (getWinTimes starts at 4) and not yet be awarded. Only
                // the first match in the loop is requested per call.
                if (ActivityManager.GetActivityOpenState(lotteryInfo.id) == ActivityOpenState.Open && lotteryInfo.lotteryTime != -1 && IsTryAwaed(dateTime, lotteryInfo.lotteryTime) && lotteryInfo.getWinTimes > 0 && !lotteryInfo.isAwarded)
                {
                    // Consumes one try and flags the entry with isTryPlay, so the reply handler
                    // knows this request may trigger the panel.
                    _chatTryTime = dateTime;
                    lotteryInfo.getWinTimes--;
                    lotteryInfo.isTryPlay = true;
                    ActivityManager.ReqPublicInfo(lotteryInfo.id);
                    return;
                }
            }
        }

        /// <summary>
        /// True during minutes 0–1 of the lottery hour or minute 59 of the hour before it. Example:
        /// lotteryTime 20 matches 19:59:00–20:01:59.
        /// </summary>
        private bool IsTryAwaed(DateTime dateTime, int lotteryTime)
        {
            if (dateTime.Hour == lotteryTime && dateTime.Minute <= 1)
            {
                return true;
            }
            // Wraps midnight. For lotteryTime 0, the earlier hour becomes 24−1 = 23, so 23:59 also
            // matches.
            if (lotteryTime == 0)
            {
                lotteryTime = 24;
            }
            lotteryTime--;
            if (dateTime.Hour == lotteryTime && dateTime.Minute >= 59)
            {
                return true;
            }
            return false;
        }

        private void TimeResetListener(TimeResetType type)
        {
            // Only the daily zero reset clears the retry coroutine and UI hooks. The cached
            // lottery entries are kept.
            if (type == TimeResetType.Zero)
            {
                StopCoroutineInvoke();
                UIManager.OnModuleHide -= this.OnModuleHide;
                UIManager.OnModuleShow -= this.OnModuleShow;
            }
        }

        /// <summary>
        /// The "wt" timestamp is converted to server local time and becomes joinTime, which isJoin
        /// reads. JSON without "wt" leaves joinTime unchanged.
        /// </summary>
        public override void InitJson(ActivityInfo info, string json)
        {
            if (info != null && info.definition != null)
            {
                ActivityLotteryInfo lotteryInfo = GetLotteryInfo(info);
                if (!string.IsNullOrEmpty(json))
                {
                    // A decoded value that is not a Hashtable is ignored.
                    var jsonHash = JsonUtil.jsonDecode(json) as Hashtable;
                    if (jsonHash != null && jsonHash["wt"] != null)
                    {
                        lotteryInfo.joinTime = TimeUtil.ToServerLocalDateTime(ToInt64(jsonHash["wt"]));
                    }
                }
            }
        }

        /// <summary>
        /// Marks the lottery as joined today by stamping the current server time, shows a tip and
        /// raises OnJoinLottery. The extra parameters are not read.
        /// </summary>
        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            if (info != null)
            {
                ActivityLotteryInfo lotteryInfo = GetLotteryInfo(info);
                lotteryInfo.joinTime = TimeManager.GetServerLocalDateTime();
                UIManager.ShowFloatTips(LangDefined.GetText("许愿成功"), 1);
                DispatchJoinLottery(info.id);
            }
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {

        }

        /// <summary>
        /// Same cleanup as Reset, plus clearing the hourly throttle so the next session can send a
        /// request at once.
        /// </summary>
        public override void OnLoginOut()
        {
            StopCoroutineInvoke();
            UIManager.OnModuleHide -= this.OnModuleHide;
            UIManager.OnModuleShow -= this.OnModuleShow;
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            this._dict.Clear();
            _chatTryTime = DateTime.MinValue;
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {

        }

        /// <summary>
        /// Unlike OnLoginOut, this keeps _chatTryTime, so the hourly throttle survives a reset.
        /// </summary>
        public override void Reset()
        {
            StopCoroutineInvoke();
            UIManager.OnModuleHide -= this.OnModuleHide;
            UIManager.OnModuleShow -= this.OnModuleShow;
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            this._dict.Clear();
        }

        /// <summary>
        /// Step1 is the reply type. With type 1, Step3 is the win award index and a non-zero Step2
        /// is the win result. With type 2, Step2 is stored as lastWinId.
        /// </summary>
        public void GetActivityPublicInfoSuccess(SpObject resultObj, ActivityInfo info)
        {
            if (resultObj != null && resultObj["Step1"] != null)
            {
                int type = resultObj["Step1"].AsInt();
                if (resultObj["Step3"] != null && type == 1)
                {
                    ActivityLotteryInfo lotteryInfo = GetLotteryInfo(info);
                    int index = lotteryInfo.winAwardIndex;
                    // The old index is captured first, so the event fires only on a real change.
                    lotteryInfo.winAwardIndex = resultObj["Step3"].AsInt();
                    if (index != lotteryInfo.winAwardIndex)
                    {
                        DispatchGetActivityWinAwardShow(info.id);
                    }
                }
                // Step2 is read independently of Step3, so one reply can update both.
                if (resultObj["Step2"] != null)
                {
                    ActivityLotteryInfo lotteryInfo = GetLotteryInfo(info);
                    uint step2 = resultObj["Step2"].AsUint();
                    if (type == 1 && step2 != 0)
                    {
                        bool isAwarded = lotteryInfo.isAwarded;
                        // Example: Step2 1 gives winId 0 and Step2 5 gives winId 5. Either way
                        // isAwarded becomes true.
                        lotteryInfo.winId = ((step2 == 1) ? 0u : step2);
                        lotteryInfo.isAwarded = (step2 != 0);
                        DispatchGetActivityPublicInfo(info.id);
                        // isAwarded was saved before being overwritten, so the panel is considered
                        // only on the first award reply, and isPlay keeps it to one attempt.
                        if (!lotteryInfo.isPlay && !isAwarded)
                        {
                            lotteryInfo.isPlay = true;
                            // Only replies to a ChatTry request, still inside the window and with
                            // a non-zero winId, hand the entry to TryPlay.
                            if (lotteryInfo.isTryPlay)
                            {
                                var dateTime = TimeManager.GetServerLocalDateTime();
                                if (IsTryAwaed(dateTime, lotteryInfo.lotteryTime) && lotteryInfo.winId != 0)
                                {
                                    this._playInfo = lotteryInfo;
                                    TryPlay();
                                }
                            }
                        }
                    }
                    else if (type == 2)
                    {
                        // Type 2 replies only record the previous winner and raise no event.
                        lotteryInfo.lastWinId = step2;
                    }
                }
            }
        }

        /// <summary>
        /// A wider window than IsTryAwaed: the first ten minutes of the lottery hour or minute 59
        /// of the hour before it. Example: lotteryTime 20 allows 19:59:00–20:09:59, so deferred
        /// retries can still show the panel.
        /// </summary>
        private bool IsTrylay(DateTime dateTime, int lotteryTime)
        {

            if (dateTime.Hour == lotteryTime && dateTime.Minute < 10)
            {
                return true;
            }
            if (lotteryTime == 0)
            {
                lotteryTime = 24;
            }
            if (dateTime.Hour == lotteryTime - 1 && dateTime.Minute >= 59)
            {
                return true;
            }
            return false;
        }

        private void TryPlay()
        {
            // Each call starts by dropping the coroutine and UI hooks, so hooks are only attached
            // again when the panel must keep waiting.
            StopCoroutineInvoke();
            UIManager.OnModuleHide -= this.OnModuleHide;
            UIManager.OnModuleShow -= this.OnModuleShow;
            var dateTime = TimeManager.GetServerLocalDateTime();
            // Outside the window or with winId 0, the pending entry is discarded.
            if (_playInfo != null && IsTrylay(dateTime, this._playInfo.lotteryTime) && this._playInfo.winId != 0)
            {
                // If the lottery panel is already open in the main scene, it is shown again with
                // the extra true argument. If a guide is running, the pending entry is dropped
                // instead of waiting.
                if (UIManager.IsModuleView(HotfixUIModuleName.ActivityLotteryPanel) && SceneManager.currentType == OpCustomEnum.MainScene)
                {
                    if (!GuideManager.isGuiding && !GuideManager.CheckFuncGuideStart(false))
                    {
                        var info = ActivityManager.GetActivityInfo(_playInfo.id);
                        if (info != null)
                        {
                            UIManager.ShowModule(HotfixUIModuleName.ActivityLotteryPanel, new object[] { info, true });
                        }
                        _playInfo = null;
                        return;
                    }
                    // Reached only while a guide is active, so the result is not shown at all.
                    _playInfo = null;
                }
                else if (UIManager.IsModuleView("MainScenePanel") && UIManager.GetTopMaskModule() == null && SceneManager.currentType == OpCustomEnum.MainScene)
                {
                    // On the bare main scene with no masking module on top, the panel opens unless
                    // a guide is running; in that case the handler waits for the next UI change.
                    if (!GuideManager.isGuiding && !GuideManager.CheckFuncGuideStart(false))
                    { 
                        var info = ActivityManager.GetActivityInfo(_playInfo.id);
                        if (info != null)
                        {
                            UIManager.ShowModule(HotfixUIModuleName.ActivityLotteryPanel, new object[] { info, true });
                        }
                        _playInfo = null;
                        return;
                    }
                    UIManager.OnModuleHide += this.OnModuleHide;
                    UIManager.OnModuleShow += this.OnModuleShow;
                }
                else
                {
                    // Any other screen waits for a module to be shown or hidden, then retries.
                    UIManager.OnModuleHide += this.OnModuleHide;
                    UIManager.OnModuleShow += this.OnModuleShow;
                }
            }
            else
            {
                _playInfo = null;
            }
        }

        /// <summary>
        /// Any module change restarts a single delayed retry, so a burst of UI changes leads to
        /// just one TryPlay.
        /// </summary>
        private void OnModuleShow(string arg1, int arg2)
        {
            StopCoroutineInvoke();
            this._coroutine = Tick.StartCoroutineInvoke(CoroutineInvoke());
        }

        private void OnModuleHide(string arg1, bool arg2)
        {
            StopCoroutineInvoke();
            this._coroutine = Tick.StartCoroutineInvoke(CoroutineInvoke());
        }

        /// <summary>
        /// Clears the field after stopping, so the null check stays accurate.
        /// </summary>
        private void StopCoroutineInvoke()
        {
            if (this._coroutine != null)
            {
                Tick.StopCoroutineInvoke(this._coroutine);
                this._coroutine = null;
            }
        }

        /// <summary>
        /// The three yields wait three frames, giving the UI time to settle before TryPlay checks
        /// what is visible.
        /// </summary>
        System.Collections.IEnumerator CoroutineInvoke()
        {
            yield return null;
            yield return null;
            yield return null;
            TryPlay();
        }

        /// <summary>
        /// The three Dispatch helpers invoke their event only when it has subscribers.
        /// </summary>
        private void DispatchJoinLottery(uint id)
        {
            if (OnJoinLottery != null)
            {
                OnJoinLottery(id);
            }
        }

        private void DispatchGetActivityPublicInfo(uint id)
        {
            if (OnGetActivityPublicInfo != null)
            {
                OnGetActivityPublicInfo(id);
            }
        }

        private void DispatchGetActivityWinAwardShow(uint id)
        {
            if (OnGetActivityWinAwardShow != null)
            {
                OnGetActivityWinAwardShow(id);
            }
        }
    }

    /// <summary>
    /// Per-activity lottery state, shared with UI code through GetLotteryInfo and the events.
    /// </summary>
    public class ActivityLotteryInfo
    {
        public uint id;
        /// <summary>
        /// Stays 0 when Step2 was 1 or no winner has been received, and TryPlay never plays for 0.
        /// </summary>
        public uint winId;
        public uint winServerId;
        public string nickName;
        public uint headId;
        public uint headBorderId;
        public bool isAwarded;
        /// <summary>
        /// Filled only from type 2 replies.
        /// </summary>
        public uint lastWinId;
        public DateTime joinTime;
        public bool isPlay;
        public bool isTryPlay;
        /// <summary>
        /// Last Step3 value from a type 1 reply.
        /// </summary>
        public int winAwardIndex;
        /// <summary>
        /// Automatic tries ChatTry may still send. A fresh entry made after Reset starts again at
        /// 4.
        /// </summary>
        public int getWinTimes = 4;
        /// <summary>
        /// -1 means no lottery hour was configured, so ChatTry never requests for this entry.
        /// </summary>
        public int lotteryTime = -1;

        /// <summary>
        /// True when joinTime falls on today's local date, so joining expires daily without
        /// clearing the field.
        /// </summary>
        public bool isJoin
        {
            get
            {
                return TimeManager.IsInTodayTimeLocal(this.joinTime);
            }
        }
        public bool isGet;
        public bool isGet2;
    }
}
