/*
 * Keeps one shared instance of each activity handler, flags them with isHotfix, and registers them
 * in a caller-supplied dictionary keyed by activity type string. It also sends activity join,
 * public-info and rank requests over the socket connection. Replies are routed back into
 * ActivityManager by calling its static methods through ClassPrivateTool with the method names as
 * strings. The rank cache is ActivityManager's _rankDict, fetched the same way, so this class
 * reads and writes state it does not own. GetClearTime and GetClearTimeDes work out the next reset
 * boundary of an activity and format the time left until it.
 */
using System;
using Qingame.Sproto;
using System.Collections.Generic;
using System.Linq;
using Dalnoro.App.Net;
using Dalnoro.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Rank;
using Activity.Handler;
using Qingame.Utils;

namespace Dalnoro.App.Activity {
    /// <summary>
    /// Static entry points; every handler field is created once when the class initializes, and the
    /// same instances are shared by everything that reads these fields or the registered
    /// dictionary.
    /// </summary>
    public static class HotfixActivityManager
    {
        /// <summary>
        /// A handler's state persists across requests because the instance is never recreated;
        /// InitializeActivity puts these exact objects into the dictionary.
        /// </summary>
        public static ActivityDailyGiftPileHandler activityDailyGiftPileHandler = new ActivityDailyGiftPileHandler();
        public static ActivityDayPilePayHandler activityDayPilePayHandler = new ActivityDayPilePayHandler();
        public static ActivityDailyShopHandler activityDailyShopHandler = new ActivityDailyShopHandler();
        public static ActivityDailyPayHandler activityDailyPayHandler = new ActivityDailyPayHandler();
        public static ActivityWeekCardHandler activityWeekCardHandler = new ActivityWeekCardHandler();
        public static ActivityPeripheryHandler activityPeripheryHandler = new ActivityPeripheryHandler();
        public static AcivityLuckDrawHandler acivityLuckDrawHandler = new AcivityLuckDrawHandler();
        public static ActivityGoldenEggsHandler activityGoldenEggsHandler = new ActivityGoldenEggsHandler();
        public static ActivityTreviFountainUpHandler activityTreviFountainUpHandler = new ActivityTreviFountainUpHandler();
        public static ActivityRedeemCodeHandler activityRedeemCodeHandler = new ActivityRedeemCodeHandler();
        public static ActivityHeroCallHandler activityHeroCallHandler = new ActivityHeroCallHandler();
        public static ActivitySmallGameHandler activitySmallGameHandler = new ActivitySmallGameHandler();
        public static ActivityMonsterHandler activityMonsterHandler = new ActivityMonsterHandler();
        public static ActivityScratchCardHandler activityScratchCardHandler = new ActivityScratchCardHandler();
        public static ActivityFreeGachaHandler activityFreeGachaHandler = new ActivityFreeGachaHandler();
        public static ActivityMonopolyGameHandler activityMonopolyHandler = new ActivityMonopolyGameHandler();
        public static ActivityDayShopHandler activityDayShopHandler = new ActivityDayShopHandler();
        public static ActivityTimeLimitBossHandler activityTimeLimitBossHandler = new ActivityTimeLimitBossHandler();
        public static ActivityDragonBoatHandler activityDragonBoatHandler = new ActivityDragonBoatHandler();
        public static AcivityDragonPrizeHandler activityDragonPrizeHandler = new AcivityDragonPrizeHandler();
        public static ActivityLoginBlessHandler activityLoginBlessHandler = new ActivityLoginBlessHandler();
        public static ActivityLanternHandler activityLanternHandler = new ActivityLanternHandler();
        public static ActivityLoveGiftHandler activityLoveGiftHandler = new ActivityLoveGiftHandler();
        public static ActivityGuaranteeHandler activityGuaranteeHandler = new ActivityGuaranteeHandler();
        public static ActivityGemReplaceHandler activityGemReplaceHandler = new ActivityGemReplaceHandler();
        public static ActivityRandomShopHandler activityRandomShopHandler = new ActivityRandomShopHandler();
        public static ActivityGrainHandler activityGrainHandler = new ActivityGrainHandler();
        public static ActivityTreasuryHandler activityTreasuryHandler = new ActivityTreasuryHandler();
        public static ActivityTourHandler activityTourHandler = new ActivityTourHandler();
        public static ActivityFosteringHandler activityFosteringHandler = new ActivityFosteringHandler();
        public static ActivityPlayerReturnHandler activityPlayerReturnHandler = new ActivityPlayerReturnHandler();
        public static ActivityCrazyGachaHandler activityCrazyGachaHandler = new ActivityCrazyGachaHandler();
        public static ActivitySeverPilePrizeHandler activitySeverPilePrizeHandler = new ActivitySeverPilePrizeHandler();
        public static ActivitySelectTurntableHandler activitySelectTurntableHandler = new ActivitySelectTurntableHandler();
        public static ActivityCharGuessHandler activityCharGuessHandler = new ActivityCharGuessHandler();
        public static ActivityReplaceHandler activityReplaceHandler = new ActivityReplaceHandler();
        public static ActivityDrawHandler activityDrawHandler = new ActivityDrawHandler();
        public static ActivityLotteryHandler activityLotteryHandler = new ActivityLotteryHandler();
        public static ActivityDiamondRebateHandler activityDiamondRebateHandler = new ActivityDiamondRebateHandler();
        public static ActivityChallengeHandler activityChallengeHandler = new ActivityChallengeHandler();
        public static ActivityConsumeHandler activityConsumeHandler = new ActivityConsumeHandler();
        public static ActivityQuickChallengeHandler activityQuickChallengeHandler = new ActivityQuickChallengeHandler();

