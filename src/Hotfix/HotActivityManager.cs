/*
 * Replaces selected static methods of ActivityManager with activity logic for loading the activity
 * list, parsing server pushes, grouping red-dot notifications, deciding open and show states, and
 * claiming rewards. Each method marked ReplaceFunction handles certain activity types itself and
 * passes the rest to the matching __Hotfix_ handle, called with a null instance and the same
 * arguments. Flow is driven from outside: the list is rebuilt from ActivityDefined, server results
 * are routed by definition.type to per-type handlers, and SetStartTime writes a "notDoomedOpen"
 * flag into passHotData that GetActivityOpenState later reads. A static flag tracks whether
 * notification setup has run and is cleared on logout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Mail;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using Qingame.Sproto;
using Dalnoro.App.User;
using Dalnoro.App.Notify;
using wxb;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Dalnoro.Util;
using Dalnoro.App.Util;
using Dalnoro.App.Property;
using Dalnoro.App.Rank;
using Dalnoro.App;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Marked to stand in for ActivityManager, so the ReplaceFunction methods below are reached
    /// through calls addressed to that type; the class itself has only static members and is never
    /// instantiated here.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityManager))]
    class HotActivityManager
    {
        /// <summary>
        /// Becomes true once HotfixOnNewInitEvent has run for the current login, and goes back to
        /// false in OnLoginOut; InitializeActivityList reads it to choose between subscribing and
        /// running at once.
        /// </summary>
        static bool _isNotifyInit;

        /// <summary>
        /// Handles for the ActivityManager logic behind each replaced method; every use here
        /// invokes one with a null instance and the replaced method's own arguments.
        /// </summary>
        static wxb.Hotfix __Hotfix_OnLoginOut;
        static wxb.Hotfix __Hotfix_InitializeActivityList;
        static wxb.Hotfix __Hotfix_OnNotifyInitComplete;
        static wxb.Hotfix __Hotfix_OnActivityPush;
        static wxb.Hotfix __Hotfix_GetAwardResult;
        static wxb.Hotfix __Hotfix_GetNotifyType;
        static wxb.Hotfix __Hotfix_NotNarrowActivityOpenRange;
        static wxb.Hotfix __Hotfix_GetCountDown;
        static wxb.Hotfix __Hotfix_SetStartTime;
        static wxb.Hotfix __Hotfix_IsActivityComplete;
        static wxb.Hotfix __Hotfix_ExpandActivityOpenRange;

        /// <summary>
        /// Raised with activity id and sub id when a reward request sent by
        /// HotfixReqGetActivityAward fails; null when nobody has subscribed.
        /// </summary>
        public static Action<uint, uint> HotfixOnGetActivityAwardError;

        #region  初始化活动列表

        [ReplaceFunction]
        static void InitActivityList()
        {
            // Rebuilds from scratch, so calling this again drops every ActivityInfo from the
            // previous pass, including any per-activity state held on it.
            ActivityManager.list.Clear();
            Dictionary<uint, ActivityDefinition>.Enumerator activityEnumerator = ActivityDefined.GetInstance().activityMap.GetEnumerator();
            while (activityEnumerator.MoveNext())
            {
                ActivityInfo info = new ActivityInfo(activityEnumerator.Current.Value);
                // Activities whose serverLimits array contains the current server id are left out
                // of the list altogether.
                if (info.definition.serverLimits != null && Array.IndexOf(info.definition.serverLimits, UserManager.serverId) != -1)
                    continue;
                string _data = null;
                if (info.definition.passHotData.TryGetValue("serverLimitInterval", out _data))
                {//跨区屏蔽活动
                    // Each entry is split on '|' and must give exactly two uints, an inclusive low
                    // and high server id; for example an entry "100|199" hides the activity on
                    // servers 100 through 199. Entries with any other shape are ignored.
                    string[] mainarr = _data.ToStringArray();
                    if (mainarr != null)
                    {
                        bool isin = false;
                        for (int m = 0; m < mainarr.Length; m++)
                        {
                            uint[] sinarr = mainarr[m].ToUintArray('|');
                            if (sinarr != null && sinarr.Length == 2)
                            {
                                if (UserManager.serverId >= sinarr[0] && UserManager.serverId <= sinarr[1])
                                {
                                    isin = true;
                                    break;
                                }
                            }
                        }
                        // Skips only when some range matched; a null or empty parse keeps the
                        // activity.
                        if (isin)
                            continue;
                    }
                }

                // Later code such as SetStartTime and GetActivityCardShow reads childList.Count
                // directly, so it must never be null once the activity is listed.
                if (info.definition.childList == null) info.definition.childList = new List<BaseChildActivityDefinition>();
                // Runs ActivityManager's non-public InitActivityDefault on the new info by name,
                // before the info becomes visible in the list.
                ClassPrivateTool.CallStaticMethod(typeof(ActivityManager), "InitActivityDefault", info);
                ActivityManager.list.Add(info);
            }
        }

        #endregion

        #region 活动推送返回处理
        [ReplaceFunction]
        static void OnActivityResult(SpRpcResult obj)
        {
            // Never changed in this method, so every dispatch below passes false.
            bool layoutState = false;//false 取入当前活动，true 取出当前活动
            if (obj.Data["Id"] != null)
            {
                uint id = obj.Data["Id"].AsUint();
                ActivityInfo info = ActivityManager.GetActivityInfo(id);
                if (info != null)
                {
                    // Push data is parsed into the info before change listeners are told, so they
                    // see the updated state.
                    OnActivityPush(obj, info);
                    // "pilePrize" activities notify through ServicePushActivityChangeHandler;
                    // every other type goes through ActivityManager's own dispatcher.
                    if (info.definition.type == "pilePrize")
                    {
                        ServicePushActivityChangeHandler.Dispatch(id, layoutState);
                    }
                    else
                    {
                        ActivityManager.DispatchServicePushActivityChange(id, layoutState);
                    }
                }
            }
        }
        #endregion

        #region 退出登录回调
        [ReplaceFunction]
        static void OnLoginOut()
        {
            // Unsubscribed first so a notify-init event raised during or after logout cannot run
            // the completion logic for the old session.
            NotifyManager.OnNewInitEvent -= HotfixOnNewInitEvent;
            __Hotfix_OnLoginOut.Invoke(null);
            // Cleared after the replaced logout logic, so the next InitializeActivityList waits
            // for a fresh notify-init event.
            _isNotifyInit = false;
        }
        #endregion

        #region 活动返回初始化

        [ReplaceFunction]
        static void InitializeActivityList(SpRpcResult result)
        {
            // The replaced list initialization runs first, so the notify-complete step below
            // always sees the populated list.
            __Hotfix_InitializeActivityList.Invoke(null, result);
            if (!_isNotifyInit)
            {
                // Removing before adding keeps exactly one subscription even when this runs
                // several times before the event fires.
                NotifyManager.OnNewInitEvent -= HotfixOnNewInitEvent;
                NotifyManager.OnNewInitEvent += HotfixOnNewInitEvent;
            }
            else
            {
                // Notifications are already set up for this session, so the completion step runs
                // right away instead of waiting for an event that has already passed.
                HotfixOnNewInitEvent();
            }
        }

        /// <summary>
        /// Left empty so calls to ActivityManager's OnNotifyInitComplete do nothing; the logic
        /// behind that handle runs only from HotfixOnNewInitEvent.
        /// </summary>
        [ReplaceFunction]
        static void OnNotifyInitComplete()
        {
        }

        /// <summary>
        /// Runs the stored notify-complete logic and then marks notifications as ready, in that
        /// order, so a failure in the invoked logic leaves the flag false.
        /// </summary>
        static void HotfixOnNewInitEvent()
        {
            __Hotfix_OnNotifyInitComplete.Invoke(null);
            _isNotifyInit = true;
        }



        #endregion
        #region 设置本地拦截红点
        [ReplaceFunction]
        public static int GetLocalHotfixNotifyType(ActivityDefinition def)
        {
            // Checks run in order and the first match wins: panel names are tested before types,
            // so a "fundLevel" definition shown on "ActivityValueGiftbagPanel" yields 10102, not
            // 10030. Returns 0 when nothing matches.
            if (def.panelName == "ActivityValueGiftbagPanel")
            {
                return 10102;
            }

            if (def.panelName == nameof(ActivityLuxuryGoodyBag2Panel) || def.panelName == nameof(ActivityLuxuryGoodyBagPanel))
            {
                return 10097;
            }

            if (def.type == "fundLevel")
            {
                return 10030;
            }
            if (def.type == "pilePrize") //贩卖机
            {
                return 10069;
            }
            return 0;
        }

        [ReplaceFunction]
        static void GetAwardResult(uint activityId, uint subId, string param1, int count)
        {
            ActivityDefinition def = ActivityDefined.GetInstance().GetActivityDefinition(activityId);
            ActivityInfo info = ActivityManager.GetActivityInfo(activityId);
            if (def != null && info != null)
            {
                // Both type checks are independent ifs, but a definition has one type, so at most
                // one branch runs before the shared call at the end.
                if (def.type == "loginDay")
                {
                    HotActivityLoginDayHandler.AddAwardTimes(activityId, param1);
                }
                if (def.type == "fundLevel")
                {
                    // For "fundLevel", param1 is read as a JSON array of reward keys claimed
                    // together with subId.
                    if (!string.IsNullOrEmpty(param1))
                    {
                        // Reads the fund-level handler's per-activity data directly so claimed
                        // keys can be appended to its list of received rewards.
                        List<uint> gotList = HotActivityFundLevelHandler.ForceGetData(ActivityManager.activityFundLevelHandler, activityId)._rewardGotList;
                        ArrayList rewardKeys = JsonUtil.jsonDecode(param1) as ArrayList;
                        if (rewardKeys != null && rewardKeys.Count != 0)
                        {
                            for (int i = 0; i < rewardKeys.Count; i++)
                            {
                                uint key = Convert.ToUInt32(rewardKeys[i]);
                                // Key 0 and the key equal to subId get no extra award record here;
                                // with subId 3 and param1 "[3,5]", only key 5 is recorded through
                                // TryAddGetAwardRecord, while both 3 and 5 are added to gotList if
                                // not already present.
                                if (key != 0 && key != subId)
                                {
                                    ActivityManager.TryAddGetAwardRecord(info, key, count);
                                }
                                if (gotList.IndexOf(key) == -1)
                                {
                                    gotList.Add(key);
                                }
                            }
                        }
                    }
                }
            }
            // Runs for every activity type, including when def or info is missing, after the local
            // bookkeeping above.
            __Hotfix_GetAwardResult.Invoke(null, activityId, subId, param1, count);
        }
        #endregion
        #region 解析活动下发的不同类型数据
        [ReplaceFunction]
        private static void OnActivityPush(SpRpcResult obj, ActivityInfo info)
        {
            // Types are matched in order against definition.type; anything not listed is parsed by
            // the replaced push logic.
            if (info.definition.type == HotfixActivityType.DailyGiftPile)//日常礼包堆
            {
                HotfixActivityManager.activityDailyGiftPileHandler.OnActivityPush(info, obj);
            }
            else if (info.definition.type == HotfixActivityType.DailyShop)//周常商店
            {
                HotfixActivityManager.activityDailyShopHandler.OnActivityPush(info, obj);
            }
            else if (info.definition.type == HotfixActivityType.HeroModel)
            {
                HotfixActivityManager.activityPeripheryHandler.OnActivityPush(info, obj);
            }
            else if (info.definition.type == "carnival")
            {
                ((BaseActivityHandler)ActivityManager.activityCarnival).OnActivityPush(info, obj);
            }
            else if (info.definition.type == "cardDay")
            {
                HotActivityCardDayHandler.OnHotActivityPush(info, obj);
            }
            else
            {
                __Hotfix_OnActivityPush.Invoke(null, obj, info);
            }
        }
        #endregion

        #region 设置红点方法
        /// <summary>
        /// 初始化的时候一次性设置
        /// </summary>
        public static void SetNotify()
        {
            // Sets up the three fixed notification groups in sequence; each builds its own group
            // id independently of the others.
            SetDependNotify();
            SetNewYearNotify();
            SetSpringFestivalNotify();
        }

        /// <summary>
        /// 初始化处理
        /// </summary>
        public static void SetCycleMainNotify(ActivityInfo info, int index)
        {
            // The group id comes from the index, so each cycle slot gets its own parent
            // notification.
            int _notifyId = HotfixNotifyType.GetCycleMainId(index);
            // Every group setup here opens with AddActivityEvent(id, false) and closes with
            // AddActivityEvent(id, true), with all child registration done in between.
            NotifyManager.AddActivityEvent(_notifyId, false);

            List<ActivityInfo> _list = new List<ActivityInfo>();

            if (info != null && info.definition != null && info.definition.relationIds != null && info.definition.relationIds.Length > 0)
            {
                for (int i = 0, _length = info.definition.relationIds.Length; i < _length; i++)
                {
                    var _info = ActivityManager.GetActivityInfo(info.definition.relationIds[i]);

                    // Only related activities in the Activity state join the group; those planned,
                    // over or missing are left out.
                    if (ActivityManager.GetActivityOpenState(_info) == ActivityOpenState.Activity) //符合开启条件的添加
                    {
                        _list.Add(_info);
                    }
                }
            }
            List<int> _notifyIdList = new List<int>();

            // When no related activity is open, SetActivityMultiTypes is not called for this
            // group, unlike the new-year and spring-festival groups, which always call it, even
            // with an empty list.
            if (_list.Count > 0)
            {
                for (int i = 0; i < _list.Count; i++)
                {//添加红点
                    _notifyIdList.Add(ActivityManager.GetNotifyType(_list[i].definition));
                }
                NotifyManager.SetActivityMultiTypes(_notifyId, _notifyIdList);

                for (int i = 0; i < _list.Count; i++)
                {//初始化红点数值
                    ActivityInfo _sinInfo = _list[i];
                    _sinInfo.multiNotifyType = _notifyId;
                    _sinInfo.notifyType = ActivityManager.GetNotifyType(_sinInfo.definition);
                    // Activities that are open but not shown still get their multiNotifyType and
                    // notifyType set, but no count or group entry; for those that are shown, the
                    // count starts at 0 and is keyed by the activity id as a string.
                    if (ActivityManager.IsShowActivity(_sinInfo) == ActivityShowState.Show)
                    {
                        NotifyManager.SetCount(_sinInfo.notifyType, 0, _sinInfo.id.ToString());
                        NotifyManager.SetActivityMultiInfo(_sinInfo.multiNotifyType, _sinInfo.notifyType, _sinInfo.id.ToString());
                    }
                }
            }

            NotifyManager.AddActivityEvent(_notifyId, true);
        }

        static void SetDependNotify()
        {
            int notifyId = 10037;
            NotifyManager.AddActivityEvent(notifyId, false);

            List<int> _notifyIdList = new List<int>();
            // The group has one fixed child type, 10030, the same id GetLocalHotfixNotifyType
            // returns for "fundLevel" definitions, which are the activities attached below.
            _notifyIdList.Add(10030);
            NotifyManager.SetActivityMultiTypes(notifyId, _notifyIdList);

            //等级基金
            List<ActivityInfo> _fundLvList = ActivityManager.GetActivityListByType("fundLevel");
            List<ActivityInfo> _list = new List<ActivityInfo>();
            // A null or empty result leaves _list empty, so only the group bracket and its child
            // type are registered.
            if (_fundLvList != null && _fundLvList.Count > 0) _list.AddRange(_fundLvList);

            for (int i = 0, _length = _list.Count; i < _length; i++)
            {
                var _info = _list[i];
                _info.multiNotifyType = notifyId;
                _info.notifyType = ActivityManager.GetNotifyType(_info.definition);
                if (ActivityManager.IsShowActivity(_info) == ActivityShowState.Show)
                {
                    NotifyManager.SetCount(_info.notifyType, 0, _info.id.ToString());
                    NotifyManager.SetActivityMultiInfo(_info.multiNotifyType, _info.notifyType, _info.id.ToString());
                }
            }

            NotifyManager.AddActivityEvent(notifyId, true);
        }

        static void SetNewYearNotify()
        {
            int notifyId = 10049;
            NotifyManager.AddActivityEvent(notifyId, false);

            List<int> _notifyIdList = new List<int>();
            List<ActivityInfo> _list = new List<ActivityInfo>();

            // The group's members are the parent's relation ids that resolve to an existing, open
            // activity; the parent itself is not added.
            ActivityInfo _newYearInfo = ActivityManager.GetActivityInfoByteType(HotfixActivityType.NewYear);
            if (_newYearInfo != null && _newYearInfo.definition != null && _newYearInfo.definition.relationIds != null && _newYearInfo.definition.relationIds.Length > 0)
            {
                foreach (var relationId in _newYearInfo.definition.relationIds)
                {
                    ActivityInfo newYearCardInfo = ActivityManager.GetActivityInfo(relationId);
                    if (newYearCardInfo != null && ActivityManager.GetActivityOpenState(newYearCardInfo) == ActivityOpenState.Activity)
                    {
                        _list.Add(newYearCardInfo);
                        _notifyIdList.Add(ActivityManager.GetNotifyType(newYearCardInfo.definition));
                    }
                }
            }

            // Called even when _list is empty, which registers the group with no child types.
            NotifyManager.SetActivityMultiTypes(notifyId, _notifyIdList);

            for (int i = 0, _length = _list.Count; i < _length; i++)
            {
                var info = _list[i];
                info.multiNotifyType = notifyId;
                info.notifyType = ActivityManager.GetNotifyType(info.definition);
                if (ActivityManager.IsShowActivity(info) == ActivityShowState.Show)
                {
                    NotifyManager.SetCount(info.notifyType, 0, info.id.ToString());
                    NotifyManager.SetActivityMultiInfo(info.multiNotifyType, info.notifyType, info.id.ToString());
                }
            }

            NotifyManager.AddActivityEvent(notifyId, true);
        }

        static void SetSpringFestivalNotify()
        {
            int notifyId = 10066;
            NotifyManager.AddActivityEvent(notifyId, false);

            List<int> _notifyIdList = new List<int>();
            List<ActivityInfo> _list = new List<ActivityInfo>();

            // Same steps as SetNewYearNotify, but the parent is looked up by the CattleYear type
            // and the group id differs; the variable names are kept from that method.
            ActivityInfo _newYearInfo = ActivityManager.GetActivityInfoByteType(HotfixActivityType.CattleYear);
            if (_newYearInfo != null && _newYearInfo.definition != null && _newYearInfo.definition.relationIds != null && _newYearInfo.definition.relationIds.Length > 0)
            {
                foreach (var relationId in _newYearInfo.definition.relationIds)
                {
                    ActivityInfo newYearCardInfo = ActivityManager.GetActivityInfo(relationId);
                    if (newYearCardInfo != null && ActivityManager.GetActivityOpenState(newYearCardInfo) == ActivityOpenState.Activity)
                    {
                        _list.Add(newYearCardInfo);
                        _notifyIdList.Add(ActivityManager.GetNotifyType(newYearCardInfo.definition));
                    }
                }
            }

            NotifyManager.SetActivityMultiTypes(notifyId, _notifyIdList);

            for (int i = 0, _length = _list.Count; i < _length; i++)
            {
                var info = _list[i];
                info.multiNotifyType = notifyId;
                info.notifyType = ActivityManager.GetNotifyType(info.definition);
                if (ActivityManager.IsShowActivity(info) == ActivityShowState.Show)
                {
                    NotifyManager.SetCount(info.notifyType, 0, info.id.ToString());
                    NotifyManager.SetActivityMultiInfo(info.multiNotifyType, info.notifyType, info.id.ToString());
                }
            }

            NotifyManager.AddActivityEvent(notifyId, true);
        }
        #endregion

        [ReplaceFunction]
        static int GetNotifyType(ActivityDefinition def)
        {
            // Only Marry gets a fixed id here; every other definition uses the replaced lookup,
            // whose boxed result must be an int for the cast to succeed.
            if (def.type == HotfixActivityType.Marry)
            {
                return 10067;
            }

            return (int)__Hotfix_GetNotifyType.Invoke(null, def);
        }
        #region 拦截开服和创角开启活动不受等级，vip,副本开启影响 (做为7天奖励的子活动0:永不开放1:开服2:创角)
        [ReplaceFunction]
        public static ActivityShowState NotNarrowActivityOpenRange(ActivityInfo info)
        {
            if (info != null)
            {
                // The passHotData gates are checked before any type-specific rule, so a hidden
                // result here overrides every handler below.
                if (HotfixNotNarrowActivityOpenRange(info.definition) == ActivityShowState.Hide) //热更子活动屏蔽限制
                {
                    return ActivityShowState.Hide;
                }
                // Each type below is answered entirely by its own handler; only types not listed
                // reach the replaced logic at the end.
                if (info.definition.type == "cardDay")
                {
                    return HotActivityCardDayHandler.NotNarrowActivityOpenRange(info);
                }
                if (info.definition.type == "shop")//商品
                {
                    return HotActivityShopHandler.NotNarrowActivityOpenRange(info);
                }
                if (info.definition.type == HotfixActivityType.Tour) //游历
                {
                    return HotfixActivityManager.activityTourHandler.NotNarrowActivityOpenRange(info);
                }
                else if (info.definition.type == HotfixActivityType.Regression) //回归
                {
                    return HotfixActivityManager.activityPlayerReturnHandler.NotNarrowActivityOpenRange(info);
                }
                else if (info.definition.type == HotfixActivityType.CrazyGacha) //疯狂抽卡
                {
                    return HotfixActivityManager.activityCrazyGachaHandler.NotNarrowActivityOpenRange(info);
                }
            }
            // Also reached when info is null, so the replaced logic must cope with a null
            // argument.
            return (ActivityShowState)__Hotfix_NotNarrowActivityOpenRange.Invoke(null, info);
        }

        public static ActivityShowState HotfixNotNarrowActivityOpenRange(ActivityDefinition activity)
        {
            // A missing definition counts as hidden.
            if (activity == null) return ActivityShowState.Hide;
            // Every entry is checked and any failing gate hides the activity; keys other than the
            // three shown are ignored.
            foreach (var item in activity.passHotData)
            {
                if (item.Key == "vipLimit" && !VipLevelUtil.isVipOpen(item.Value)) return ActivityShowState.Hide;
                if (item.Key == "duplicateLimit" && !DuplicateOpenUtil.IsDuplicateOpen(item.Value)) return ActivityShowState.Hide;
                // A positive "levelLimit" requires a level strictly above it: with "30", level 30
                // is hidden and level 31 passes. A value of 0 or below turns the check off.
                if (item.Key == "levelLimit" && item.Value.ToInt32() > 0)
                {
                    if (UserManager.level <= item.Value.ToInt32()) return ActivityShowState.Hide;
                }
            }
            return ActivityShowState.Show;
        }
        #endregion

        #region 时间限制条件不受等级，vip,副本开启影响
        /// <summary>
        /// 获取倒计时内容
        /// </summary>
        [ReplaceFunction]
        static string GetCountDown(ActivityInfo activityInfo)
        {
            // Returns null when info or its definition is missing; only "novice" activities are
            // formatted here.
            if (activityInfo != null && activityInfo.definition != null)
            {
                if (activityInfo.definition.type == "novice")
                {
                    string countDown;
                    // The true argument is passed as given; the text comes back through the out
                    // parameter.
                    ActivityManager.GetActivityTimeDes(out countDown, activityInfo, true);
                    return countDown;
                }
                return __Hotfix_GetCountDown.Invoke(null, activityInfo) as string;
            }
            return null;
        }
        #endregion

        #region 活动倒计时前端特殊处理
        [ReplaceFunction]
        static void SetStartTime(ActivityInfo info)
        {
            // The replaced logic sets the times first; the adjustments below then work on its
            // results.
            __Hotfix_SetStartTime.Invoke(null, info);

            if (info != null && info.definition != null)
            {
                if (info.definition.type == "cardDay")
                {//刷新活动倒计时
                    // Falls back to the number of child definitions when no valid "totalDay" is
                    // present; relies on InitActivityList having made childList non-null.
                    int _totalDay = info.definition.childList.Count;
                    try
                    {
                        string _countDayStr;
                        // An empty childList or a first child that is not
                        // ActivityCardDayDefinition throws here; the exception is swallowed and
                        // the child count is kept.
                        if ((info.definition.childList[0] as ActivityCardDayDefinition).passHotData.TryGetValue("totalDay", out _countDayStr))
                        {
                            int _countDay = _countDayStr.ToInt32();
                            if (_countDay > 0) _totalDay = _countDay;
                        }
                    }
                    catch { }
                    // Wraps the step to 0 once it reaches the total: with totalDay "7", step 7
                    // becomes 0 while step 6 is kept.
                    info.step = info.step >= _totalDay ? 0 : info.step;
                }
                // Reset on every call, so a flag left by an earlier call does not stick;
                // GetActivityOpenState treats "1" and "2" as not yet open.
                info.definition.passHotData["notDoomedOpen"] = "0"; //判断给完活动参数筛选后调用
                string _restrictionStr = string.Empty;
                if (info.definition.passHotData.TryGetValue("matchStartLimit", out _restrictionStr))
                {
                    if (_restrictionStr == "1") //跨创角或者开服情况先开启活动
                    {
                        if (ActivityManager.IsOpenServerActivity(info.definition))
                        {
                            // Mode "1" flags the activity when the open-server start (server open
                            // time plus openServerTimeStart seconds) falls after startDt; for
                            // example, server opened at 10:00 with a 3600-second offset gives
                            // 11:00, which flags it when startDt is 10:30.
                            if (TimeManager.openServerDateTime.AddSeconds(info.definition.openServerTimeStart) > info.definition.startDt)
                            {
                                info.definition.passHotData["notDoomedOpen"] = "1";
                                // Returns right after the first flag, so the create-role check is
                                // skipped once the open-server check matches.
                                return;
                            }
                        }
                        if (ActivityManager.IsCreateRoleActivity(info.definition))
                        {
                            // Same comparison for create-role activities, adding keepDayStart
                            // seconds to the character's creation time.
                            if (UserManager.createdTime.AddSeconds((double)info.definition.keepDayStart) > info.definition.startDt)
                            {
                                info.definition.passHotData["notDoomedOpen"] = "1";
                                return;
                            }
                        }
                    }
                    else if (_restrictionStr == "2") //跨创角或者开服 未达到才开活动时段
                    {
                        if (ActivityManager.IsOpenServerActivity(info.definition))
                        {
                            // Mode "2" is the reverse test: the computed start must fall before
                            // startDt. An exact tie leaves the flag at "0" in both modes.
                            if (TimeManager.openServerDateTime.AddSeconds(info.definition.openServerTimeStart) < info.definition.startDt)
                            {
                                info.definition.passHotData["notDoomedOpen"] = "2";
                                return;
                            }
                        }
                        if (ActivityManager.IsCreateRoleActivity(info.definition))
                        {
                            if (UserManager.createdTime.AddSeconds((double)info.definition.keepDayStart) < info.definition.startDt)
                            {
                                info.definition.passHotData["notDoomedOpen"] = "2";
                                return;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 屏蔽跨区战场活动等级开启判断
        [ReplaceFunction("__Hotfix_GetActivityOpenState_1")]
        static ActivityOpenState GetActivityOpenState(ActivityInfo info)
        {
            // A missing info or definition gives None, distinct from every other state.
            if (info == null || info.definition == null) return ActivityOpenState.None;

            string openIdStr;
            // A nonzero "funcOpenId" ties the activity to a feature; until that feature is open
            // the activity stays in Plan, whatever its dates. A value that parses to 0 skips this
            // check.
            if (info.definition.passHotData.TryGetValue("funcOpenId", out openIdStr) && openIdStr.ToUInt32() != 0 && !LevelOpenVerify.IsOpen((FuncFixedId)openIdStr.ToUInt32()))
            {
                return ActivityOpenState.Plan;
            }

            string _restrictionStr = string.Empty;
            // Set by SetStartTime; both flagged values keep the activity in Plan, so SetStartTime
            // must run before this gives a date-based answer.
            if (info.definition.passHotData.TryGetValue("notDoomedOpen", out _restrictionStr))
            {
                if (_restrictionStr == "1")
                {
                    return ActivityOpenState.Plan;
                }
                else if (_restrictionStr == "2")
                {
                    return ActivityOpenState.Plan;
                }
            }

            DateTime _serverNow = TimeManager.GetServerLocalDateTime();
            /*活动开始时间*/
            if (info.startTime != DateTime.MinValue && _serverNow < info.startTime)
            {
                return ActivityOpenState.Plan;
            }
            /*活动是否结束*/
            if (info.endTime != DateTime.MinValue && _serverNow > info.endTime)
            {
                return ActivityOpenState.Over;
            }
            return ActivityOpenState.Activity;
        }

        #endregion

        [ReplaceFunction]
        static bool IsActivityComplete(ActivityInfo info)
        {
            if (info != null && info.definition != null)
            {//优化兑换码调用活动是否完成接口
                if (info.definition.type == HotfixActivityType.SubCodeRedeem)
                {
                    // A sub-code redeem counts as incomplete only when the Exchange parent exists,
                    // is marked unInShowPanel, is itself incomplete, and the "redeemCode" activity
                    // exists and is shown; in every other case it counts as complete.
                    ActivityInfo _parentInfo = ActivityManager.GetActivityInfoByteType(HotfixActivityType.Exchange);
                    ActivityInfo _subCodeInfo = ActivityManager.GetActivityInfoByteType("redeemCode");
                    // The recursive IsActivityComplete call is for the Exchange activity, so it
                    // falls through to the replaced logic and does not recurse again.
                    if (_parentInfo != null && _parentInfo.definition.unInShowPanel && !IsActivityComplete(_parentInfo) && _subCodeInfo != null && !_subCodeInfo.definition.unInShowPanel)
                    {
                        List<BaseChildActivityDefinition> _childList = _parentInfo.definition.childList;
                        if (_childList != null)
                        {
                            for (int i = 0; i < _childList.Count; i++)
                            {
                                // The child is matched by its subId against this activity's param;
                                // the answer is whether that child's rewards are all claimed. With
                                // no match the method returns true.
                                if (_childList[i].subId == info.definition.param)
                                {
                                    return ActivityManager.IsGetAwardOver(_childList[i]) ? true : false;
                                }
                            }
                        }
                    }
                    return true;
                }
                else if (info.definition.type == "payPrize")//优化付费抽奖活动消耗完状态为已完成
                {
                    // Any unclaimed child in any existing related activity makes a "payPrize"
                    // activity incomplete; related ids that do not resolve are skipped.
                    if (info.definition.relationIds != null && info.definition.relationIds.Length > 0)
                    {
                        foreach (var _id in info.definition.relationIds)
                        {
                            var _relationInfo =  ActivityManager.GetActivityInfo(_id);
                            if (_relationInfo == null) continue;
                            List<BaseChildActivityDefinition> _childList = _relationInfo.definition.childList;
                            if (_childList != null)
                            {
                                for (int i = 0; i < _childList.Count; i++)
                                {
                                    if (!ActivityManager.IsGetAwardOver(_childList[i])) return false;
                                }
                            }
                        }
                    }
                    // When every related child is claimed, or there are no relations, the answer
                    // is left to the replaced logic.
                    return (bool)__Hotfix_IsActivityComplete.Invoke(null, info);
                }
            }
            return (bool)__Hotfix_IsActivityComplete.Invoke(null, info);
        }

        /// <summary>
        /// True when some FreeGacha activity whose first child is an ActivityFreeGachaDefinition of
        /// the given gacha type has redIndex 0; only the first child of each activity is checked.
        /// </summary>
        public static bool IsFreeGacha(byte type)
        {
            var infos = ActivityManager.GetActivityListByType(HotfixActivityType.FreeGacha);
            if(infos.Count>0)
            {
                for(int i=0;i<infos.Count;i++)
                {
                    ActivityInfo info = infos[i];
                    if (info.definition.childList.Count>0)
                    {
                        var childDef = info.definition.childList[0] as ActivityFreeGachaDefinition;
                        if(childDef!=null)
                        {
                            if (childDef.gachaType == type)
                            {
                                if(info.redIndex==0)
                                    return true;
                            }                                
                        }
                    }
                  
                }
            }
            return false;
        }
        #region 处理cardday活动继续开启功能问题
        [ReplaceFunction]
        private static bool ExpandActivityOpenRange(ActivityInfo info)
        {
            // Only "cardDay" activities can widen their open range here; every other type, and a
            // null info or definition, gives false.
            return info != null && info.definition != null && info.definition.type == "cardDay" && GetActivityCardShow(info);
        }

        #region 七日奖励继续开启
        /// <summary>
        /// 七日奖励继续开启
        /// </summary>
        /// <param name="info"></param>
        /// <param name="includeRelation"></param>
        /// <returns></returns>
        public static bool GetActivityCardShow(ActivityInfo info, bool includeRelation = true)
        {
            if (info != null && info.definition != null && info.definition.type == "cardDay")
            {
                // countDay stays 0 without a valid "totalDay", so any step above 0 then passes the
                // check below.
                long countDay = 0;
                int totalDay = info.definition.childList.Count;
                try
                {
                    string passHotData;
                    if ((info.definition.childList[0] as ActivityCardDayDefinition).passHotData.TryGetValue("totalDay", out passHotData))
                    {
                        int value = passHotData.ToInt32();
                        if (value > 0)
                        {
                            // Remaining days are total minus step: totalDay 7 at step 3 gives 4,
                            // which keeps the card shown; step 8 gives -1, so it then shows only
                            // while the activity is open.
                            countDay = value - info.step;
                        }
                    }
                }
                catch { }

                // Shown while the activity is open, or after it closes if at least one day has
                // been reached and days remain.
                if (ActivityManager.GetActivityOpenState(info) == ActivityOpenState.Activity || (info.step > 0 && countDay >= 0))
                {
                    return true;
                }
                // Related activities are checked one level deep, with the same rule; for them the
                // fallback without "totalDay" is child count minus step, and the first related
                // "cardDay" that passes returns true.
                if (includeRelation && info.definition.relationIds != null && info.definition.relationIds.Length > 0)
                {
                    foreach (var id in info.definition.relationIds)
                    {
                        ActivityInfo _info = ActivityManager.GetActivityInfo(id);
                        if (_info != null && _info.definition.type == "cardDay")
                        {
                            countDay = _info.definition.childList.Count - _info.step;
                            totalDay = info.definition.childList.Count;
                            try
                            {
                                string passHotData;
                                if ((_info.definition.childList[0] as ActivityCardDayDefinition).passHotData.TryGetValue("totalDay", out passHotData))
                                {
                                    int value = passHotData.ToInt32();
                                    if (value > 0)
                                    {
                                        countDay = value - _info.step;
                                    }
                                }
                            }
                            catch { }

                            if (ActivityManager.GetActivityOpenState(_info) == ActivityOpenState.Activity || (_info.step > 0 && countDay >= 0))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            return false;
        }
        #endregion

        #endregion

        #region 活动领奖hotfix

        public static void HotfixReqGetActivityAward(uint activityId, uint subId, bool isShowGet = true, string param1 = null, int param2 = 0)
        {
            // On success the claimed items are shown when isShowGet is set, then ActivityManager's
            // GetAwardResult is called by name with param2 as its count.
            Action<SpRpcResult> callback = delegate (SpRpcResult sp)
            {
                if (isShowGet)
                {
                    PropertyManager.ShowItemList(string.Empty);
                }
                ClassPrivateTool.CallStaticMethod(typeof(ActivityManager), "GetAwardResult", activityId, subId, param1, param2);
            };
            // A failed request raises HotfixOnGetActivityAwardError with the same ids and does not
            // call GetAwardResult.
            Action<SpRpcResult> fail = delegate (SpRpcResult sp)
            {
                HotfixDispatchGetActivityAwardError(activityId, subId);
            };
            if (isShowGet)
            {
                // Opened before the request is sent, so the item list shown on success has a place
                // to appear.
                PropertyManager.OpenGet();
            }
            SpTable _dict = new SpTable();
            _dict.Insert("Id", activityId);
            _dict.Insert("SubId", subId);
            // Param1 is sent only when non-empty and Param2 only when nonzero, so those values
            // cannot be told apart from a missing field on the wire.
            if (!string.IsNullOrEmpty(param1))
            {
                _dict.Insert("Param1", param1);
            }
            if (param2 != 0)
            {
                _dict.Insert("Param2", param2);
            }
            // Sent through SendDiscRetry with the request name "c3202" and the table built above;
            // the replies run through callback or fail.
            SocketConnection.SendDiscRetry("c3202", _dict, callback, fail);
        }

        private static void HotfixDispatchGetActivityAwardError(uint id, uint subId)
        {
            if (HotfixOnGetActivityAwardError != null)
            {
                HotfixOnGetActivityAwardError(id, subId);
            }
        }

        #endregion

        #region 修改跨区查询充值活动问题
        [ReplaceFunction]
        static bool IsCanReqRankInfo(uint activityId, int? rank = null, uint? gid1 = default(uint?), uint? gid2 = default(uint?))
        {
            // Reads ActivityManager's non-public rank cache by name; an activity with no cached
            // entry can always be requested.
            Dictionary<uint, List<RankInfoList<RankInfo>>> _rankDict = ClassPrivateTool.GetStaticNoPublicField(typeof(ActivityManager), "_rankDict") as Dictionary<uint, List<RankInfoList<RankInfo>>>;
            List<RankInfoList<RankInfo>> _rankList = null;
            if (_rankDict.TryGetValue(activityId, out _rankList))
            {
                RankInfoList<RankInfo> _rankInfoList = null;

                // When gid1 is given, the list whose sameActivityIdRanktype equals it is used;
                // otherwise the first cached list is used. No match leaves it null, which allows
                // the request.
                if (!object.Equals(gid1, null) && gid1.HasValue)
                {
                    _rankInfoList = _rankList.Find((RankInfoList<RankInfo> p) => p.sameActivityIdRanktype == gid1);
                }
                else if (_rankList.Count > 0)
                {
                    _rankInfoList = _rankList[0];
                }

                // Blocks the request only while the chosen list cannot refresh yet under
                // HotRankManager.FixLimitTime.
                if (_rankInfoList != null && !_rankInfoList.IsCanRefresh(HotRankManager.FixLimitTime))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region 处理玩家排行(跨服)
        [ReplaceFunction]
        static void ReqPublicInfoResult(SpObject resultObj)
        {
            if (resultObj["Id"] != null)
            {
                uint _activityId = resultObj["Id"].AsUint();
                ActivityInfo _activity = ActivityManager.GetActivityInfo(_activityId);
                if (_activity != null && _activity.definition != null)
                {
                    // Public info is routed by activity type; "boss" gets the activity id, the
                    // others get the ActivityInfo, and unlisted types are ignored.
                    switch (_activity.definition.type)
                    {
                        case "boss": //击杀boss
                            ActivityManager.activityWorldBossHandler.GetActivityPublicInfoSuccess(resultObj, _activityId);
                            break;
                        case "severPilePrize": //贩卖机
                            HotfixActivityManager.activitySeverPilePrizeHandler.GetActivityPublicInfoSuccess(resultObj, _activity);
                            break;
                        case "charGuess":
                            HotfixActivityManager.activityCharGuessHandler.GetActivityPublicInfoSuccess(resultObj, _activity);
                            break;
                        case "lottery":
                            HotfixActivityManager.activityLotteryHandler.GetActivityPublicInfoSuccess(resultObj, _activity);
                            break;
                    }
                }

            }
        }
        #endregion

    }
}
