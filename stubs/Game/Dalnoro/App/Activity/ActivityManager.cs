// Stand-in for the client's ActivityManager: the activity list, the handler registry, the type-to-panel tables and the activity requests sent to the server.
// src names no command for the activity list or the activity push: the list request is sent as "activity.list" (the stand-in's own name)
// and the push arrives as "activity.push" (its own name too).
// Left empty: ExpandActivityOpenRange (src's patch replaces it whole); GetLocalHotfixNotifyType (src's patch replaces it whole);
// PublicInfoNullDo (drawing: the client's "no info" notice on screen).
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.App.Rank;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Sproto;
using Qingame.Utils;

namespace Dalnoro.App.Activity
{
    public class ActivityManager
    {
        public static List<ActivityInfo> list = new List<ActivityInfo>();
        public static bool isOperation;

        public static ActivityPilePrizeHandler activityPilePrizeHandler = new ActivityPilePrizeHandler();
        public static ActivityNoviceHandler activityNoviceHandler = new ActivityNoviceHandler();
        public static ActivityCarnivalHandler activityCarnival = new ActivityCarnivalHandler();
        public static ActivityFundLevelHandler activityFundLevelHandler = new ActivityFundLevelHandler();
        public static ActivityDoctorLabHandler activityDoctorLabHandler = new ActivityDoctorLabHandler();
        public static ActivityOnlineTimeHandler activityOnlineTimeHandler = new ActivityOnlineTimeHandler();
        public static ActivityRouletteHandler activityRouletteHandler = new ActivityRouletteHandler();
        public static ActivityGachaHandler activityGachaHandler = new ActivityGachaHandler();
        public static ActivitySupplyHandler activitySupplyHandler = new ActivitySupplyHandler();
        public static ActivityShopHandler activityShopHandler = new ActivityShopHandler();
        public static ActivityPayPrizeHandler activityPayPrizeHandler = new ActivityPayPrizeHandler();
        public static ActivityWorldBossHandler activityWorldBossHandler = new ActivityWorldBossHandler();
        public static ActivityCardHandler activityCardHandler = new ActivityCardHandler();
        public static ActivityCardDayHandler activityCardDayHandler = new ActivityCardDayHandler();
        public static ActivityLoginDayHandler activityLoginDayHandler = new ActivityLoginDayHandler();
        public static ActivitySigninHandler activitySigninHandler = new ActivitySigninHandler();

        public static event Action<uint, uint, string> OnGetActivityAwardEvent;
        public static event Action<uint, uint, string, int?> OnJoinActivityEvent;
        public static event Action<uint> OnJionActivityErrorEvent;
        public static event Action<uint, bool> OnServicePushActivityChange;
        public static event Action OnGetActivityListInfo;
        public static event Action<uint, string> OnStateChange;
        public static event Action<int> OnPayAmountEvent;
        public static event Action OnActivityStateChange;
        public static event Action<ActivityInfo> OnActivityStateOver;
        public static event Action<uint, uint?> OnGetRankInfo;
        public static event Action<List<uint>> OnGetActivityPublicInfo;

        private static Dictionary<string, BaseActivityHandler> _handlerDict = new Dictionary<string, BaseActivityHandler>();
        // Activity type (or sub-type) -> the panel that shows it; the hot-fix fills them at start.
        private static Dictionary<string, string> _activityTypeDict = new Dictionary<string, string>();
        private static Dictionary<string, string> _unActivityTypeDict = new Dictionary<string, string>();
        private static Dictionary<string, string> _subTypeDict = new Dictionary<string, string>();
        // Infos set to default whose handler is initialized once they are in the list.
        private static List<ActivityInfo> _uninitialized = new List<ActivityInfo>();
        private static Dictionary<uint, List<RankInfoList<RankInfo>>> _rankDict = new Dictionary<uint, List<RankInfoList<RankInfo>>>();
        private static HashSet<uint> _lookedSet = new HashSet<uint>();
        private static bool _isJoining;