        /// <summary>
        /// Raised by DispatchOnGetRankInfo after a rank reply is cached, and also straight away
        /// when ReqRankInfo finds a cached entry that may not be refreshed yet.
        /// </summary>
        public static Action<uint, uint?> OnGetRankInfo;
        /// <summary>
        /// GetClearTime compares these codes with definition.clearType2; any other value makes it
        /// return DateTime.MinValue. They are plain static fields, not constants, so an assignment
        /// elsewhere would change that matching.
        /// </summary>
        public static byte ClearDay = 1; // 每天
        public static byte ClearWeek = 2; // 每周
        public static byte ClearMonth = 3; // 每月

        /// <summary>
        /// Dictionary.Add throws ArgumentException on an existing key, so call this once per
        /// dictionary and only on one that holds none of these keys; a throw partway leaves the
        /// earlier entries added.
        /// </summary>
        public static void InitializeActivity(Dictionary<string, BaseActivityHandler> dict)
        {
            activityDailyGiftPileHandler.isHotfix = true;
            activityDayPilePayHandler.isHotfix = true;
            activityDailyShopHandler.isHotfix = true;
            activityWeekCardHandler.isHotfix = true;
            activityDailyPayHandler.isHotfix = true;
            activityPeripheryHandler.isHotfix = true;
            acivityLuckDrawHandler.isHotfix = true;
            activityGoldenEggsHandler.isHotfix = true;
            activityTreviFountainUpHandler.isHotfix = true;
            activityHeroCallHandler.isHotfix = true;
            activitySmallGameHandler.isHotfix = true;
            activityMonsterHandler.isHotfix = true;
            activityScratchCardHandler.isHotfix = true;
            activityFreeGachaHandler.isHotfix = true;
            activityMonopolyHandler.isHotfix = true;
            activityDayShopHandler.isHotfix = true;
            activityTimeLimitBossHandler.isHotfix = true;
            activityDragonBoatHandler.isHotfix = true;
            activityDragonPrizeHandler.isHotfix = true;
            activityLoginBlessHandler.isHotfix = true;
            activityLanternHandler.isHotfix = true;
            activityLoveGiftHandler.isHotfix = true;
            activityGuaranteeHandler.isHotfix = true;
            activityGemReplaceHandler.isHotfix = true;
            activityRandomShopHandler.isHotfix = true;
            activityGrainHandler.isHotfix = true;
            activityTreasuryHandler.isHotfix = true;
            activityTourHandler.isHotfix = true;
            activityFosteringHandler.isHotfix = true;
            activityPlayerReturnHandler.isHotfix = true;
            activityCrazyGachaHandler.isHotfix = true;
            activitySeverPilePrizeHandler.isHotfix = true;
            activitySelectTurntableHandler.isHotfix = true;
            activityCharGuessHandler.isHotfix = true;
            activityReplaceHandler.isHotfix = true;
            activityDrawHandler.isHotfix = true;
            activityLotteryHandler.isHotfix = true;
            activityDiamondRebateHandler.isHotfix = true;
            activityChallengeHandler.isHotfix = true;
            activityConsumeHandler.isHotfix = true;//消费领奖
            activityQuickChallengeHandler.isHotfix = true;

            // Keys are activity type strings; JoinActivityResult later resolves a handler from
            // info.definition.type through ActivityManager.GetHandler, so a key must match the
            // type string that activity definitions use.
            dict.Add(HotfixActivityType.DailyGiftPile, activityDailyGiftPileHandler);
            dict.Add(HotfixActivityType.DayPilePay, activityDayPilePayHandler);
            dict.Add(HotfixActivityType.DailyShop, activityDailyShopHandler);
            dict.Add(HotfixActivityType.DailyPay, activityDailyPayHandler);
            dict.Add(HotfixActivityType.WeekCard, activityWeekCardHandler);
            // A few keys differ from the handler names: HeroModel goes to the periphery handler,
            // ghostGacha to the hero call handler and Regression to the player return handler.
            dict.Add(HotfixActivityType.HeroModel, activityPeripheryHandler);
            dict.Add(HotfixActivityType.LuckDraw, acivityLuckDrawHandler);
            dict.Add(HotfixActivityType.GoldenEggs, activityGoldenEggsHandler);
            dict.Add(HotfixActivityType.TreviFountainUp, activityTreviFountainUpHandler);
            dict.Add(HotfixActivityType.ghostGacha, activityHeroCallHandler);
            dict.Add(HotfixActivityType.SmallGame, activitySmallGameHandler);
            dict.Add(HotfixActivityType.Monster, activityMonsterHandler);
            dict.Add(HotfixActivityType.scratchCardGroup, activityScratchCardHandler);
            dict.Add(HotfixActivityType.FreeGacha, activityFreeGachaHandler);
            dict.Add(HotfixActivityType.MonoPoly, activityMonopolyHandler);
            dict.Add(HotfixActivityType.DayShop, activityDayShopHandler);
            dict.Add(HotfixActivityType.TimeLimitBoss, activityTimeLimitBossHandler);
            dict.Add(HotfixActivityType.DragonBoat, activityDragonBoatHandler);
            dict.Add(HotfixActivityType.DragonPrize, activityDragonPrizeHandler);
            dict.Add(HotfixActivityType.LoginBless, activityLoginBlessHandler);
            dict.Add(HotfixActivityType.Lantern, activityLanternHandler);
            dict.Add(HotfixActivityType.LoveGift, activityLoveGiftHandler);
            dict.Add(HotfixActivityType.Guarantee, activityGuaranteeHandler);
            dict.Add(HotfixActivityType.GemReplace, activityGemReplaceHandler);
            dict.Add(HotfixActivityType.RandomShop, activityRandomShopHandler);
            dict.Add(HotfixActivityType.Grain, activityGrainHandler);
            dict.Add(HotfixActivityType.Treasury, activityTreasuryHandler);
            dict.Add(HotfixActivityType.Tour, activityTourHandler);
            dict.Add(HotfixActivityType.Fostering, activityFosteringHandler);
            dict.Add(HotfixActivityType.Regression, activityPlayerReturnHandler);
            dict.Add(HotfixActivityType.CrazyGacha, activityCrazyGachaHandler);
            // These six keys are literal strings instead of HotfixActivityType members, so a
            // change to the definition type string must be made here by hand.
            dict.Add("severPilePrize", activitySeverPilePrizeHandler);
            dict.Add("selectTurntable", activitySelectTurntableHandler);
            dict.Add("charGuess", activityCharGuessHandler);
            dict.Add("replace", activityReplaceHandler);
            dict.Add("draw", activityDrawHandler);
            dict.Add("lottery", activityLotteryHandler);
            dict.Add(HotfixActivityType.diamondRebate, activityDiamondRebateHandler);
            dict.Add(HotfixActivityType.Challenge, activityChallengeHandler);
            dict.Add(HotfixActivityType.Consume, activityConsumeHandler);
            dict.Add(HotfixActivityType.QuickChallenge, activityQuickChallengeHandler);
        }

