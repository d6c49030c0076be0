/*
 * Replaces parts of the adventure (duplicate) logic of AdventureHandler: choosing a level to
 * auto-fight, the offline-reward reminder, quick-challenge (sweep) requests with their free and
 * paid count arithmetic, the fast-fight bonus, and tracking of boss extra awards. Server requests
 * are SpTable payloads sent through SocketConnection, and their callbacks update the state of
 * DuplicateManager.adventureHandler, partly through private members reached by ClassPrivateTool
 * reflection. Remaining counts add up a base from project config, bonuses from card definitions
 * whose exchange lastTime is still later than server time, usage recorded in
 * duplicateAutoPlayInfo, and extra counts from the quick-challenge activity. The boss award
 * catalog is built lazily from DuplicateDefined on first read. Its claimed flags are set while
 * AdventureLevelInfo data is parsed and are reset by ReLogining.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using wxb;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Login;
using Dalnoro.App.Net;
using Dalnoro.App.Popup;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(AdventureHandler))]
    class HotAdventureHandler
    {
        static wxb.Hotfix __Hotfix_ChooseLevelToAutoFight;

        /// <summary>
        /// Raised by DispatchGetAdeventureBossAward once the server has confirmed a boss award
        /// claim, with the claimed entry as argument.
        /// </summary>
        public static Action<DuplicateBossExAwardSubInfo> OnGetAdeventureBossAward;
        /// <summary>
        /// Backing cache for bossExAward; it stays null until the first read or until the setter
        /// assigns it.
        /// </summary>
        static DuplicateBossExAward _bossExAward;

        /// <summary>
        /// Gated by CheckIsCanFight. In the reply, the choice is stored in duplicateAutoPlayInfo
        /// first, because SetCurrentFightDefinition reads the definition back from it. The private
        /// dispatch then fires, and entering is requested only for a level that is not yet passed.
        /// The callback works on DuplicateManager.adventureHandler, not on the adventure argument.
        /// </summary>
        [ReplaceFunction]
        public static void ChooseLevelToAutoFight(AdventureHandler adventure, uint fortId, uint levelId, byte difficulty)
        {
            if (!DuplicateManager.adventureHandler.CheckIsCanFight(fortId, difficulty, levelId, false))
            {
                return;
            }
            var table = new SpTable {
                {"FortId", fortId},
                {"Difficulty", difficulty},
                {"LevelId", levelId}
            };

            SocketConnection.SendAsync("c4010", table,
                result =>
                {
                    DuplicateManager.adventureHandler.duplicateAutoPlayInfo.ChooseLevelToAutoFight(fortId, levelId, difficulty);
                    DuplicateManager.adventureHandler.SetCurrentFightDefinition(DuplicateManager.adventureHandler.duplicateAutoPlayInfo.GetCurrentAutoFightLevelDefinition());
                    ClassPrivateTool.CallPrivateMethod(DuplicateManager.adventureHandler, "DispatchChooseLevelToAutoFight");
                    if (!DuplicateManager.adventureHandler.GetLevelIsPass(fortId, difficulty, levelId))
                    {
                        DuplicateManager.adventureHandler.RequestPrepareToEnter();
                    }
                });
        }

        /// <summary>
        /// Reads the private _isFirst flag by reflection. A reminder is queued only when an award
        /// is waiting, the elapsed seconds since currentTimeInfo.startTime are at least
        /// duplicateOfflineTime, and no popup is showing. Example: with an offline time of 3600, a
        /// VIP max of 28800 and 7200 seconds elapsed, the text says the limit is about to be
        /// reached. At 28800 seconds or more it says the limit has been reached.
        /// </summary>
        [ReplaceFunction]
        public static void GetDuplicateAutoPlayInfo(AdventureHandler source)
        {
            var maxTime = HotVIPDefinitionUtil.GetNowVipMaxTime();

            bool isFirst = (bool)ClassPrivateTool.GetPrivateField(source, "_isFirst");
            var duplicateAutoPlayInfo = source.duplicateAutoPlayInfo;
            if (isFirst && duplicateAutoPlayInfo != null && duplicateAutoPlayInfo.currentTimeInfo != null)
            {
                var second = (TimeManager.GetServerLocalDateTime() - duplicateAutoPlayInfo.currentTimeInfo.startTime).TotalSeconds;
                var hasAward = duplicateAutoPlayInfo.HasAward();
                if (hasAward && second >= ProjectDefined.GetInstance().duplicateOfflineTime && !PopupManager.isPopup)
                {
                    var queueMessage = new App.Queue.OpenModuleQueueMessage(App.Queue.QueueHandleType.OPEN_MODULE)
                    {
                        name = "OfflineTimePanel"
                    };
                    var alertInfo = new AlertInfo();
                    string str = LangDefined.GetText("已达");
                    if (second < maxTime)
                    {
                        str = LangDefined.GetText("即将达到");
                    }
                    alertInfo.message = string.Format(LangDefined.GetText("您的挂机收益{0}上限,请前往出战界面领取"), (object)(str));
                    alertInfo.OnConfirm = OnConfirm;
                    alertInfo.OnCancel = o => { };
                    alertInfo.extraData = true;
                    alertInfo.alignment = NGUIText.Alignment.Left;
                    alertInfo.confirmLabel = LangDefined.GetText("前 往");
                    queueMessage.data = alertInfo;
                    queueMessage.isCloseOver = true;
                    // The alert is passed as queue data with priority 1000 rather than being shown
                    // directly, so it waits its turn among other queued modules.
                    PopupManager.AddModelList(queueMessage, 1000);
                }
            }
        }

        /// <summary>
        /// Confirm handler of the offline reminder; it switches the main city to the adventure view
        /// with both flags set.
        /// </summary>
        private static void OnConfirm(object obj)
        {
            App.MainCity.MainCityManager.ChangeToAdventure(true, true);
        }

        /// <summary>
        /// Replacement with an empty body, so calls to this member have no effect; sweep requests
        /// go through AdventureSweptServerNew.
        /// </summary>
        [ReplaceFunction]
        static void AdventureSweptServer(
            AdventureHandler handler,
            uint fortId, byte difficulty, uint levelId, int count, bool isFree = false)
        {
        }

        /// <summary>
        /// Replacement with an empty body, so calls do nothing; SweptAwayLevelNew takes the place
        /// of this routine.
        /// </summary>
        [ReplaceFunction]
        public static void SweptAwayLevel(AdventureHandler adventureHandler,
            uint fortId, byte difficulty, uint levelId, int count,
            bool isFree = false)
        {
        }

        /// <summary>
        /// Checks run in order: free bag space, then IsCanSwept, then the level definition exists.
        /// A failed swept check shows a one-second tip. A missing definition is only logged, and no
        /// request is sent in either case. type and activityInfo are passed through unchanged.
        /// </summary>
        public static void SweptAwayLevelNew(AdventureHandler adventureHandler,
            uint fortId, byte difficulty, uint levelId, int count,
            int type, ActivityInfo activityInfo)
        {
            if (PropertyVerify.VerifyBagFree())
            {
                if (adventureHandler.IsCanSwept(fortId, difficulty, levelId))
                {
                    var levelDefinition = DuplicateDefined.GetInstance().GetLevelDefinition(fortId, difficulty, levelId);
                    if (levelDefinition != null)
                    {
                        AdventureSweptServerNew(adventureHandler, fortId, difficulty, levelId, count, type, activityInfo);
                    }
                    else
                    {
                        Qingame.Utils.Debugger.Log(
                            string.Format(LangDefined.GetText("关卡{0}-{1}不存在"), fortId, levelId)
                        );
                    }
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("该副本未通关，无法进行快速挑战"), 1f);
                }
            }
        }

        /// <summary>
        /// Sends c3081 with retry on disconnect. The server's reply is parsed into a fresh
        /// DuplicateAutoPlayInfo, which supplies the drop list and the dispatch argument; it is
        /// kept apart from handler.duplicateAutoPlayInfo.
        /// </summary>
        public static void AdventureSweptServerNew(
            AdventureHandler handler,
            uint fortId, byte difficulty, uint levelId, int count, int type, ActivityInfo activityInfo)
        {
            var table = new SpTable {
                {"FortId", fortId},
                {"Difficulty", difficulty},
                {"LevelId", levelId},
                {"Count", count},
                {"Type", type}
            };
            var callBack = new Action<SpRpcResult>(result =>
            {
                var duplicateAutoPlayInfo = DuplicateAutoPlayInfo.CreateFromProto3081(result.Data);
                // type 0 uses a free count, and any other type a bought one. The non-activity
                // remainder is read before anything is incremented. When it is already 0 and an
                // activity was given, the activity's counter takes the use. Otherwise the
                // handler's own used count rises by one.
                if (type == 0)
                {
                    var limitFreeTimes = GetLimitFreeTimes(false);
                    if (limitFreeTimes <= 0 && activityInfo != null)
                    {
                        HotfixActivityManager.activityQuickChallengeHandler.AddFreeTimes(activityInfo);
                    }
                    else
                    {
                        handler.duplicateAutoPlayInfo.freeTimes++;
                    }
                }
                else
                {
                    var limiBuyTimes = GetLimiBuyTimes(false);
                    if (limiBuyTimes <= 0 && activityInfo != null)
                    {
                        HotfixActivityManager.activityQuickChallengeHandler.AddBuyTimes(activityInfo);
                    }
                    else
                    {
                        var _buyTimes = HotDuplicateAutoPlayInfo.GetBuyTimes(handler.duplicateAutoPlayInfo);

                        HotDuplicateAutoPlayInfo.SetBuyTimes(handler.duplicateAutoPlayInfo, _buyTimes + 1);
                    }
                }

                // Drops are copied into ItemGetInfo entries so ItemGetPanel can show them with an
                // empty title before the private sweep event fires.
                var list = new List<ItemGetInfo>();
                for (var index = 0; index < duplicateAutoPlayInfo.dropList.Count; index++)
                {
                    var itemGetInfo = new ItemGetInfo();
                    itemGetInfo.id = duplicateAutoPlayInfo.dropList[index].id;
                    itemGetInfo.type = duplicateAutoPlayInfo.dropList[index].propertyType;
                    itemGetInfo.count = duplicateAutoPlayInfo.dropList[index].count;
                    list.Add(itemGetInfo);
                }

                object[] objects = {string.Empty, list};
                UIManager.ShowModule("ItemGetPanel", objects);
                ClassPrivateTool.CallPrivateMethod(handler, "DispatchAdventureSwpet", duplicateAutoPlayInfo);
            });

            SocketConnection.SendAsyncDiscRetry("c3081", table, callBack);
        }

        /// <summary>
        /// awardId is always the sweep award id. The cost is 0 while any free count, activity
        /// included, remains. Only at 0 remaining does it come from AwardManager, with isFreeFinish
        /// set true.
        /// </summary>
        public static int GetAwardDiamondCost(out bool isFreeFinish, out uint awardId)
        {
            awardId = HotProjectDefined.duplicateSweepAwardId;
            int limitFreeTimes = GetLimitFreeTimes();
            if (limitFreeTimes <= 0)
            {
                isFreeFinish = true;
                int diamondCost = AwardManager.GetAwardDiamondCost(HotProjectDefined.duplicateSweepAwardId);
                return diamondCost;
            }
            else
            {
                isFreeFinish = false;
                return 0;
            }
        }

        /// <summary>
        /// The allowance from GetFastFightFreeTime (2 or 0 below) minus used free counts, clamped
        /// at zero. Example: an allowance of 2 with 3 used returns 0, not -1.
        /// </summary>
        [ReplaceFunction]
        static int GetLeftFastFightFreeTime(AdventureHandler handler)
        {
            var time = handler.GetFastFightFreeTime() - handler.duplicateAutoPlayInfo.freeTimes;
            if (time >= 0)
            {
                return time;
            }
            return 0;
        }

        /// <summary>
        /// Base free counts plus active card bonuses, minus used, clamped at 0, then activity
        /// counts added on top when isAddActivity is set. Example: a base of 3, one active card
        /// adding 2 and 6 used clamp to 0, so only the activity count is left.
        /// </summary>
        public static int GetLimitFreeTimes(bool isAddActivity = true)
        {
            int limitSweptAwayTimes = GetFreeTimesNotActivity() - DuplicateManager.adventureHandler.duplicateAutoPlayInfo.freeTimes;
            if (limitSweptAwayTimes <= 0)
            {
                limitSweptAwayTimes = 0;
            }

            if (isAddActivity)
            {
                ActivityInfo activityInfo;
                limitSweptAwayTimes += HotfixActivityManager.activityQuickChallengeHandler.GetLimitFreeTimes(out activityInfo);
            }
            return limitSweptAwayTimes;
        }

        /// <summary>
        /// Without activity info, returns the plain total. Otherwise shows the own count and then
        /// the activity count in colored markup. The end time is shown unless endTime is
        /// DateTime.MinValue or MaxValue, which are treated as having no end to display.
        /// </summary>
        public static string GetLimitFreeTimesString()
        {
            ActivityInfo activityInfo;
            var complementalityTimes = HotfixActivityManager.activityQuickChallengeHandler.GetLimitFreeTimes(out activityInfo);
            if (activityInfo == null)
            {
                return GetLimitFreeTimes().ToString();
            }
            else
            {
                var limitSweptAwayTimes = GetLimitFreeTimes(false);
                if (activityInfo.endTime == DateTime.MinValue || activityInfo.endTime == DateTime.MaxValue)
                {
                    return string.Format(LangDefined.GetText("{0} [C][CF3E16]+{1}(活动)[-][/C]"),
                        limitSweptAwayTimes, complementalityTimes);
                }
                return string.Format(LangDefined.GetText("{0} [C][CF3E16]+{1}(活动结束:{2})[-][/C]"),
                    limitSweptAwayTimes, complementalityTimes, activityInfo.endTime.ToString("yy-MM-dd HH:mm:ss"));
            }
        }

        /// <summary>
        /// Same scheme as GetLimitFreeTimes for bought counts. The base is duplicateBuyTime plus
        /// the card bonuses, minus the count stored through HotDuplicateAutoPlayInfo.
        /// </summary>
        public static int GetLimiBuyTimes(bool isAddActivity = true)
        {
            var limiBuyTimes = GetBuyTimesNotActivity() - GetUseBuyTimes();
            if (limiBuyTimes <= 0)
            {
                limiBuyTimes = 0;
            }
            if (isAddActivity)
            {
                ActivityInfo activityInfo;
                limiBuyTimes += HotfixActivityManager.activityQuickChallengeHandler.GetLimitBuyTimes(out activityInfo);
            }
            return limiBuyTimes;
        }

        /// <summary>
        /// Buy-count counterpart of GetLimitFreeTimesString, with the same markup and end-time
        /// rules.
        /// </summary>
        public static string GetLimiBuyTimesString()
        {

            ActivityInfo activityInfo;
            var complementalityTimes = HotfixActivityManager.activityQuickChallengeHandler.GetLimitBuyTimes(out activityInfo);
            if (activityInfo == null)
            {
                return GetLimiBuyTimes().ToString();
            }
            else
            {
                var limitSweptAwayTimes = GetLimiBuyTimes(false);
                if (activityInfo.endTime == DateTime.MinValue || activityInfo.endTime == DateTime.MaxValue)
                {
                    return string.Format(LangDefined.GetText("{0} [C][CF3E16]+{1}(活动)[-][/C]"),
                        limitSweptAwayTimes, complementalityTimes);
                }
                return string.Format(LangDefined.GetText("{0} [C][CF3E16]+{1}(活动结束:{2})[-][/C]"),
                    limitSweptAwayTimes, complementalityTimes, activityInfo.endTime.ToString("yy-MM-dd HH:mm:ss"));
            }
        }

        /// <summary>
        /// Sums GetBuyTime of every card definition whose exchange info exists and has a lastTime
        /// after the current server time. Cards with no exchange record add nothing.
        /// </summary>
        static int GetBuyTimesNotActivity()
        {
            var result = HotProjectDefined.duplicateBuyTime;
            var list = HotDuplicateCardDefined.list;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var def = list[i];
                    var info = AwardManager.GetExchangeInfo(def.awardId);
                    if (info != null && info.lastTime > TimeManager.GetServerLocalDateTime())
                    {
                        result += (int)HotDuplicateCardDefinition.GetBuyTime(def);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Bought counts used so far, read through the HotDuplicateAutoPlayInfo accessor rather
        /// than a public field.
        /// </summary>
        static int GetUseBuyTimes()
        {
            return HotDuplicateAutoPlayInfo.GetBuyTimes(DuplicateManager.adventureHandler.duplicateAutoPlayInfo);
        }

        /// <summary>
        /// True as soon as one card exchange is still unexpired, using the same test as the count
        /// loops.
        /// </summary>
        public static bool IsActivited()
        {
            var list = HotDuplicateCardDefined.list;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var def = list[i];
                    var info = AwardManager.GetExchangeInfo(def.awardId);
                    if (info != null && info.lastTime > TimeManager.GetServerLocalDateTime())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Free-count counterpart of GetBuyTimesNotActivity; it adds each active card's freeTimes
        /// to the project default.
        /// </summary>
        static int GetFreeTimesNotActivity()
        {
            var result = ProjectDefined.GetInstance().duplicateFreeTimes;
            var list = HotDuplicateCardDefined.list;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var def = list[i];
                    var info = AwardManager.GetExchangeInfo(def.awardId);
                    if (info != null && info.lastTime > TimeManager.GetServerLocalDateTime())
                    {
                        result += def.freeTimes;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns 2 if any card exchange is unexpired and 0 otherwise. The cards' own freeTimes
        /// values play no part here.
        /// </summary>
        [ReplaceFunction]
        static int GetFastFightFreeTime(AdventureHandler handler)
        {
            var list = HotDuplicateCardDefined.list;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var def = list[i];
                    var info = AwardManager.GetExchangeInfo(def.awardId);
                    if (info != null && info.lastTime > TimeManager.GetServerLocalDateTime())
                    {
                        return 2;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns a bonus ratio only while exchange 818 is unexpired and only for material drops.
        /// The first itemRatio entry whose itemId matches wins, and anything else yields 0.
        /// </summary>
        [ReplaceFunction]
        static float GetDropInfoRatio(AdventureHandler handler, AwardInfoDefinition dropInfo)
        {
            var info = AwardManager.GetExchangeInfo(818);
            if (info == null)
                return 0f;

            if (info.lastTime > TimeManager.GetServerLocalDateTime())
            {
                var ratios = DuplicateCardDefined.GetInstance().cardInfo.itemRatio;
                for (int i = 0; i < ratios.Count; i++)
                {
                    if (dropInfo.type == (uint)PropertyType.Material && dropInfo.id == ratios[i].itemId)
                        return ratios[i].ratio;
                }
            }
            return 0f;
        }

        //-- 通关奖励 //////////////////////
        public static void ReqGetBossAward(DuplicateBossExAwardSubInfo info)
        {
            // Level coordinates come from the stored definition: sectionId as FortId and id as
            // LevelId.
            var table = new SpTable
            {
                { "FortId", info.def.sectionId },
                { "Difficulty", info.def.difficulty },
                { "LevelId", info.def.id }
            };
             var callback = new Action<SpRpcResult>(
                result =>
                {
                    // The claim is marked before the item list and the event, so listeners already
                    // see isGet true.
                    info.isGet = true;
                    PropertyManager.ShowItemList("", 1);
                    DispatchGetAdeventureBossAward(info);
                }
            );
            // OpenGet runs before the request is sent, ahead of ShowItemList in the reply.
            PropertyManager.OpenGet();
            SocketConnection.SendAsync("c4144", table, callback);
        }

        public static void DispatchGetAdeventureBossAward(DuplicateBossExAwardSubInfo info)
        {
            // The null check keeps the raise from failing when nobody is subscribed.
            if (OnGetAdeventureBossAward != null)
                OnGetAdeventureBossAward(info);
        }

        /// <summary>
        /// Built on first read. For each adventure section, one entry goes into dict under the
        /// section id and into list in section order. Levels in any difficulty with a nonzero
        /// bossId and a non-empty exList get a sub-entry. dict is keyed by level id only, so if two
        /// difficulties share a level id, dict keeps the later one while list holds both. Assigning
        /// null forces a rebuild on the next read.
        /// </summary>
        public static DuplicateBossExAward bossExAward
        {
            get
            {
                if (_bossExAward == null)
                {
                    _bossExAward = new DuplicateBossExAward();
                    List<SectionDefinition> adventureList = DuplicateDefined.GetInstance().adventureList;
                    for (int i = 0; i < adventureList.Count; i++)
                    {
                        var def = adventureList[i];
                        var info = new DuplicateBossExAwardInfo();
                        _bossExAward.dict[def.id] = info;
                        _bossExAward.list.Add(info);
                        foreach (var sectionDefine in def.difficultyMap)
                        {
                            var levelList = sectionDefine.Value;
                            for (int j = 0; j < levelList.Count; j++)
                            {
                                var levelDefinition = levelList[j];
                                if (levelDefinition.bossId != 0 && levelDefinition.exList.list.Count > 0)
                                {
                                    var subInfo = new DuplicateBossExAwardSubInfo() { def = levelDefinition };
                                    info.dict[levelDefinition.id] = subInfo;
                                    info.list.Add(subInfo);
                                }
                            }
                        }
                    }
                }
                return _bossExAward;
            }
            set { _bossExAward = value; }
        }

        /// <summary>
        /// Returns the current fighting level if it is passed. Otherwise it steps back one level:
        /// id 5 in section 3 gives id 4 of section 3. Id 1 in section 3 gives the last level of the
        /// first difficulty list of section 2. Id 1 in section 1 gives null.
        /// </summary>
        public static LevelDefinition GetPassCurDef()
        {
            var def = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
            var isPass = def != null && DuplicateManager.adventureHandler.GetLevelIsPass(def.sectionId, def.difficulty, def.id);
            if (def != null && !isPass)
            {
                if (def.id > 1 )
                {
                    def = DuplicateDefined.GetInstance().GetLevelDefinition(def.sectionId, def.id - 1 );
                }
                else if (def.id == 1 && def.sectionId >1 )
                {
                    var _def = DuplicateDefined.GetInstance().GetSectionDefinition(def.sectionId - 1);
                    if (_def != null)
                    {
                        foreach (var sectionDefine in _def.difficultyMap)
                        {
                            // Only the first difficulty entry is used; the break stops after its
                            // last level.
                            def = sectionDefine.Value[sectionDefine.Value.Count - 1];
                            break;
                        }
                    }
                }else
                {
                    def = null;
                }
            }
            return def;
        }

        /// <summary>
        /// Clears the claimed flags but keeps the built structure, so the definitions are not
        /// scanned again.
        /// </summary>
        public static void ReLogining()
        {
            if (_bossExAward != null)
            {
                _bossExAward.Clear();
            }
        }
    }


    /// <summary>
    /// Boss extra awards grouped per section: dict gives lookup by section id, and list keeps build
    /// order for scans.
    /// </summary>
    public class DuplicateBossExAward
    {
        public Dictionary<uint, DuplicateBossExAwardInfo> dict = new Dictionary<uint, DuplicateBossExAwardInfo>();
        public List<DuplicateBossExAwardInfo> list = new List<DuplicateBossExAwardInfo>();

        /// <summary>
        /// Resets the flags of sections and their sub-entries reachable through the dicts, without
        /// removing any entries.
        /// </summary>
        public void Clear()
        {
            foreach (var info in dict)
            {
                info.Value.isGet = false;
                foreach (var subInfo in info.Value.dict)
                {
                    subInfo.Value.isGet = false;
                }
            }
        }

        /// <summary>
        /// Scans sections in order and skips those flagged as claimed. It returns the first
        /// unclaimed sub-entry. A section found to have none left is flagged on the way, so later
        /// scans skip it at once. Returns null when everything is claimed.
        /// </summary>
        public DuplicateBossExAwardSubInfo GetFirstNotGet()
        {
            for (int i = 0; i < list.Count; i++)
            {
                var info = list[i];
                if (!info.isGet)
                {
                    for (int j = 0; j < info.list.Count; j++)
                    {
                        var subInfo = info.list[j];
                        if (!subInfo.isGet)
                        {
                            return subInfo;
                        }
                    }
                    info.isGet = true;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks the level up by sectionId, then by levelId. The two warnings differ only by
        /// separator: "-" means the level is unknown in a known section, and "+" means the section
        /// is unknown.
        /// </summary>
        public void SetGet(AdventureLevelInfo info)
        {
            DuplicateBossExAwardInfo _info;
            if (dict.TryGetValue(info.sectionId, out _info))
            {
                DuplicateBossExAwardSubInfo _info2;
                if (_info.dict.TryGetValue(info.levelId, out _info2))
                {
                    _info2.isGet = true;
                }
                else
                {
                    UnityEngine.Debug.LogWarning(info.sectionId + "-" + info.levelId);
                }
            }
            else
            {
                UnityEngine.Debug.LogWarning(info.sectionId + "+" + info.levelId);
            }
        }
    }

    /// <summary>
    /// Per-section entry. Its isGet is set only by GetFirstNotGet and cleared only by Clear.
    /// </summary>
    public class DuplicateBossExAwardInfo
    {

        public bool isGet;
        public Dictionary<uint, DuplicateBossExAwardSubInfo> dict = new Dictionary<uint, DuplicateBossExAwardSubInfo>();
        public List<DuplicateBossExAwardSubInfo> list = new List<DuplicateBossExAwardSubInfo>();
    }

    /// <summary>
    /// One boss level with extra awards; isGet records whether its award has been claimed.
    /// </summary>
    public class DuplicateBossExAwardSubInfo
    {
        public LevelDefinition def;
        public bool isGet;
    }


    [AutoInitAndRelease]
    [ReplaceType(typeof(AdventureLevelInfo))]
    class HotAdventureLevelInfo
    {
        public static uint getMaxSectionId = 1;
        public static uint getMaxLevelId = 0;
        /// <summary>
        /// An IsGet field that is true marks the level in bossExAward, building the catalog if
        /// needed. A missing or false field leaves the flags as they are, so this path never clears
        /// a claim.
        /// </summary>
        [ReplaceFunction]
        public static void ParseExtend(AdventureLevelInfo info, SpObject obj, string commandId = null)
        {
            if (obj["IsGet"] != null)
            {
                if (obj["IsGet"].AsBoolean())
                {
                    HotAdventureHandler.bossExAward.SetGet(info);
                }
            }

        }
    }

}