        // The client's start: the hot-fix reads its activity config, then the client's own handlers by the activity type
        // they serve, the hot-fix's added to the same table, the type-to-panel tables, and the list of the defined activities.
        public static void InitializeHandlers(IGameHotFixInterface hotfix)
        {
            hotfix.ParseActivityConfig();
            _handlerDict.Clear();
            _activityTypeDict.Clear();
            _unActivityTypeDict.Clear();
            _subTypeDict.Clear();
            RegisterHandler("pilePrize", activityPilePrizeHandler);
            RegisterHandler("novice", activityNoviceHandler);
            RegisterHandler("carnival", activityCarnival);
            RegisterHandler("fundLevel", activityFundLevelHandler);
            RegisterHandler("doctor", activityDoctorLabHandler);
            RegisterHandler("onlineTime", activityOnlineTimeHandler);
            RegisterHandler("roulette", activityRouletteHandler);
            RegisterHandler("gacha", activityGachaHandler);
            RegisterHandler("supply", activitySupplyHandler);
            RegisterHandler("shop", activityShopHandler);
            RegisterHandler("payPrize", activityPayPrizeHandler);
            RegisterHandler("worldBoss", activityWorldBossHandler);
            RegisterHandler("card", activityCardHandler);
            RegisterHandler("cardDay", activityCardDayHandler);
            RegisterHandler("loginDay", activityLoginDayHandler);
            RegisterHandler("signin", activitySigninHandler);
            hotfix.InitializeActivity(_handlerDict);
            hotfix.InitializeActivityType(_activityTypeDict, _unActivityTypeDict);
            hotfix.InitializeActivitySubType(_subTypeDict);
            InitActivityList();
            SocketConnection.RemoveCommandListener(PushCommand, OnActivityResult);
            SocketConnection.AddCommandListener(PushCommand, OnActivityResult);
            RequestActivityList();
        }

        // A login's activity list: asked of the server; its answer is the list.
        public static void RequestActivityList()
        {
            SocketConnection.SendAsync(ListCommand, null, InitializeActivityList);
        }

        public const string ListCommand = "activity.list";
        public const string PushCommand = "activity.push";

        public static int handlerCount
        {
            get { return _handlerDict.Count; }
        }

        public static void RegisterHandler(string type, BaseActivityHandler handler)
        {
            _handlerDict[type] = handler;
        }

        private static BaseActivityHandler GetHandler(string type)
        {
            BaseActivityHandler handler;
            if (type != null && _handlerDict.TryGetValue(type, out handler))
            {
                return handler;
            }
            return null;
        }

        public static void InitActivityList()
        {
            list.Clear();
            foreach (KeyValuePair<uint, ActivityDefinition> pair in ActivityDefined.GetInstance().activityMap)
            {
                ActivityInfo info = new ActivityInfo(pair.Value);
                if (info.definition.childList == null)
                {
                    info.definition.childList = new List<BaseChildActivityDefinition>();
                }
                InitActivityDefault(info);
                list.Add(info);
            }
            InitializeListed();
        }

        // Each handler is initialized once its info can be found in the list (handlers look it up by id).
        private static void InitializeListed()
        {
            foreach (ActivityInfo info in _uninitialized)
            {
                BaseActivityHandler handler = GetHandler(info.definition.type);
                if (handler != null && list.Contains(info))
                {
                    handler.Initialize(info);
                }
            }
            _uninitialized.Clear();
        }

        private static void InitActivityDefault(ActivityInfo info)
        {
            info.step = 0;
            info.getAwardDict.Clear();
            _uninitialized.Add(info);
        }

        // The server's activity list: the entries under "List", or the reply itself when it is the list; each activity's
        // handler is initialized again with what the server sent for it.
        public static void InitializeActivityList(SpRpcResult result)
        {
            InitializeListed();
            if (result != null && result.Data != null)
            {
                SpObject entries = result.Data["List"] != null ? result.Data["List"] : result.Data;
                if (entries != null)
                {
                    foreach (SpObject obj in entries.ToArray())
                    {
                        if (obj == null || obj["Id"] == null)
                        {
                            continue;
                        }
                        ActivityInfo info = GetActivityInfo(obj["Id"].AsUint());
                        if (info != null)
                        {
                            ParseActivityData(obj, info);
                            BaseActivityHandler handler = GetHandler(info.definition.type);
                            if (handler != null)
                            {
                                handler.Initialize(info);
                            }
                        }
                    }
                }
            }
            OnNotifyInitComplete();
            OnGetActivityListInfo?.Invoke();
        }