        /// <summary>
        /// Maps four activity types to panel names in activityDict; unActivityDict is left
        /// unchanged. As above, Add throws if a key is already present.
        /// </summary>
        public static void InitializeActivityType(Dictionary<string, string> activityDict, Dictionary<string, string> unActivityDict)
        {
            activityDict.Add(HotfixActivityType.Monster, "ActivityMonsterPanel");
            activityDict.Add(HotfixActivityType.DayShop, "ActivityDayShopPanel");
            activityDict.Add(HotfixActivityType.DailyShop, "ActivityDailyShopPanel");
            activityDict.Add(HotfixActivityType.DragonPrize, "ActivityDragonPrizePanel");
        }

        /// <summary>
        /// Adds nothing, so typeDict comes back exactly as it was passed in.
        /// </summary>
        public static void InitializeActivitySubType(Dictionary<string, string> typeDict)
        {
        }

        /// <summary>
        /// The null check makes a dispatch with no subscribers a silent no-op; subscribers get the
        /// gid1 the request was made with, so they can tell rank groups apart.
        /// </summary>
        public static void DispatchOnGetRankInfo(uint activityId, uint? gid1)
        {
            if (OnGetRankInfo != null)
            {
                OnGetRankInfo(activityId, gid1);
            }
        }

        /// <summary>
        /// Sends join request c3584. ActivityManager.JoinActivityBefore runs before the send and
        /// JoinActivityAfter runs in both the success and the error callback, so each Before is
        /// paired with exactly one After. type is read when the request is made, and an unknown
        /// activity gives an empty string.
        /// </summary>
        public static void ReqJoinActivity(uint activityId, uint subId, int? param = null, int? param2 = null, string param3 = null, bool isShowGet = false, System.Object inside = null)
        {
            ActivityInfo info = ActivityManager.GetActivityInfo(activityId);
            string type = (info == null) ? "" : info.definition.type;
            Action<SpRpcResult> callback = null;
            Action<SpRpcResult> errCallback = null;
            // On success: derive joinParam, fetch the result list, call JoinActivityAfter, run the
            // local JoinActivityResult for the two special handlers, then ActivityManager's
            // JoinActivityResult. The list is fetched first because both result calls take it.
            callback = (SpRpcResult sp) =>
            {
                int joinParam = 0;
                long param1 = 0;
                // For this type the join value comes from the caller's param3 string and the
                // reply's Param1 is ignored, so param1 stays 0 for the local JoinActivityResult.
                if (type == "thanksGivingDinner") {
                    joinParam = StringExtend.ToInt32(param3);
                }
                else
                {
                    // Param1 arrives as a long and is clamped for the int parameter: 3000000000
                    // becomes 2147483647. The local handlers still receive the unclamped long
                    // param1.
                    param1 = sp.Data["Param1"] != null ? sp.Data["Param1"].AsLong() : 0;
                    if (param1 > int.MaxValue)
                    {
                        joinParam = int.MaxValue;
                    }
                    else
                    {
                        joinParam = (int)param1;
                    }
                }
                // Methods are named by string, so renaming them in ActivityManager is not caught
                // by the compiler; the `as` cast gives null instead of throwing if the returned
                // object is not a List<uint>.
                List<uint> joinResultList = ClassPrivateTool.CallStaticMethod(typeof(ActivityManager), "GetJoinResultList", new object[] { sp }) as List<uint>;
                ClassPrivateTool.CallStaticMethod(typeof(ActivityManager), "JoinActivityAfter", new object[] { isShowGet, type });
                JoinActivityResult(sp, activityId, subId, param, param2, param3, joinResultList, param1, isShowGet, inside);
                ClassPrivateTool.CallStaticMethod(typeof(ActivityManager), "JoinActivityResult", new object[] { sp, activityId, subId, param, param2, joinResultList, joinParam, isShowGet, inside });
            };
            // The error path calls JoinActivityAfter with false instead of isShowGet, then raises
            // the join error event for this activity id.
            errCallback = (SpRpcResult sp) =>
            {
                ClassPrivateTool.CallStaticMethod(typeof(ActivityManager), "JoinActivityAfter", new object[] { false, type });
                ClassPrivateTool.CallStaticMethod(typeof(ActivityManager), "DispatchJoinActivityErrorEvent", new object[] { activityId });
            };
            // Must run before the send because a reply can invoke JoinActivityAfter.
            ClassPrivateTool.CallStaticMethod(typeof(ActivityManager), "JoinActivityBefore", new object[] { isShowGet, type });
            SpTable req = new SpTable();
            req.Insert("Id", activityId);
            req.Insert("SubId", subId);
            // Each optional field is inserted only when it has a value, so the server sees it as
            // absent rather than zero.
            if (param != null && param.HasValue)
            {
                req.Insert("Param1", param.Value);
            }
            if (param2 != null && param2.HasValue)
            {
                req.Insert("Param2", param2.Value);
            }
            // An empty param3 is treated like null and is left out of the request.
            if (!string.IsNullOrEmpty(param3))
            {
                req.Insert("Param3", param3);
            }
            // This is the only request in this class that passes an error callback.
            SocketConnection.SendAsyncDiscRetry("c3584", req, callback, errCallback);
        }