        // The notify init is done: each listed activity takes its red-dot type, and a shown one starts its count.
        public static void OnNotifyInitComplete()
        {
            foreach (ActivityInfo info in list)
            {
                int type = GetLocalHotfixNotifyType(info.definition);
                info.notifyType = type != 0 ? type : GetNotifyType(info.definition);
                if (info.notifyType != 0 && IsShowActivity(info) == ActivityShowState.Show)
                {
                    Dalnoro.App.Notify.NotifyManager.SetCount(info.notifyType, 0, info.id.ToString());
                }
            }
        }

        public static void OnActivityResult(SpRpcResult obj)
        {
            if (obj.Data["Id"] == null)
            {
                return;
            }
            uint id = obj.Data["Id"].AsUint();
            ActivityInfo info = GetActivityInfo(id);
            if (info != null)
            {
                OnActivityPush(obj, info);
                DispatchServicePushActivityChange(id, false);
            }
        }

        private static void OnActivityPush(SpRpcResult obj, ActivityInfo info)
        {
            ParseActivityData(obj.Data, info);
            BaseActivityHandler handler = GetHandler(info.definition.type);
            if (handler != null)
            {
                handler.OnActivityPush(info, obj);
            }
        }

        private static void ParseActivityData(SpObject data, ActivityInfo info)
        {
            if (data["Step"] != null)
            {
                info.step = data["Step"].AsLong();
            }
            // Times the server sends are the activity's online-configured times too (severStartTime/severEndTime stay
            // MinValue for an activity whose times come from its table alone).
            if (data["StartTime"] != null)
            {
                info.startTime = info.severStartTime = ToLocalTime(data["StartTime"].AsLong());
            }
            if (data["EndTime"] != null)
            {
                info.endTime = info.severEndTime = ToLocalTime(data["EndTime"].AsLong());
            }
            BaseActivityHandler handler = GetHandler(info.definition.type);
            if (data["Json"] != null)
            {
                info.json = data["Json"].AsString();
                if (handler != null)
                {
                    handler.InitJson(info, info.json);
                }
            }
            if (data["GotJson"] != null)
            {
                info.gotJson = data["GotJson"].AsString();
                AnalysisActivityGotJsonBytype(info.definition.type, info, info.gotJson);
            }
        }

        private static DateTime ToLocalTime(long timestamp)
        {
            if (timestamp <= 0)
            {
                return DateTime.MinValue;
            }
            return new DateTime(1970, 1, 1).AddSeconds(timestamp + TimeManager.serverTimeZone);
        }

        // A handler's InitGotJson true means go on with the plain {subId: count} reading; false, it took the json itself.
        public static void AnalysisActivityGotJsonBytype(string type, ActivityInfo info, string gotJson)
        {
            BaseActivityHandler handler = GetHandler(type);
            if (handler != null && !handler.InitGotJson(info, gotJson))
            {
                return;
            }
            info.getAwardDict.Clear();
            if (string.IsNullOrEmpty(gotJson))
            {
                return;
            }
            Hashtable table = JsonUtil.jsonDecode(gotJson) as Hashtable;
            if (table == null)
            {
                return;
            }
            foreach (DictionaryEntry entry in table)
            {
                uint subId;
                if (uint.TryParse(Convert.ToString(entry.Key), out subId))
                {
                    info.getAwardDict[subId] = Convert.ToInt32(entry.Value);
                }
            }
        }

        public static void OnLoginOut()
        {
            foreach (BaseActivityHandler handler in _handlerDict.Values)
            {
                handler.OnLoginOut();
            }
            foreach (ActivityInfo info in list)
            {
                info.step = 0;
                info.getAwardDict.Clear();
            }
            _rankDict.Clear();
            _lookedSet.Clear();
            isOperation = false;
        }

        public static ActivityInfo GetActivityInfo(uint id)
        {
            return list.Find(p => p.id == id);
        }

        public static ActivityInfo GetActivityInfoByteType(string type, bool isOpen = false)
        {
            return GetActivityListByType(type, isOpen).Find(p => true);
        }

        public static ActivityInfo GetActivityInfoByteTypeAndSubType(string type, string subType, bool isOpen = false)
        {
            return GetActivityListByTypeAndSubType(type, subType, isOpen).Find(p => true);
        }

        public static List<ActivityInfo> GetActivityListByType(string type, bool isOpen = false)
        {
            return list.FindAll(p => p.definition.type == type && (!isOpen || GetActivityOpenState(p) == ActivityOpenState.Activity));
        }

        public static List<ActivityInfo> GetActivityListByTypeAndSubType(string type, string subType, bool isOpen = false)
        {
            return GetActivityListByType(type, isOpen).FindAll(p => p.definition.subType == subType);
        }

        public static List<ActivityInfo> GetShopList()
        {
            return GetActivityListByType("shop");
        }

        public static ActivityOpenState GetActivityOpenState(uint id)
        {
            return GetActivityOpenState(GetActivityInfo(id));
        }

        public static ActivityOpenState GetActivityOpenState(ActivityInfo info)
        {
            if (info == null || info.definition == null)
            {
                return ActivityOpenState.None;
            }
            DateTime now = TimeManager.GetServerLocalDateTime();
            if (info.startTime != DateTime.MinValue && now < info.startTime)
            {
                return ActivityOpenState.Plan;
            }
            if (info.endTime != DateTime.MinValue && now > info.endTime)
            {
                return ActivityOpenState.Over;
            }
            return ActivityOpenState.Activity;
        }

        public static ActivityShowState IsShowActivity(ActivityInfo info)
        {
            if (info == null || GetActivityOpenState(info) != ActivityOpenState.Activity)
            {
                return ActivityShowState.Hide;
            }
            // Out of the player's level or VIP range it is hidden, unless its range is expanded.
            ActivityShowState range = NotNarrowActivityOpenRange(info);
            if ((range == ActivityShowState.NotInRange || range == ActivityShowState.Hide) && !ExpandActivityOpenRange(info))
            {
                return ActivityShowState.Hide;
            }
            return info.definition.unInShowPanel ? ActivityShowState.Panel : ActivityShowState.Show;
        }

        // A defined activity is in the client's range: its definition holds no level or VIP limit (those are the hot-fix's own
        // columns, which src's patch checks before it asks this).
        public static ActivityShowState NotNarrowActivityOpenRange(ActivityInfo info)
        {
            if (info == null || info.definition == null)
            {
                return ActivityShowState.NotInRange;
            }
            return ActivityShowState.PassRange;
        }

        private static bool ExpandActivityOpenRange(ActivityInfo info)
        {
            return false;
        }

        public static bool IsActivityComplete(ActivityInfo info)
        {
            if (info == null || info.definition == null || info.definition.childList == null || info.definition.childList.Count == 0)
            {
                return false;
            }
            return info.definition.childList.TrueForAll(child => IsGetAwardOver(info, child));
        }

        public static void CheckCompleteHide()
        {
            OnActivityStateChange?.Invoke();
        }

        public static bool IsOpenServerActivity(ActivityDefinition def)
        {
            return def != null && def.isOpenServer;
        }

        public static bool IsCreateRoleActivity(ActivityDefinition def)
        {
            return def != null && def.isCreateRole;
        }

        public static void SetStartTime(ActivityInfo info)
        {
            if (info != null && info.definition != null && info.definition.startDt != DateTime.MinValue)
            {
                info.startTime = info.definition.startDt;
            }
        }

        public static bool GetActivityTimeDes(out string des, ActivityInfo info, bool isEnd = false)
        {
            des = string.Empty;
            if (info == null)
            {
                return false;
            }
            DateTime now = TimeManager.GetServerLocalDateTime();
            DateTime target = isEnd || now >= info.startTime ? info.endTime : info.startTime;
            if (target == DateTime.MinValue || target <= now)
            {
                return false;
            }
            des = FormatSpan(target - now);
            return true;
        }