        /// <summary>
        /// Looks the activity up again when the reply arrives. If its info is gone by then, or its
        /// handler is neither of the two types below, this does nothing and only ActivityManager's
        /// own result handling runs.
        /// </summary>
        private static void JoinActivityResult(SpRpcResult sp, uint activityId, uint subId, int? param,
                int? param2, string param3, List<uint> joinResultList, long paramResult1, bool flag, System.Object inside = null)
        {
            ActivityInfo info = ActivityManager.GetActivityInfo(activityId);
            if (info != null)
            {
                BaseActivityHandler handler = ClassPrivateTool.CallStaticMethod(typeof(ActivityManager), "GetHandler", new object[] { info.definition.type }) as BaseActivityHandler;
                if (handler != null)
                {
                    // Only these two handler types take the extended JoinActivity call with param3
                    // and the long Param1; the two checks are independent ifs.
                    if (handler is AcivityDragonPrizeHandler)
                    {
                        (handler as AcivityDragonPrizeHandler).JoinActivity(sp, info, subId, param,
                                 param2, param3, joinResultList, paramResult1, flag, inside);
                    }
                    if (handler is ActivityTimeLimitBossHandler)
                    {
                        (handler as ActivityTimeLimitBossHandler).JoinActivity(sp, info, subId, param,
                                 param2, param3, joinResultList, paramResult1, flag, inside);
                    }
                }
            }
        }