        public static string GetCountDown(ActivityInfo activityInfo)
        {
            if (activityInfo == null || activityInfo.endTime == DateTime.MinValue)
            {
                return string.Empty;
            }
            TimeSpan left = activityInfo.endTime - TimeManager.GetServerLocalDateTime();
            return left.TotalSeconds > 0 ? FormatSpan(left) : string.Empty;
        }

        private static string FormatSpan(TimeSpan span)
        {
            if (span.Days > 0)
            {
                return string.Format("{0}d {1:00}:{2:00}:{3:00}", span.Days, span.Hours, span.Minutes, span.Seconds);
            }
            return string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
        }

        public static int GetNotifyType(ActivityDefinition def)
        {
            BaseActivityHandler handler = def == null ? null : GetHandler(def.type);
            return handler == null ? 0 : handler.GetNotifyType(def);
        }

        public static int GetLocalHotfixNotifyType(ActivityDefinition def)
        {
            return 0;
        }

        public static bool IsGetAwardOver(BaseChildActivityDefinition def)
        {
            return def != null && IsGetAwardOver(GetActivityInfo(def.id), def);
        }

        public static bool IsGetAwardOver(ActivityInfo info, BaseChildActivityDefinition def)
        {
            bool haveLimit;
            return GetAwardLeftTimes(info, def, out haveLimit) <= 0 && haveLimit;
        }

        public static int GetAwardLeftTimes(BaseChildActivityDefinition def, out bool haveLimit)
        {
            return GetAwardLeftTimes(def == null ? null : GetActivityInfo(def.id), def, out haveLimit);
        }

        // The child definition's first limit is how often it may be claimed; 0 means no limit.
        public static int GetAwardLeftTimes(ActivityInfo info, BaseChildActivityDefinition def, out bool haveLimit)
        {
            haveLimit = false;
            if (def == null)
            {
                return 0;
            }
            int[] limit = def.GetLimit();
            int max = limit != null && limit.Length > 0 ? limit[0] : 0;
            if (max <= 0)
            {
                return int.MaxValue;
            }
            haveLimit = true;
            int count = 0;
            if (info != null)
            {
                info.getAwardDict.TryGetValue(def.subId, out count);
            }
            return Math.Max(0, max - count);
        }

        public static void TryAddGetAwardRecord(ActivityInfo info, uint subId, int count)
        {
            if (info == null)
            {
                return;
            }
            int old;
            info.getAwardDict.TryGetValue(subId, out old);
            info.getAwardDict[subId] = old + count;
        }

        public static void SetActivityLook(ActivityInfo info)
        {
            if (info != null)
            {
                _lookedSet.Add(info.id);
            }
        }

        public static bool GetActivityLook(ActivityInfo info)
        {
            return info != null && _lookedSet.Contains(info.id);
        }

        public static void SetOperation(bool flag, int seconds)
        {
            isOperation = flag;
        }

        public static void OpenActivityPanel(uint id, out ActivityInfo info)
        {
            info = GetActivityInfo(id);
            ShowPanel(info);
        }

        public static void OpenActivityPanel(string type, string subType, out ActivityInfo info)
        {
            info = GetActivityInfoByteTypeAndSubType(type, subType);
            ShowPanel(info);
        }

        // The panel of the activity's sub-type, else of its type, else the one its definition names.
        private static void ShowPanel(ActivityInfo info)
        {
            if (info == null)
            {
                return;
            }
            string panel;
            string subType = info.definition.subType ?? string.Empty;
            string type = info.definition.type ?? string.Empty;
            if (!_subTypeDict.TryGetValue(subType, out panel) && !_activityTypeDict.TryGetValue(type, out panel) && !_unActivityTypeDict.TryGetValue(type, out panel))
            {
                panel = info.definition.panelName;
            }
            if (!string.IsNullOrEmpty(panel))
            {
                Dalnoro.App.UI.UIManager.ShowModule(panel, info);
            }
        }

        public static void InsertActivityInfo(List<ActivityInfo> target, CenterType type)
        {
            foreach (ActivityInfo info in list)
            {
                if (info.definition.centerFlag == (int)type && IsShowActivity(info) == ActivityShowState.Show && !target.Contains(info))
                {
                    target.Add(info);
                }
            }
        }