        /// <summary>
        /// Sends c3234 for one activity; the reply is treated as an array of activity objects, and
        /// each one is handed to a handler.
        /// </summary>
        public static void ReqPublicInfo(uint activityId)
        {
            Action<SpRpcResult> callback = null;
            callback = (SpRpcResult result) =>
            {
                // Logs the raw reply before it is parsed.
                LogUtil.TransformNetMesage(result.Data, "");
                List<uint> ids = new List<uint>();
                SpObject[] objArray = result.Data.ToArray();
                // A null or empty array skips the loop, so ids stays empty and the null-result
                // path below runs.
                if (objArray != null && objArray.Length > 0)
                {
                    for (int i = 0; i < objArray.Length; i++)
                    {
                        SpObject activityObj = objArray[i];
                        if (activityObj["Id"] != null)
                        {
                            ids.Add(activityObj["Id"].AsUint());
                        }
                        // The type is taken from the requested activityId, not from each element's
                        // Id, so every element of one reply goes to the same handler choice.
                        ActivityInfo info = ActivityManager.GetActivityInfo(activityId);
                        if (info != null && info.definition.type == "charGuess")
                        {
                            activityCharGuessHandler.GetActivityPublicInfoSuccess(activityObj, info);
                        }
                        else
                        {
                            ClassPrivateTool.CallStaticMethod(typeof(ActivityManager), "ReqPublicInfoResult", new object[] { activityObj });
                        }
                    }
                }
                // Also true when elements arrived but none carried an Id.
                // DispatchOnGetActivityPublicInfo runs afterwards in every case, with the list
                // even when it is empty.
                if (ids.Count <= 0)
                {
                    ClassPrivateTool.CallStaticMethod(typeof(ActivityManager), "PublicInfoNullDo", new object[] { activityId });
                }
                ClassPrivateTool.CallStaticMethod(typeof(ActivityManager), "DispatchOnGetActivityPublicInfo", new object[] { ids });
            };
            SpTable req = new SpTable();
            req.Insert("Id", activityId);
            SocketConnection.Send("c3234", req, callback);
        }