        public static void DispatchServicePushActivityChange(uint id, bool flag)
        {
            OnServicePushActivityChange?.Invoke(id, flag);
        }

        public static void DispatchPayAmount(int amount)
        {
            activityPayPrizeHandler.AddStep(amount);
            OnPayAmountEvent?.Invoke(amount);
        }

        public static void DispatchStateChange(ActivityInfo info)
        {
            OnStateChange?.Invoke(info.id, info.definition.type);
            if (GetActivityOpenState(info) == ActivityOpenState.Over)
            {
                OnActivityStateOver?.Invoke(info);
            }
            OnActivityStateChange?.Invoke();
        }

        // Param1 and Param2 of the join request; src names them mutipleNum and param.
        public static void ReqJoinActivity(uint activityId, uint subId = 0, int? mutipleNum = null, int? param = null, bool isPop = false, object inside = null)
        {
            ActivityInfo info = GetActivityInfo(activityId);
            string type = info == null ? string.Empty : info.definition.type;
            Action<SpRpcResult> callback = sp =>
            {
                int joinParam = 0;
                if (sp.Data != null && sp.Data["Param1"] != null)
                {
                    joinParam = (int)Math.Min(int.MaxValue, sp.Data["Param1"].AsLong());
                }
                List<uint> joinResultList = GetJoinResultList(sp);
                JoinActivityAfter(isPop, type);
                JoinActivityResult(sp, activityId, subId, mutipleNum, param, joinResultList, joinParam, isPop, inside);
            };
            Action<SpRpcResult> errCallback = sp =>
            {
                JoinActivityAfter(false, type);
                DispatchJoinActivityErrorEvent(activityId);
            };
            JoinActivityBefore(isPop, type);
            SpTable req = new SpTable();
            req.Insert("Id", activityId);
            req.Insert("SubId", subId);
            if (mutipleNum.HasValue)
            {
                req.Insert("Param1", mutipleNum.Value);
            }
            if (param.HasValue)
            {
                req.Insert("Param2", param.Value);
            }
            SocketConnection.SendAsyncDiscRetry("c3584", req, callback, errCallback);
        }

        private static List<uint> GetJoinResultList(SpRpcResult sp)
        {
            if (sp == null || sp.Data == null || sp.Data["List"] == null)
            {
                return null;
            }
            return sp.Data["List"].ToUintList();
        }

        private static void JoinActivityBefore(bool isShowGet, string type)
        {
            _isJoining = true;
        }

        private static void JoinActivityAfter(bool isShowGet, string type)
        {
            _isJoining = false;
        }

        private static void JoinActivityResult(SpRpcResult sp, uint activityId, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            ActivityInfo info = GetActivityInfo(activityId);
            if (info == null)
            {
                return;
            }
            if (sp != null && sp.Data != null && sp.Data["Step"] != null)
            {
                info.step = sp.Data["Step"].AsLong();
            }
            BaseActivityHandler handler = GetHandler(info.definition.type);
            if (handler != null)
            {
                handler.JoinActivity(sp, info, subId, param, param2, joinResultList, paramResult1, flag, inside);
            }
            OnJoinActivityEvent?.Invoke(activityId, subId, info.definition.type, param);
        }

        private static void DispatchJoinActivityErrorEvent(uint activityId)
        {
            OnJionActivityErrorEvent?.Invoke(activityId);
        }

        public static void ReqGetActivityAward(uint activityId, uint subId, string param1 = null, int c = 0)
        {
            SpTable req = new SpTable();
            req.Insert("Id", activityId);
            req.Insert("SubId", subId);
            if (!string.IsNullOrEmpty(param1))
            {
                req.Insert("Param1", param1);
            }
            if (c != 0)
            {
                req.Insert("Param2", c);
            }
            SocketConnection.SendDiscRetry("c3202", req, sp => GetAwardResult(activityId, subId, param1, c == 0 ? 1 : c));
        }