        /// <summary>
        /// Returns false only when a cached entry exists for the activity (and gid1 group) and
        /// IsCanRefresh with HotRankManager.FixLimitTime refuses a refresh. A missing activity or
        /// missing entry returns true, so a request is sent.
        /// </summary>
        private static bool IsCanReqRankInfo(uint activityId, int? rank = null, uint? gid1 = null, uint? gid2 = null)
        {
            // Depends on ActivityManager having a static field named _rankDict of exactly this
            // dictionary type; otherwise the cast yields null and TryGetValue throws.
            Dictionary<uint, List<RankInfoList<RankInfo>>> _rankDict = ClassPrivateTool.GetStaticNoPublicField(typeof(ActivityManager), "_rankDict") as Dictionary<uint, List<RankInfoList<RankInfo>>>;
            List<RankInfoList<RankInfo>> rankInfoList = null;
            if (_rankDict.TryGetValue(activityId, out rankInfoList))
            {
                RankInfoList<RankInfo> info = null;
                if (gid1 != null && gid1.HasValue)
                {
                    // Entries are grouped by sameActivityIdRanktype; with gid1 = 2 only the entry
                    // tagged 2 is checked.
                    info = rankInfoList.Find(p => { return p.sameActivityIdRanktype == gid1; });
                }
                else
                {
                    // Without gid1 only the first entry counts, which may be one first created for
                    // a gid1 group.
                    if (rankInfoList.Count > 0)
                    {
                        info = rankInfoList[0];
                    }
                }
                if (info != null && !info.IsCanRefresh(HotRankManager.FixLimitTime))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// With a fresh cache entry it raises OnGetRankInfo from the cache and sends nothing.
        /// Otherwise it sends c3236, rewrites the cache entry from the reply, then raises the
        /// event.
        /// </summary>
        public static void ReqRankInfo(uint activityId, int? rank = null, uint? gid1 = null, uint? gid2 = null, bool isCache = true)
        {
            if (!IsCanReqRankInfo(activityId, rank, gid1, gid2))
            {
                DispatchOnGetRankInfo(activityId, gid1);
                return;
            }
            // Fetched once when the request is made; the callback mutates this same dictionary
            // object.
            Dictionary<uint, List<RankInfoList<RankInfo>>> _rankDict = ClassPrivateTool.GetStaticNoPublicField(typeof(ActivityManager), "_rankDict") as Dictionary<uint, List<RankInfoList<RankInfo>>>;
            Action<SpRpcResult> callback = null;
            callback = (SpRpcResult result) =>
            {
                List<RankInfoList<RankInfo>> rankInfoList = null;
                // First reply for this activity creates its entry list, so later IsCanReqRankInfo
                // calls find it.
                if (!_rankDict.TryGetValue(activityId, out rankInfoList))
                {
                    rankInfoList = new List<RankInfoList<RankInfo>>();
                    _rankDict.Add(activityId, rankInfoList);
                }
                RankInfoList<RankInfo> info = null;
                // isCache is set only when the entry is created, so an existing entry keeps its
                // earlier isCache even if this call passes another value.
                if (gid1 != null && gid1.HasValue)
                {
                    info = rankInfoList.Find(p => { return p.sameActivityIdRanktype == gid1; });
                    if (info == null)
                    {
                        info = new RankInfoList<RankInfo>();
                        info.sameActivityIdRanktype = gid1.Value;
                        info.isCache = isCache;
                        rankInfoList.Add(info);
                    }
                }
                else
                {
                    if (rankInfoList.Count > 0)
                    {
                        info = rankInfoList[0];
                    }
                    else
                    {
                        info = new RankInfoList<RankInfo>();
                        info.isCache = isCache;
                        rankInfoList.Add(info);
                    }
                }
                // Stamps the entry with the current server local time whenever a reply is stored.
                info.CacheTime = TimeManager.GetServerLocalDateTime();
                // Missing Rank, Score or Param1 fields are reset to 0 rather than keeping values
                // from an older reply.
                if (result.Data["Rank"] != null)
                {
                    info.rank = result.Data["Rank"].AsUint();
                }
                else
                {
                    info.rank = 0;
                }
                if (result.Data["Score"] != null)
                {
                    info.score = result.Data["Score"].AsLong();
                }
                else
                {
                    info.score = 0;
                }
                if (result.Data["Param1"] != null)
                {
                    info.param1 = result.Data["Param1"].AsInt();
                }
                else
                {
                    info.param1 = 0;
                }
                // The list is replaced on every reply, never appended to, so removed rows
                // disappear.
                info.list = new List<RankInfo>();
                if (result.Data["RankList"] != null)
                {
                    SpObject[] rankList = SpUtil.ToSpObjectArray(result.Data["RankList"]);
                    if (rankList != null)
                    {
                        for (int i = 0; i < rankList.Length; i++)
                        {
                            // Activities whose definition type is "guildScore" parse rows as
                            // GuildActivity ranks, all others as Activity; the lookup repeats for
                            // every row but gives the same result each time.
                            RankType rankType = Defined.ActivityDefined.GetInstance().GetActivityDefinition(activityId).type == "guildScore" ? RankType.GuildActivity : RankType.Activity;
                            RankInfo dateItem = RankInfo.CreateFromProto(rankList[i], rankType);
                            info.list.Add(dateItem);
                        }
                    }
                }
                DispatchOnGetRankInfo(activityId, gid1);
            };
            SpTable req = new SpTable();
            req.Insert("Id", activityId);
            // The three checks are equivalent; only a value that is present is sent, so null
            // leaves Rank, Gid1 or Gid2 out.
            if (!object.Equals(rank, null) && rank != null && rank.HasValue)
            {
                req.Insert("Rank", rank.Value);
            }
            if (!object.Equals(gid1, null) && gid1 != null && gid1.HasValue)
            {
                req.Insert("Gid1", gid1.Value);
            }
            if (!object.Equals(gid2, null) && gid2 != null && gid2.HasValue)
            {
                req.Insert("Gid2", gid2.Value);
            }
            SocketConnection.SendAsyncDiscRetry("c3236", req, callback);
        }

        /// <summary>
        /// Extension method returning the next reset boundary at midnight, server local time. A
        /// null activity, or a clearType2 matching none of the three codes, returns
        /// DateTime.MinValue.
        /// </summary>
        public static DateTime GetClearTime(this ActivityInfo activityInfo)
        {
            if (activityInfo != null)
            {
                DateTime currTime = TimeManager.GetServerLocalDateTime();
                // Daily reset: Wednesday 14:30 gives Thursday 00:00.
                if (activityInfo.definition.clearType2 == ClearDay)
                {
                    return new DateTime(currTime.Year, currTime.Month, currTime.Day).AddDays(1);
                }
                else if (activityInfo.definition.clearType2 == ClearWeek)
                {
                    int addDays = 1;
                    // DayOfWeek counts Sunday as 0, so the reset lands on Monday 00:00: Sunday
                    // adds 1 day, Wednesday (3) adds 1 + 4 = 5, and Monday (1) adds 7, the
                    // following Monday.
                    if ((int)currTime.DayOfWeek != 0) {
                        addDays += 7 - (int)currTime.DayOfWeek;
                    }
                    return new DateTime(currTime.Year, currTime.Month, currTime.Day).AddDays(addDays);
                }
                else if (activityInfo.definition.clearType2 == ClearMonth)
                {
                    // First day of the next month at 00:00; AddMonths carries December into
                    // January of the next year.
                    return new DateTime(currTime.Year, currTime.Month, 1).AddMonths(1);
                }
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Time left is measured against server local time; zero, negative and DateTime.MinValue
        /// inputs all give the all-zero text.
        /// </summary>
        public static string GetClearTimeDes(DateTime dateTime)
        {
            TimeSpan timeSpan = dateTime - TimeManager.GetServerLocalDateTime();
            if (timeSpan.TotalSeconds <= 0)
            {
                return LangDefined.GetText("刷新时间：00天00时00分");
            }
            else
            {
                // The TimeSpan format escapes each unit character as a literal and drops seconds,
                // so 1 day 3 h 5 min 40 s shows as 01天03时05分; a translated format string must keep
                // those escapes.
                return string.Format(LangDefined.GetText("刷新时间：{0}"), timeSpan.ToString(LangDefined.GetText("dd\\天hh\\时mm\\分")));
            }
        }
    }
}