        private static void GetAwardResult(uint activityId, uint subId, string param1, int count)
        {
            ActivityInfo info = GetActivityInfo(activityId);
            if (info == null)
            {
                return;
            }
            TryAddGetAwardRecord(info, subId, count);
            BaseActivityHandler handler = GetHandler(info.definition.type);
            if (handler != null)
            {
                handler.AddGetAward(info, subId, param1);
            }
            OnGetActivityAwardEvent?.Invoke(activityId, subId, info.definition.type);
        }

        public static void ReqPublicInfo(uint activityId)
        {
            SpTable req = new SpTable();
            req.Insert("Id", activityId);
            SocketConnection.Send("c3234", req, result =>
            {
                List<uint> ids = new List<uint>();
                SpObject[] objs = result.Data == null ? null : result.Data.ToArray();
                if (objs != null)
                {
                    foreach (SpObject obj in objs)
                    {
                        if (obj["Id"] != null)
                        {
                            ids.Add(obj["Id"].AsUint());
                        }
                        ReqPublicInfoResult(obj);
                    }
                }
                if (ids.Count == 0)
                {
                    PublicInfoNullDo(activityId);
                }
                DispatchOnGetActivityPublicInfo(ids);
            });
        }

        private static void ReqPublicInfoResult(SpObject resultObj)
        {
            if (resultObj == null || resultObj["Id"] == null)
            {
                return;
            }
            ActivityInfo info = GetActivityInfo(resultObj["Id"].AsUint());
            BaseActivityHandler handler = info == null ? null : GetHandler(info.definition.type);
            if (handler != null)
            {
                handler.OnlyRefresh(resultObj, info);
            }
        }

        private static void PublicInfoNullDo(uint activityId)
        {
        }

        private static void DispatchOnGetActivityPublicInfo(List<uint> ids)
        {
            OnGetActivityPublicInfo?.Invoke(ids);
        }

        private static bool IsCanReqRankInfo(uint activityId, int? rank = null, uint? gid1 = null, uint? gid2 = null)
        {
            RankInfoList<RankInfo> info = GetRank(activityId, gid1 ?? 0);
            return info == null || info.IsCanRefresh(5);
        }

        public static void ReqRankInfo(uint activityId, int? rank = null, uint? gid1 = null, uint? gid2 = null, bool isCache = true)
        {
            if (!IsCanReqRankInfo(activityId, rank, gid1, gid2))
            {
                OnGetRankInfo?.Invoke(activityId, gid1);
                return;
            }
            SpTable req = new SpTable();
            req.Insert("Id", activityId);
            if (rank.HasValue)
            {
                req.Insert("Rank", rank.Value);
            }
            if (gid1.HasValue)
            {
                req.Insert("Gid1", gid1.Value);
            }
            if (gid2.HasValue)
            {
                req.Insert("Gid2", gid2.Value);
            }
            SocketConnection.SendAsyncDiscRetry("c3236", req, result =>
            {
                List<RankInfoList<RankInfo>> infos;
                if (!_rankDict.TryGetValue(activityId, out infos))
                {
                    infos = new List<RankInfoList<RankInfo>>();
                    _rankDict.Add(activityId, infos);
                }
                uint gid = gid1 ?? 0;
                RankInfoList<RankInfo> info = infos.Find(p => p.sameActivityIdRanktype == gid);
                if (info == null)
                {
                    info = new RankInfoList<RankInfo>();
                    info.sameActivityIdRanktype = gid;
                    info.isCache = isCache;
                    infos.Add(info);
                }
                info.CacheTime = TimeManager.GetServerLocalDateTime();
                info.rank = result.Data["Rank"] != null ? result.Data["Rank"].AsUint() : 0;
                info.score = result.Data["Score"] != null ? result.Data["Score"].AsUint() : 0;
                info.param1 = result.Data["Param1"] != null ? result.Data["Param1"].AsInt() : 0;
                info.list = new List<RankInfo>();
                OnGetRankInfo?.Invoke(activityId, gid1);
            });
        }

        public static RankInfoList<RankInfo> GetRank(uint activityId, uint gid = 0)
        {
            List<RankInfoList<RankInfo>> infos;
            if (!_rankDict.TryGetValue(activityId, out infos))
            {
                return null;
            }
            return infos.Find(p => p.sameActivityIdRanktype == gid);
        }
    }
}
