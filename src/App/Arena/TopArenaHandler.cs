/*
 * Client-side state and request layer for a weekly top-arena contest. It sends socket requests,
 * parses the replies into cached lists and a personal-info object, and announces each result
 * through public Action fields that are invoked only when something is subscribed. Initianize
 * resets everything and sizes the slot buffers; while the contest is open it also requests
 * personal data and starts a once-a-second tick that regenerates free challenges and fires hour
 * events. A per-frame Update drains a queue of opponent defence requests one at a time, and those
 * replies are cached for sixty seconds. Schedule logic counts whole weeks since a configured start
 * date, with even weeks as contest weeks: weekday scoring, then weekend bracket stages split at
 * 10, 14, 18 and 22 o'clock. Formation editing goes through 36 hero slots and 6 pet slots indexed
 * by team, which RegSaveFormation writes into the formation handler's lists and sends to the
 * server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Sproto;
using Qingame.Utils;
using Qingame.Utils.Pool;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Scene;
using Dalnoro.App.Net;
using Dalnoro.App.Award;
using Dalnoro.App.User;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Util;
using Dalnoro.App.Queue;
using Dalnoro.App.Popup;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Duplicate;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Guide;
using Dalnoro.App.Guild;
namespace Dalnoro.App.Arena
{
    public class TopArenaHandler
    {
        /// <summary>
        /// Hour boundaries of the weekend bracket stages. GetDetailStep compares the server hour
        /// against them, and onTimeHourList makes EverySeconds fire OnTime at each one. Hour10 and
        /// Hour18 also serve as plain numbers elsewhere: 10 caps the free-time catch-up loop, and
        /// 18 is the slot index where defence heroes start.
        /// </summary>
        public const int Hour10 = 10;
        public const int Hour14 = 14;
        public const int Hour18 = 18;
        public const int Hour22 = 22;
        /// <summary>
        /// Hero slots per team. Each team owns six consecutive entries of tempHeroList, and
        /// RegSaveFormation and CheckEmptyRow walk exactly this many.
        /// </summary>
        public const int MaxFightUser = 6;
        public const int GroupNum = 3;
        public const int GroupTempNum = 6;

        /// <summary>
        /// Result notifications. Each is a plain delegate field invoked through a Dispatch helper
        /// that skips it when null, so assigning with = instead of += drops any other subscriber.
        /// </summary>
        public Action OnFormationSave;
        public Action OnPersonalDataBack;
        public Action<List<TopArenaFightRecordInfo>> OnFightRecordDataBack;
        public Action<List<TopArenaChampionInfo>> OnChampInfoBack;
        public Action<List<TopArenaSupportRecordInfo>> OnSupportRecordBack;
        public Action<int, uint, int> OnSupportSuccess;
        public Action<TopArenaFightGroupSupportInfo> OnFightGroupSupportBack;
        public Action OnRewardSuccess;
        public Action OnJoinPvpFight;
        public Action OnJoinPvpFightError;
        public Action OnRefreshFreeTimes;
        public Action<int> OnTime;
        public Action OnLikeRecordBack;
        public Action<int> OnLikeSuccess;
        public Action OnClearFightCDSuccess;

        ///<summary>
        ///战斗 或者扫荡完成 临时存放数据
        ///</summary>
        public Dalnoro.App.User.UserInfo fightOtherInfo = null;
        /// <summary>
        /// Result of the last EnterFight reply. It carries the player's old score and score change,
        /// plus the opponent's profile when fightOtherInfo was set beforehand; Reset clears it.
        /// </summary>
        public Dalnoro.App.Duplicate.BattleResultInfo battleResInfo = null;


        private bool isReq;                                                       //阵容是否正在向服务器请求
        private ArenaPlayerInfo tempRobotInfo = null;                               //机器人
        /// <summary>
        /// Maps a formation type to its team index. The type at index i owns hero slots i*6 to
        /// i*6+5 and pet slot i, so 40 gets hero slots 0-5 and 37 gets hero slots 18-23. This
        /// matches the +18 hero and +3 pet defence offsets used by the slot setters.
        /// </summary>
        public int[] formationIds = new int[] { 40, 41, 42, 37, 38, 39 };        //玩家自己的阵容 领域
                                                                                 ///<summary>
                                                                                 ///个人信息
                                                                                 ///</summary>
        public TopArenaPersonalInfo personalInfo = new TopArenaPersonalInfo();


        /// <summary>
        /// 竞猜记录
        /// </summary>
        public List<TopArenaSupportRecordInfo> supportRecordInfos = new List<TopArenaSupportRecordInfo>();
        /// <summary>
        /// 个人战斗记录
        /// </summary>
        private List<TopArenaFightRecordInfo> fightRecordInfos = new List<TopArenaFightRecordInfo>();
        /// <summary>
        /// 冠军
        /// </summary>
        private List<TopArenaChampionInfo> championInfos = new List<TopArenaChampionInfo>();
        /// <summary>
        /// 竞猜按组持久数据
        /// </summary>
        private Dictionary<int, TopArenaFightGroupSupportInfo> fightGroupSupportDic = new Dictionary<int, TopArenaFightGroupSupportInfo>();

        /// <summary>
        /// 已点赞记录
        /// </summary>
        private List<int> likeRecordList = new List<int>();

        /// <summary>
        /// 显示
        /// </summary>
        public List<HeroInfo> tempHeroList = new List<HeroInfo>(36);
        /// <summary>
        /// One pet slot per team, in the same order as formationIds: indexes 0-2 form the
        /// non-defence half and 3-5 the defence half. Both slot lists must hold their full length
        /// of entries, nulls included, before any indexed write, which Initianize arranges.
        /// </summary>
        public List<PetNewInfo> tempPetInfo = new List<PetNewInfo>(6);

        #region 守时事件
        /// <summary>
        /// 请求阵容队列
        /// </summary>
        private List<ReqDefenceInfo> formationReqQueue = new List<ReqDefenceInfo>();
        /// <summary>
        /// Cached opponent defence replies, matched by user id plus formation type. Each entry is
        /// stamped with Unity's Time.time when stored, and HasFormatin treats entries older than 60
        /// seconds as missing.
        /// </summary>
        private List<ArenaDefenceInfoTemp> defenceInfoTemps = new List<ArenaDefenceInfoTemp>();
        /// <summary>
        /// 排行榜中奖情况检测时间队列
        /// </summary>
        private List<int> onTimeHourList = new List<int>() { Hour10, Hour14, Hour18, Hour22 };
        #endregion

        #region Inherit Method

        /// <summary>
        /// Reset runs first, so every subscription and tick is removed before being added again.
        /// Initianize can therefore be called repeatedly, from OnFuncOpen or OnTimeRest, without
        /// stacking handlers.
        /// </summary>
        public void Initianize()
        {
            Reset();
            tempHeroList.Clear();
            // Refill both slot lists with nulls. List indexers throw ArgumentOutOfRangeException
            // on a missing entry and the slot setters write by index, so all 36 hero and 6 pet
            // entries must exist.
            for (var i = 0; i < 36; i++)
            {
                tempHeroList.Add(null);
            }
            tempPetInfo.Clear();
            for (var i = 0; i < 6; i++)
            {
                tempPetInfo.Add(null);
            }

            // Only a contest that passes IsOpen gets server data and the per-second tick.
            // Champion, support and like data are requested only from step 2, the weekend stage.
            if (IsOpen())
            {
                HotfixArenaManager.topArenaHandler.ReqPersonalData();
                Tick.AddSecondsInvoke(EverySeconds);

                if (GetCurStep() >= 2)
                {
                    ReqSupportRecord();
                    ReqChampInfo();
                    ReqLikeRecord();
                }

                // The opening tips panel is queued only while the stored tips flag is unset and no
                // guide is running.
                if (!HotfixPlayerPrefsUtil.GetTopArenaOpenTips() && !GuideManager.isGuiding && GuideManager.currentFuncGuide == null)
                {
                    PopupManager.AddModelList(new OpenModuleQueueMessage(QueueHandleType.DisLogin) { name = HotfixUIModuleName.TopArenaOpenTipsPanel, data = null, isCloseOver = true }, 350);
                }
            }
            else
            {
                // While closed, the handler waits for the event that can change that: a level-up
                // if the level gate is still shut, otherwise the time reset, since the schedule is
                // then the only remaining barrier.
                if (!(LevelOpenVerify.IsOpen((uint)FuncFixedId.TopArena, false)))
                {
                    UserManager.OnLevelUpgrade -= OnFuncOpen;
                    UserManager.OnLevelUpgrade += OnFuncOpen;
                }
                else
                {
                    TimeManager.RemoveTimeResetListener(OnTimeRest);
                    TimeManager.AddTimeResetListener(OnTimeRest);
                }

            }
            // Update is registered in every branch, so queued defence requests still drain while
            // the contest is closed.
            Tick.RemoveFrameInvoke(Update);
            Tick.AddFrameInvoke(Update);
        }

        /// <summary>
        /// Level-up hook. Rerunning Initianize goes through Reset, which removes this handler, so
        /// it stops firing once the level gate opens.
        /// </summary>
        public void OnFuncOpen(uint oldLevel, uint newLevel)
        {
            if (LevelOpenVerify.IsOpen((uint)FuncFixedId.TopArena, false))
            {
                Initianize();
            }
        }

        /// <summary>
        /// Time-reset hook. A new period may move the schedule into an open week, and Initianize
        /// then requests data and starts the tick.
        /// </summary>
        public void OnTimeRest(TimeResetType timeResetType)
        {
            if (IsOpen())
            {
                Initianize();
            }
        }

        #region Update
        /// <summary>
        /// 请求阵容
        /// </summary>
        void Update()
        {
            // Only one defence request is in flight at a time. isReq stays set until
            // OnDefenceInfoBack or OnDefenceInfoBackError pops the head of the queue. If neither
            // arrives, the queue stalls. OnDefenceInfoBack also pops the head on an empty list.
            if (formationReqQueue.Count > 0 && !isReq)
            {
                isReq = true;
                // The head stays in the queue while it is in flight. The reply handlers remove it,
                // and meanwhile ReqFormation's duplicate check still sees it.
                ReqDefenceInfo info = formationReqQueue[0];
                ReqFormationArray(info.userId, info.fightWayType);
            }
        }
        #endregion

        /// <summary>
        /// Returns the handler to its empty state and detaches every callback and tick it may have
        /// registered, so a later Initianize starts clean. The slot buffers are left as they are;
        /// Initianize refills them.
        /// </summary>
        public void Reset()
        {
            fightOtherInfo = null;
            battleResInfo = null;
            personalInfo.Init();
            supportRecordInfos.Clear();
            fightRecordInfos.Clear();
            championInfos.Clear();
            fightGroupSupportDic.Clear();
            defenceInfoTemps.Clear();
            likeRecordList.Clear();
            formationReqQueue.Clear();
            // The error event lives on formationHandler, so both unsubscriptions are skipped when
            // that handler is absent.
            if (FightManager.formationHandler != null)
            {
                HotFormationHandler.OnArrDefenceInfoBack -= OnDefenceInfoBack;
                FightManager.formationHandler.OnPvpDefenceInfoBackError -= OnDefenceInfoBackError;
            }

            UserManager.OnLevelUpgrade -= OnFuncOpen;
            TimeManager.RemoveTimeResetListener(OnTimeRest);
            Tick.RemoveSecondsInvoke(EverySeconds);
            Tick.RemoveFrameInvoke(Update);
            // Clearing isReq together with the queue lets the next queued request go out
            // immediately, instead of waiting for a reply to a dropped one.
            isReq = false;
        }
        #endregion

        /// <summary>
        /// The optional table asks the server to re-sort the opponent list; when refresh is false
        /// no payload is sent at all. OnPersonalDataSuccess then replaces personalInfo with the
        /// reply.
        /// </summary>
        public void ReqPersonalData(bool refresh = false)
        {
            SocketConnection.SendAsyncDiscRetry("c4161", refresh ? new SpTable("RefeshFightList", /*是否需要从新排列排行榜，1需要，否则无需带此参数*/1) : null, OnPersonalDataSuccess);
        }

        /// <summary>
        /// OnFightRecordDataSuccess parses the reply and rebuilds fightRecordInfos.
        /// </summary>
        public void ReqFightRecordData()
        {
            SocketConnection.SendAsyncDiscRetry("c4162", null, OnFightRecordDataSuccess);
        }

        /// <summary>
        /// Champion data feeds GetChamInfoList, GetChampInfo, HasSelfInChampion, IsLockFormation
        /// and the like counts.
        /// </summary>
        public void ReqChampInfo()
        {
            SocketConnection.SendAsyncDiscRetry("c4163", null, OnChampionInfoSuccess);
        }

        /// <summary>
        /// Support records drive HasSupport; the reply replaces supportRecordInfos wholesale.
        /// </summary>
        public void ReqSupportRecord()
        {
            SocketConnection.SendAsyncDiscRetry("c4164", null, OnSupportRecordSuccess);
        }

        /// <summary>
        /// On success the bet is recorded locally without a re-fetch. A support record is appended,
        /// and the gear is added to the group's support entry, which is created if this is the
        /// first bet seen for that group.
        /// </summary>
        public void ReqSupport(int fightGroup, uint userId, int supportGear)
        {
            Action<SpRpcResult> cb = (result) =>
            {
                supportRecordInfos.Add(new TopArenaSupportRecordInfo { FightGroup = fightGroup, UserId = userId });
                TopArenaFightGroupSupportInfo info;
                if (!fightGroupSupportDic.TryGetValue(fightGroup, out info))
                {
                    info = new TopArenaFightGroupSupportInfo();
                    info.FightGroup = fightGroup;
                    fightGroupSupportDic.Add(fightGroup, info);
                }
                info.Add(userId, supportGear);
                DispatchSupportSuccess(fightGroup, userId, supportGear);
            };
            SocketConnection.SendAsyncDiscRetry("c4165", new SpTable("FightGroup", fightGroup, "UserId", userId, "SupportGear", supportGear), cb);
        }

        /// <summary>
        /// Fetches per-user support totals for one group. Entries missing UserId or Support fall
        /// back to 0.
        /// </summary>
        public void ReqFightGroupSupportInfo(int fightGroup)
        {
            Action<SpRpcResult> cb = (result) =>
                {
                    TopArenaFightGroupSupportInfo info = null;
                    if (!fightGroupSupportDic.TryGetValue(fightGroup, out info))
                    {
                        info = new TopArenaFightGroupSupportInfo();
                        info.FightGroup = fightGroup;
                    }
                    // An absent array keeps whatever the cached entry already held; a new group
                    // still gets an empty entry stored and dispatched.
                    if (result.Data != null && result.Data["Array"] != null)
                    {
                        var infoArray = result.Data["Array"].ToSpObjectArray();
                        foreach (var item in infoArray)
                        {
                            uint userId = 0;
                            int supportNum = 0;
                            if (item["UserId"] != null)
                            {
                                userId = item["UserId"].AsUint();
                            }
                            if (item["Support"] != null)
                            {
                                supportNum = item["Support"].AsInt();
                            }
                            info.Set(userId, supportNum);
                        }
                    }
                    // The indexer inserts or replaces, so this store works whether or not the
                    // group was cached before, unlike the Add in ReqSupport, which runs only after
                    // a failed lookup.
                    fightGroupSupportDic[fightGroup] = info;
                    DispatchFightGroupSupportBack(info);
                };
            SocketConnection.SendDiscRetry("c4166", new SpTable("FightGroup", fightGroup), cb);
        }

        /// <summary>
        /// OpenGet runs before the request and ShowItemList runs in the reply.
        /// </summary>
        public void ReqGetReward()
        {
            Action<SpRpcResult> cb = (reuslt) =>
            {
                // GetAwardTime becomes the current server time, which is at or after today's
                // start. CanGetReward therefore turns false for the rest of the day without
                // waiting for a personal-data refresh.
                personalInfo.GetAwardTime = TimeManager.GetServerLocalDateTime();
                PropertyManager.ShowItemList("", 1);
                DispatchGetRewardBack();
            };
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4169", null, cb);
        }

        /// <summary>
        /// Replaces likeRecordList with the idx_fight values of the reply. Entries without that
        /// field are skipped, and an empty or missing array leaves the list empty.
        /// </summary>
        public void ReqLikeRecord()
        {
            Action<SpRpcResult> cb = (result) =>
            {
                likeRecordList.Clear();
                if ((result.Data != null) && (result.Data["Array"] != null))
                {
                    SpObject[] likeArray = result.Data["Array"].ToSpObjectArray();

                    foreach (SpObject item in likeArray)
                    {
                        if (item["idx_fight"] != null)
                        {
                            likeRecordList.Add(item["idx_fight"].AsInt());
                        }
                    }
                }
                DispatchLikeRecordBack();
            };
            SocketConnection.SendAsyncDiscRetry("c4193", null, cb);
        }

        /// <summary>
        /// limit and times are read when the request is made, not when the reply lands, so the
        /// choice between the limit tip and the reward list reflects the award count before this
        /// like. Example: limit 5 with times 5 shows the limit tip, limit 5 with times 4 shows the
        /// item list, and limit 0 always shows the item list.
        /// </summary>
        public void ReqLike(int idx_fight)
        {
            var limit = AwardManager.GetAwardLimit((uint)HotProjectDefined.topArena_LikedAwardId);
            var times = AwardManager.GetTimes((uint)HotProjectDefined.topArena_LikedAwardId);
            Action<SpRpcResult> cb = delegate (SpRpcResult result)
            {
                // The like is recorded locally and the matching champion's count is raised, so
                // IsLiked and the display update without a refetch. Only the first champion with
                // that idx is touched.
                likeRecordList.Add(idx_fight);
                for (int i = 0; i < championInfos.Count; i++)
                {
                    if (championInfos[i].idx == idx_fight)
                    {
                        if (limit > 0 && times < limit)
                        {
                            championInfos[i].Likes += 1;
                        }
                        else
                        {
                            championInfos[i].Likes += 1;
                        }
                        break;
                    }
                }

                //已经足能奖励 这次点赞没有奖励
                if (limit > 0 && times >= limit)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("今日点赞奖励已达到上限"), 1);
                }
                else
                {
                    PropertyManager.ShowItemList("", 1);
                }

                DispatchLikeCuccess(idx_fight);
            };
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4194", new SpTable("idx_fight", idx_fight), cb);
        }

        /// <summary>
        /// Setting TotalChallengeCD to 0 makes IsColding false at once for any non-negative
        /// maximum, and GetShowColdingTime then floors to 0.
        /// </summary>
        public void ReqClearFightCD()
        {
            Action<SpRpcResult> cb = delegate (SpRpcResult r)
            {
                personalInfo.TotalChallengeCD = 0;
                DispatchClearFightCDSuccess();
            };
            SocketConnection.SendAsyncDiscRetry("c4209", null, cb);
        }

        /// <summary>
        /// Runs the VerifyEnterFight checks, and only then asks the server to fight userId. The
        /// reply decides the outcome: with isSkipFight the result panel opens at once, otherwise
        /// the fight is replayed through LookFight with the prepared scene info. Either way,
        /// personal data is re-requested afterwards so that score, free times and cooldown come
        /// from the server.
        /// </summary>
        public void EnterFight(uint userId, int fightWayType, bool isSkipFight = false)
        {
            if (VerifyEnterFight())
            {
                FightManager.AddLookFight();
                SceneFightInfo info = new SceneFightInfo();
                info.fightWayType = fightWayType;
                info.sceneDef = FightManager.tempFightParam.sceneDef;
                // Type 40 fights use annulus 3, and the skip path hands the same pair to the
                // result panel.
                if (fightWayType == 40)//领域战斗
                {
                    info.annulus = 3;
                }
                SocketConnection.SendAsyncDiscRetry("c4167", new SpTable("UserId", userId), delegate (SpRpcResult result)
                {
                    // oldScore is read before ReqPersonalData below replaces personalInfo. The
                    // result therefore shows the score before this fight plus the AddScore delta,
                    // which defaults to 0 when absent.
                    int oldScore = personalInfo.Score;
                    int addScore = 0;
                    if (result.Data["AddScore"] != null)
                    {
                        addScore = result.Data["AddScore"].AsInt();
                    }
                    bool isWin = result.Data["IsWin"].AsBoolean();
                    battleResInfo = new BattleResultInfo();
                    battleResInfo.isWin = isWin;
                    battleResInfo.sceneType = (int)SceneType.TopArenaLook;
                    battleResInfo.isSkipFight = isSkipFight;
                    battleResInfo.myInfo = new ArenaRecordInfo
                    {
                        nickName = UserManager.nickname,
                        headImgId = UserManager.HeadImgId,
                        headBorder = UserManager.HeadBorderId,
                        headPath = UserManager.headPath,
                        score = oldScore,
                        offsetScore = addScore,
                    };
                    // The opponent profile comes from fightOtherInfo, which is filled before
                    // entering. Its score is -1 and its delta 0, since only the player's own
                    // AddScore is read from the reply.
                    if (fightOtherInfo != null)
                    {
                        battleResInfo.otherInfo = new ArenaRecordInfo
                        {
                            nickName = fightOtherInfo.nickName,
                            headImgId = fightOtherInfo.headId,
                            headBorder = fightOtherInfo.headBorderId,
                            headPath = fightOtherInfo.headPath,
                            score = -1,
                            offsetScore = 0,
                        };
                    }
                    // In the skip path the look-fight state is removed right away and the result
                    // panel replaces the fight settings panel; nothing is replayed.
                    if (isSkipFight)
                    {
                        if (fightWayType == 40)//领域战斗
                        {
                            HotAdventureResultPanel.SetTempAnnulus(fightWayType, 3);
                        }
                        FightManager.RemoveLookFight();
                        UIManager.ShowModule(UIModuleName.AdventureResultPanel, battleResInfo);
                        UIManager.HideModule(HotfixUIModuleName.FightSettingPanel2, true);
                    }
                    else
                    {
                        FightManager.LookFight(info);
                    }
                    HotFightBaseDecode.fightWayType = 40;
                    ReqPersonalData();
                    DispatchJoinPvpFight();
                }, delegate (SpRpcResult result)
                {
                    DispatchJoinPvpFightError();
                });
            }
        }

        /// <summary>
        /// Checks cost, then cooldown, then defence setup, stopping at the first failure with a tip
        /// or alert. The required defence depends on the rank-ratio row for the current score with
        /// rank 0: teamNum 1 needs the single defence formation, and any other value needs all
        /// three team defences.
        /// </summary>
        public bool VerifyEnterFight()
        {
            if (!HaveEnuoghFightCost())
            {
                uint itemId;
                int itemCount;
                // Looked up only to name the missing item in the tip; the count is not shown.
                HotfixAwardManager.GetAwardCost(HotProjectDefined.topArena_challengeCostId, out itemCount, out itemId);
                UIManager.ShowFloatTips(LangDefined.GetText(ItemDefined.GetInstance().GetItemName(itemId) + "不足"), 1);
                return false;
            }
            if (IsColding())
            {
                UIManager.ShowAlert(UIModuleName.DefaultAlertPanel, String.Format(LangDefined.GetText("挑战剩余冷却时间{0}"), TimeUtil.Format((uint)GetShowColdingTime(), false, false)), null, null, null, null, null, null, null);
                return false;
            }
            var curScore = HotfixArenaManager.topArenaHandler.personalInfo.Score;
            if (TopArenaDefined.GetInstance().GetRankRatioDefByScoreAndRank((uint)curScore, 0).teamNum == 1)
            {
                if (!HasSetDefence())
                {
                    UIManager.ShowAlert(UIModuleName.DefaultAlertPanel, LangDefined.GetText("必须先设置自己的防守阵容，才能开启挑战！"), null, null, null, null, null, null, null);
                    return false;
                }
            }
            else
            {
                if (!HasSet3Defence())
                {
                    UIManager.ShowAlert(UIModuleName.DefaultAlertPanel, LangDefined.GetText("当前段位必须先设置自己的3队防守阵容，才能开启挑战！"), null, null, null, null, null, null, null);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Free challenges take priority. Only when FreeTimes is 0 is the configured item checked,
        /// and the check passes when the owned count is at least the cost; nothing is spent here.
        /// </summary>
        public bool HaveEnuoghFightCost()
        {
            if (personalInfo.FreeTimes > 0)
            {
                return true;
            }
            uint itemId;
            int itemCount;
            HotfixAwardManager.GetAwardCost(HotProjectDefined.topArena_challengeCostId, out itemCount, out itemId);
            if (ItemManager.GetItemCount(itemId) >= itemCount)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A formation counts as set once it exists and holds at least one hero; pets are not
        /// considered.
        /// </summary>
        public bool HasSetDefence()
        {
            var formationInfo = FightManager.formationHandler.GetFormation((int)FormationType.TopArenaDefend);
            if (formationInfo != null && formationInfo.list.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each of the three defence teams must have at least one hero, so one empty team fails the
        /// whole check.
        /// </summary>
        public bool HasSet3Defence()
        {
            var formation3Info = FightManager.formationHandler.GetFormation((int)FormationType.TopAlenaDefend1);
            var formation33Info = FightManager.formationHandler.GetFormation((int)FormationType.TopAlenaDefend2);
            var formation333Info = FightManager.formationHandler.GetFormation((int)FormationType.TopAlenaDefend3);
            if (formation3Info != null && formation3Info.list.Count > 0 && formation33Info != null && formation33Info.list.Count > 0 && formation333Info != null && formation333Info.list.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// End of this contest cycle. In a contest week it is GetSunday's result plus 23:59:59; in
        /// an off week it is one second before GetMonday's result.
        /// </summary>
        public DateTime curMathceEndTime
        {
            get
            {
                DateTime serverTime = TimeManager.GetServerLocalDateTime();
                if (IsOpenWeek())
                {
                    DateTime sunday = serverTime.GetSunday();
                    sunday = sunday.AddHours(23);
                    sunday = sunday.AddMinutes(59);
                    sunday = sunday.AddSeconds(59);
                    return sunday;
                }
                return serverTime.GetMonday().AddSeconds(-1);
            }
        }

        /// <summary>
        /// In a contest week the next contest begins eight days after GetSunday's result, skipping
        /// the off week; in an off week it begins the day after.
        /// </summary>
        public DateTime nextMatchStartTime
        {
            get
            {
                DateTime serverTime = TimeManager.GetServerLocalDateTime();
                if (IsOpenWeek())
                    //这周还有周六周日比赛
                {
                    DateTime sunday = serverTime.GetSunday();
                    sunday = sunday.AddDays(8);
                    return sunday;
                }
                return serverTime.GetSunday().AddDays(1);
            }
        }

        /// <summary>
        /// Season number, counted as whole weeks since the start date's midnight with two weeks per
        /// season. Example: 15 days in gives week 2 and season 2, and 21 days gives week 3, still
        /// season 2.
        /// </summary>
        public int GetMatchSeason()
        {
            var serverDate = HotProjectDefined.topArena_matchStartTime;
            serverDate = new DateTime(serverDate.Year, serverDate.Month, serverDate.Day, 0, 0, 0);
            var serverTime = TimeManager.GetServerLocalDateTime();
            var timeSpan = (serverTime - serverDate).TotalSeconds;
            var week = (int)(timeSpan / 7 / 24 / 60 / 60);
            return week / 2 + 1;
        }

        /// <summary>
        /// Seconds left until the next free challenge: the configured cooldown minus the seconds
        /// since FreeCD. A value at or below 0 means at least one charge is due, and EverySeconds
        /// uses its size to grant several at once.
        /// </summary>
        public long GetLeftFreeTime()
        {
            return HotProjectDefined.topArena_challengeFreeCd - (TimeManager.serverLocalTimestamp - personalInfo.FreeCD.ToTimestamp());
        }
        /// <summary>
        /// 是否现在处于冷却时间。
        /// </summary>
        /// <returns></returns>
        public bool IsColding()
        {
            // Cooldown applies only when TotalChallengeCD exceeds the configured maximum, and it
            // then lasts until TotalChallengeCD seconds have passed since LastChallengeTime.
            // Example: maximum 600, TotalChallengeCD 900 and the last fight 300 s ago gives
            // cooling, with 600 s left; at exactly 900 s elapsed it still cools, and past 900 s it
            // ends.
            if (personalInfo.TotalChallengeCD > HotProjectDefined.topArena_maxchallengeCd)
            {
                if (personalInfo.TotalChallengeCD < (TimeManager.GetServerLocalDateTime() - personalInfo.LastChallengeTime).TotalSeconds)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public double GetShowColdingTime()
        {
            // Remaining seconds of TotalChallengeCD since LastChallengeTime, floored at 0 so the
            // alert text never shows a negative time.
            var leftWaitTime = personalInfo.TotalChallengeCD - (TimeManager.GetServerLocalDateTime() - personalInfo.LastChallengeTime).TotalSeconds;
            if (leftWaitTime < 0)
            {
                return 0;
            }
            return leftWaitTime;
        }

        /// <summary>
        /// Null when no support data for the group has been fetched or placed yet.
        /// </summary>
        public TopArenaFightGroupSupportInfo GetSupportInfo(int fightGroup)
        {
            TopArenaFightGroupSupportInfo info;
            if (fightGroupSupportDic.TryGetValue(fightGroup, out info))
            {
                return info;
            }
            else
            { return null; }

        }

        /// <summary>
        /// UserIdList and SupportGearList are parallel lists, so the gear at the first matching
        /// user's index is returned. An unknown group or user yields 0.
        /// </summary>
        public int GetSupportNum(int fightGroup, uint userId)
        {
            var info = GetSupportInfo(fightGroup);
            if (info == null) { return 0; }
            for (int i = 0; i < info.UserIdList.Count; i++)
            {
                if (info.UserIdList[i] == userId)
                {
                    return info.SupportGearList[i];
                }
            }
            return 0;
        }

        /// <summary>
        /// Seconds until the opponent list refreshes itself: the configured refresh cooldown minus
        /// the seconds since RefreshTime, negative once overdue.
        /// </summary>
        public long GetLeftFightListTime()
        {
            return HotProjectDefined.topArena_autoRefreshCd - (TimeManager.serverLocalTimestamp - personalInfo.RefreshTime.ToTimestamp());
        }

        /// <summary>
        /// The contest counts as open only when all of these hold: the level gate passes; the
        /// optional open-server delay ends no later than this week's cycle start; the server opened
        /// no later than that cycle start; and the current week is a contest week. A tip is shown
        /// only for the failing gate, and only when asked.
        /// </summary>
        public bool IsOpen(bool isShowTips = false)
        {

            if (LevelOpenVerify.IsOpen((uint)FuncFixedId.TopArena, isShowTips))
            {
                var isOpenWeek = IsOpenWeek();

                var isOpenPhase = false;

                // Only the OpenServerDay entry of the open conditions is used below;
                // LevelOpenVerify above handles the level gate.
                var def = FuncOpenTipsDefined.GetInstance().GetDefinition((uint)FuncFixedId.TopArena);
                var openServerTime = GetCycleStartTime();
                if (def != null)
                {
                    int limitDay = 0;
                    foreach (var item in def.openDict)
                    {
                        if (item.Key == (byte)OpenCondition.Level)
                        {
                            var levelOpen = item.Value[0];
                        }
                        else if (item.Key == (byte)OpenCondition.OpenServerDay)
                        {
                            limitDay = item.Value[0];
                        }
                    }
                    // limitDay is added as seconds, as the open check reads the open-server condition,
                    // and the result is compared with the start of this week's cycle.
                    var limitData = TimeManager.openServerDateTime.AddSeconds(limitDay);

                    // With limitDay 0 the check is skipped. With any positive value, the delayed
                    // date must not be after the Monday start of the current cycle.
                    if (limitDay > 0 && limitData > openServerTime)
                    {
                        if (isShowTips)
                        {
                            UIManager.ShowFloatTips(String.Format(LangDefined.GetText("武道巅峰未开启")), 1);
                        }
                        return false;
                    }
                }
                // A server opened after this week's cycle began waits for the next contest week,
                // even without a configured delay.
                if (TimeManager.openServerDateTime > openServerTime)
                {
                    if (isShowTips)
                    {
                        UIManager.ShowFloatTips(String.Format("三清王座还未开启"), 1);
                    }
                    return false;
                }

                isOpenPhase = true;
                // isOpenPhase is always true at this point, so the result equals isOpenWeek.
                return isOpenWeek && isOpenPhase;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Start of the current Monday-based week, taken from today's start. Sunday counts back 6
        /// days (the value of DayOfWeek.Saturday), and any other day counts back DayOfWeek minus 1.
        /// Example: Wednesday (3) goes back 2 days to Monday, and Monday (1) goes back 0.
        /// </summary>
        private static DateTime GetCycleStartTime()
        {
            var openServerDay = TimeManager.serverLocalTodayStart;
            int lengthOfDay = 0;
            if (openServerDay.DayOfWeek == System.DayOfWeek.Sunday)
            {
                lengthOfDay = (int)System.DayOfWeek.Saturday;
            }
            else
            {
                lengthOfDay = (int)openServerDay.DayOfWeek - 1;

            }
            return openServerDay.AddDays(-lengthOfDay);
        }

        //获取显示时的是否开启（周期没有结束也算开启）
        public bool IsOpenExtend(bool isShowTips = false)
        {
            // Step 2 returns true without consulting IsOpen, so no tip is shown then; otherwise
            // IsOpen decides.
            if (GetCurStep() == 2)
            {
                return true;
            }
            return IsOpen(isShowTips);
        }

        /// <summary>
        /// 所有的战绩记录
        /// </summary>
        public List<TopArenaFightRecordInfo> GetAllRecord()
        {
            // Returns the live list, not a copy. OnFightRecordDataSuccess clears and refills it,
            // so callers holding it see the new contents.
            return fightRecordInfos;
        }
        // The step of a week with no contest, when the top-arena board stays shut.
        public const int LOCK = 0;
        /// <summary>
        /// 0.闲置 1.战斗中 2.展示阶段
        /// </summary>
        public int GetCurStep()
        {
            // Step 0 in an off week; in a contest week, 2 on Saturday or Sunday and 1 on Monday to
            // Friday. Example: Saturday 09:00 of a contest week gives 2.
            if (IsOpenWeek())
            {
                var serverTime = TimeManager.GetServerLocalDateTime();
                if (serverTime.DayOfWeek == DayOfWeek.Saturday || serverTime.DayOfWeek == DayOfWeek.Sunday)
                {
                    return 2;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 赛程阶段
        /// </summary>
        public TopArenaDetailStep GetDetailStep()
        {
            // Contest weeks split into the weekday scoring stage and weekend stages bounded by the
            // hour constants. Each comparison uses the hour only, so 13:59 on Saturday is
            // SixteenGuess and 14:00 is EightPrepare. Saturday from 22:00 and Sunday before 10:00
            // share SemifinalPrepare.
            var result = TopArenaDetailStep.NoOpen;
            if (!HotfixArenaManager.topArenaHandler.IsOpenWeek())
            {
                result = TopArenaDetailStep.NoOpen;
            }
            else
            {
                var serverTime = TimeManager.GetServerLocalDateTime();
                if (serverTime.DayOfWeek >= DayOfWeek.Monday && serverTime.DayOfWeek <= DayOfWeek.Friday)
                {
                    //周一到周五
                    result = TopArenaDetailStep.Score;
                }
                else if (serverTime.DayOfWeek == DayOfWeek.Saturday)
                {
                    if (serverTime.Hour < Hour10)
                    {
                        result = TopArenaDetailStep.SixteenPrepare;
                    }
                    else if (serverTime.Hour < Hour14)
                    {
                        result = TopArenaDetailStep.SixteenGuess;
                    }
                    else if (serverTime.Hour < Hour18)
                    {
                        result = TopArenaDetailStep.EightPrepare;
                    }
                    else if (serverTime.Hour < Hour22)
                    {
                        result = TopArenaDetailStep.EightGuess;
                    }
                    else
                    {
                        result = TopArenaDetailStep.SemifinalPrepare;
                    }
                }
                else if (serverTime.DayOfWeek == DayOfWeek.Sunday)
                {
                    if (serverTime.Hour < Hour10)
                    {
                        result = TopArenaDetailStep.SemifinalPrepare;
                    }
                    else if (serverTime.Hour < Hour14)
                    {
                        result = TopArenaDetailStep.SemifinalGuess;
                    }
                    else if (serverTime.Hour < Hour18)
                    {
                        result = TopArenaDetailStep.FinalPrepare;
                    }
                    else if (serverTime.Hour < Hour22)
                    {
                        result = TopArenaDetailStep.FinalGuess;
                    }
                    else
                    {
                        result = TopArenaDetailStep.Over;
                    }
                }

            }
            return result;
        }
        /// <summary>
        /// 获取当前赛程时间
        /// </summary>
        public string GetLeftTimeOfDetailStep()
        {
            // End time of the current stage: the Saturday or Sunday value from GetDayOfWeek plus
            // the stage's closing hour, or that Sunday plus 24 hours for Over. The returned text
            // formats that end minus now; NoOpen keeps the end equal to now and formats zero
            // seconds.
            TopArenaDetailStep curStep = GetDetailStep();
            DateTime serverTime = TimeManager.GetServerLocalDateTime();
            DateTime endTime = serverTime;
            switch (curStep)
            {
                case TopArenaDetailStep.Score:
                    endTime = serverTime.GetDayOfWeek(DayOfWeek.Saturday);
                    break;
                case TopArenaDetailStep.SixteenPrepare:
                    endTime = serverTime.GetDayOfWeek(DayOfWeek.Saturday);
                    endTime = endTime.AddHours(Hour10);
                    break;
                case TopArenaDetailStep.SixteenGuess:
                    endTime = serverTime.GetDayOfWeek(DayOfWeek.Saturday);
                    endTime = endTime.AddHours(Hour14);
                    break;
                case TopArenaDetailStep.EightPrepare:
                    endTime = serverTime.GetDayOfWeek(DayOfWeek.Saturday);
                    endTime = endTime.AddHours(Hour18);
                    break;
                case TopArenaDetailStep.EightGuess:
                    endTime = serverTime.GetDayOfWeek(DayOfWeek.Saturday);
                    endTime = endTime.AddHours(Hour22);
                    break;
                case TopArenaDetailStep.SemifinalPrepare:
                    endTime = serverTime.GetDayOfWeek(DayOfWeek.Sunday);
                    endTime = endTime.AddHours(Hour10);
                    break;
                case TopArenaDetailStep.SemifinalGuess:
                    endTime = serverTime.GetDayOfWeek(DayOfWeek.Sunday);
                    endTime = endTime.AddHours(Hour14);
                    break;
                case TopArenaDetailStep.FinalPrepare:
                    endTime = serverTime.GetDayOfWeek(DayOfWeek.Sunday);
                    endTime = endTime.AddHours(Hour18);
                    break;
                case TopArenaDetailStep.FinalGuess:
                    endTime = serverTime.GetDayOfWeek(DayOfWeek.Sunday);
                    endTime = endTime.AddHours(Hour22);
                    break;
                case TopArenaDetailStep.Over:
                    endTime = serverTime.GetDayOfWeek(DayOfWeek.Sunday);
                    endTime = endTime.AddHours(24);
                    break;
                case TopArenaDetailStep.NoOpen:
                    break;
            }
            return TimeUtil.Format((uint)(endTime - serverTime).TotalSeconds, false, false);
        }
        /// <summary>
        /// Builds a stage's start and end as offsets from this week's Monday value, with Saturday
        /// at Monday plus 5 days and Sunday at plus 6. Example: SemifinalPrepare spans Monday+5d
        /// 22h to Monday+6d 10h. Over leaves both at Monday, and a closed contest returns a
        /// localized text instead.
        /// </summary>
        public string GetDetailStepTimeDuration(TopArenaDetailStep step)
        {
            var result = "";
            var serverTime = TimeManager.GetServerLocalDateTime();

            if (IsOpen())
            {
                var serverStep = serverTime.GetDayOfWeek(DayOfWeek.Monday);
                var startTime = serverStep;
                var endTime = serverStep;
                switch (step)
                {
                    case TopArenaDetailStep.Score:
                        endTime = serverStep.AddDays(5);
                        break;
                    case TopArenaDetailStep.SixteenPrepare:
                        startTime = serverStep.AddDays(5).AddSeconds(0);
                        endTime = serverStep.AddDays(5).AddHours(Hour10);
                        break;
                    case TopArenaDetailStep.SixteenGuess:
                        startTime = serverStep.AddDays(5).AddHours(Hour10);
                        endTime = serverStep.AddDays(5).AddHours(Hour14);
                        break;
                    case TopArenaDetailStep.EightPrepare:
                        startTime = serverStep.AddDays(5).AddHours(Hour14);
                        endTime = serverStep.AddDays(5).AddHours(Hour18);
                        break;
                    case TopArenaDetailStep.EightGuess:
                        startTime = serverStep.AddDays(5).AddHours(Hour18);
                        endTime = serverStep.AddDays(5).AddHours(Hour22);
                        break;
                    case TopArenaDetailStep.SemifinalPrepare:
                        startTime = serverStep.AddDays(5).AddHours(Hour22);
                        endTime = serverStep.AddDays(6).AddHours(Hour10);
                        break;
                    case TopArenaDetailStep.SemifinalGuess:
                        startTime = serverStep.AddDays(6).AddHours(Hour10);
                        endTime = serverStep.AddDays(6).AddHours(Hour14);
                        break;
                    case TopArenaDetailStep.FinalPrepare:
                        startTime = serverStep.AddDays(6).AddHours(Hour14);
                        endTime = serverStep.AddDays(6).AddHours(Hour18);
                        break;
                    case TopArenaDetailStep.FinalGuess:
                        startTime = serverStep.AddDays(6).AddHours(Hour18);
                        endTime = serverStep.AddDays(6).AddHours(Hour22);
                        break;
                    case TopArenaDetailStep.Over:
                        break;
                }
                result = startTime.ToString("yyyy/MM/dd H时") + " --- " + endTime.ToString("yyyy/MM/dd H时");
            }
            else
            {
                result = LangDefined.GetText("赛季未开启");
            }
            return result;
        }

        /// <summary>
        /// A reward can be claimed when the contest is open, last cycle's rank is positive, the day
        /// is Tuesday to Saturday, and GetAwardTime falls before today's start. Since ReqGetReward
        /// stamps the current time, this allows one claim per day.
        /// </summary>
        public bool CanGetReward()
        {
            if (IsOpen())//首先是开着的
            {
                if (personalInfo.LastRank > 0)//上赛程有名次
                {
                    //获取奖励规则 周一周日 不可领取  周二-周六可以领取一次
                    DateTime serverToday = TimeManager.serverLocalTodayStart;
                    if (serverToday.DayOfWeek == DayOfWeek.Monday || serverToday.DayOfWeek == DayOfWeek.Sunday)
                    {
                        return false;
                    }
                    else
                    {
                        return personalInfo.GetAwardTime < serverToday;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same gates as CanGetReward, but reports whether GetAwardTime lies after today's
        /// start.
        /// </summary>
        public bool HasGotedReward()
        {
            if (IsOpen())//首先是开着的
            {
                if (personalInfo.LastRank > 0)//上赛程有名次
                {
                    //获取奖励规则 周一周日 不可领取  周二-周六可以领取一次
                    DateTime serverToday = TimeManager.serverLocalTodayStart;
                    if (serverToday.DayOfWeek == DayOfWeek.Monday || serverToday.DayOfWeek == DayOfWeek.Sunday)
                    {
                        return false;
                    }
                    else
                    {
                        return personalInfo.GetAwardTime > serverToday;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Date text of the current Monday-to-Sunday week, using the same back-counting as
        /// GetCycleStartTime. Example: on a Thursday it steps back 3 days to Monday and forward 6
        /// to Sunday.
        /// </summary>
        public string GetCurMathcesTimeStr()
        {
            DateTime curTime = TimeManager.serverLocalTodayStart;
            int lengthOfDay = 0;
            if (curTime.DayOfWeek == System.DayOfWeek.Sunday)
            {
                lengthOfDay = (int)System.DayOfWeek.Saturday;
            }
            else
            {
                lengthOfDay = (int)curTime.DayOfWeek - 1;

            }

            DateTime startTime = curTime.AddDays(-lengthOfDay);
            DateTime endTime = startTime.AddDays(6);
            return startTime.ToString("yyyy.MM.dd") + "-" + endTime.ToString("yyyy.MM.dd");
        }

        /// <summary>
        /// 冠军列表
        /// </summary>
        /// <returns></returns>
        public List<TopArenaChampionInfo> GetChamInfoList(int type, int fail)
        {
            // type 1 ignores fail and returns the winning entries of Type 2 with IsFail 0. Any
            // other type returns the entries whose Type and IsFail equal the arguments. FindAll
            // builds a new list on each call.
            if (type == 1)//决赛
            {
                return championInfos.FindAll((info) => { return info.IsFail == 0 && info.Type == 2 && info.IsWin; });
            }
            else
            {
                return championInfos.FindAll((info) => { return info.IsFail == fail && info.Type == type; });
            }
        }

        /// <summary>
        /// Entries whose Time is at or before the next match time from TopArenaUtil, where
        /// GetNextChampDetailInfoList takes only exact matches.
        /// </summary>
        public List<TopArenaChampionInfo> GetChampDetailInfoList()
        {
            var nextTime = TopArenaUtil.GetNextMatcheTime(TimeManager.GetServerLocalDateTime());
            Predicate<TopArenaChampionInfo> pre = (info) => { return info.Time <= nextTime; };
            return championInfos.FindAll(pre);
        }

        /// <summary>
        /// Uses exact DateTime equality, so only entries stamped with the same tick as the computed
        /// next match time are returned.
        /// </summary>
        public List<TopArenaChampionInfo> GetNextChampDetailInfoList()
        {
            var nextTime = TopArenaUtil.GetNextMatcheTime(TimeManager.GetServerLocalDateTime());
            Debugger.Log("下一轮比赛时间:" + nextTime.ToString());
            Predicate<TopArenaChampionInfo> preNext = (info) => { return info.Time == nextTime; };
            return championInfos.FindAll(preNext);
        }

        /// <summary>
        /// First champion entry for the group, or null when none has been received.
        /// </summary>
        public TopArenaChampionInfo GetChampInfo(int fightGroup)
        {
            if (championInfos == null) return null;
            for (var i = 0; i < championInfos.Count; i++)
            {
                if (championInfos[i].FightGroup == fightGroup)
                {
                    return championInfos[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Reports the first support record for the group; later records for the same group are not
        /// examined.
        /// </summary>
        public bool HasSupport(int fightGroup, out TopArenaSupportRecordInfo info)
        {
            var result = false;
            info = null;
            for (var i = 0; i < supportRecordInfos.Count; i++)
            {

                if (supportRecordInfos[i].FightGroup == fightGroup)
                {
                    result = true;
                    var userId = supportRecordInfos[i].UserId;
                    info = supportRecordInfos[i];
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Among the player's own entries (UserId equal to the role id), keeps the one with the
        /// latest Time. Returns false when there are none or the list is empty.
        /// </summary>
        public bool HasSelfInChampion(out TopArenaChampionInfo info)
        {
            info = null;
            if (championInfos == null || championInfos.Count == 0) return false;

            bool hasSelfInfo = false;

            for (int i = 0; i < championInfos.Count; i++)
            {
                if (championInfos[i].UserId == UserManager.roleId)
                {
                    if (info == null || info.Time < championInfos[i].Time)
                    {
                        info = championInfos[i];
                        hasSelfInfo = true;
                    }
                }
            }
            return hasSelfInfo;

        }



        /// <summary>
        /// True when the contest is visible and the stored last-entry time is at or after this
        /// week's Monday from TopArenaUtil.
        /// </summary>
        public bool IsEnterCurSeason()
        {
            DateTime lastEnterTime = HotfixPlayerPrefsUtil.GetTopArenaLastEnterTime();
            if (!IsOpenExtend())
            {
                return false;
            }
            DateTime seasonStartTime = TopArenaUtil.GetMonday(TimeManager.GetServerLocalDateTime());

            return lastEnterTime >= seasonStartTime;
        }

        /// <summary>
        /// Like IsEnterCurSeason, but the threshold is Monday during step 1 and the Saturday value
        /// during step 2. Example: an entry on Wednesday counts for step 1 but no longer counts
        /// once Saturday begins.
        /// </summary>
        public bool IsEnterCurStep()
        {
            DateTime lastEnterTime = HotfixPlayerPrefsUtil.GetTopArenaLastEnterTime();
            if (!IsOpenExtend())
            {
                return false;
            }
            //进入玩法 的阶段
            int curStep = GetCurStep();
            DateTime curTime = TimeManager.GetServerLocalDateTime();
            DateTime seasonStartTime = TopArenaUtil.GetMonday(curTime);
            DateTime seasonShowTime = curTime.GetDayOfWeek(DayOfWeek.Saturday);
            DateTime stepStartTime = DateTime.MinValue;
            if (curStep == 1)
            {
                stepStartTime = seasonStartTime;
            }
            else if (curStep == 2)
            {
                stepStartTime = seasonShowTime;
            }
            return lastEnterTime >= stepStartTime;
        }
        ///<summary>
        ///比赛是否进行了一场了
        ///</summary>
        public bool IsCompOnce()
        {
            // True once a full week, 604800 seconds, has passed since the start date's midnight.
            DateTime serverDate = HotProjectDefined.topArena_matchStartTime;
            serverDate = new DateTime(serverDate.Year, serverDate.Month, serverDate.Day, 0, 0, 0);
            DateTime serverTime = TimeManager.GetServerLocalDateTime();
            var timeSpan = (serverTime - serverDate).TotalSeconds;
            return timeSpan >= 7 * 24 * 60 * 60;
        }

        public bool IsLiked(int idx)
        {
            // Linear scan of the like records held since the last ReqLikeRecord reply, plus likes
            // added by ReqLike.
            for (int i = 0; i < likeRecordList.Count; i++)
            {
                if (likeRecordList[i] == (int)idx)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The formation stays locked by default. It unlocks only during the weekend step, when the
        /// player's latest champion entry has a match state of 3 from TopArenaUtil.
        /// </summary>
        public bool IsLockFormation()
        {
            var result = true;
            if (GetCurStep() == 2)
            {
                TopArenaChampionInfo info;
                if (HasSelfInChampion(out info) && TopArenaUtil.GetMatchState(info.Time) == 3)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Rank-ratio row for the player's own score and own rank, whereas VerifyEnterFight passes
        /// rank 0.
        /// </summary>
        public TopArenaScoreRatioDefinition GetSelfScoreDef()
        {
            var myScore = personalInfo.Score;
            var myRank = personalInfo.Rank;
            return TopArenaDefined.GetInstance().GetRankRatioDefByScoreAndRank((uint)myScore, (uint)myRank);
        }

        /// <summary>
        /// Linear search for the first cache entry matching both user id and formation type; age is
        /// not checked here.
        /// </summary>
        private bool TryToGetDefendTemp(uint userId, int fightWayType, out ArenaDefenceInfoTemp temp)
        {
            foreach (var item in defenceInfoTemps)
            {
                if (item.ArenaDefenceInfo.userId == userId && item.ArenaDefenceInfo.fightWayType == fightWayType)
                {
                    temp = item;
                    return true;
                }
            }
            temp = null;
            return false;
        }

        /// <summary>
        /// 获取tempinfo 查看是否已经获取原创cache
        /// </summary>
        public bool HasFormatin(uint userId, int fightWayType, out ArenaDefenceInfo info)
        {
            // Robot ids always succeed, built locally by GetRobotDefenceInfo. Other ids succeed
            // only from a cache entry at most 60 seconds old by Time.time: stored at 100.0, a
            // request at 159.9 returns it and one at 160.5 returns false. Stale entries stay in
            // the list and are refreshed by the next reply.
            info = null;
            if (ProjectSetting.IsRobot(userId))
            {
                info = GetRobotDefenceInfo(userId);
                return true;
            }
            ArenaDefenceInfoTemp infoTemp;
            if (TryToGetDefendTemp(userId, fightWayType, out infoTemp))
            {
                if (UnityEngine.Time.time - infoTemp.time <= 60)//60s有效
                {
                    info = infoTemp.ArenaDefenceInfo;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Queues a defence request unless one for the same user, with the same types in the same
        /// order, is already queued, including a head that may be in flight. Example: {37} then
        /// {37} queues once, but {37,38} then {38,37} queues twice.
        /// </summary>
        public void ReqFormation(uint userId, params int[] fightWayTypeArr)
        {
            for (int i = 0; i < formationReqQueue.Count; i++)
            {
                var reqInfo = formationReqQueue[i];

                if (reqInfo.userId == userId && reqInfo.fightWayType.Length == fightWayTypeArr.Length)
                {
                    var result = false;
                    for (int j = 0; j < reqInfo.fightWayType.Length; j++)
                    {
                        if (reqInfo.fightWayType[j] != fightWayTypeArr[j])
                        {
                            result = true;
                            break;
                        }
                    }
                    if (!result)
                    {
                        return;
                    }
                }
            }
            formationReqQueue.Add(new ReqDefenceInfo(userId, fightWayTypeArr));
        }

        /// <summary>
        /// Subscribes both reply handlers with a remove-then-add pair, so repeated requests keep
        /// exactly one subscription each. Error code 1702 is marked as ignored until a reply
        /// handler lifts it, and all types are requested in one call.
        /// </summary>
        private void ReqFormationArray(uint userId, params int[] fightWayTypeArr)
        {
            if (fightWayTypeArr == null)
            {
                return;
            }
            HotFormationHandler.OnArrDefenceInfoBack -= OnDefenceInfoBack;
            HotFormationHandler.OnArrDefenceInfoBack += OnDefenceInfoBack;
            FightManager.formationHandler.OnPvpDefenceInfoBackError -= OnDefenceInfoBackError;
            FightManager.formationHandler.OnPvpDefenceInfoBackError += OnDefenceInfoBackError;
            SocketConnection.AddIgnoreError(1702);
            HotFormationHandler.RequestOpponentDefenseInfMulti(userId, string.Empty, fightWayTypeArr);
        }

        /// <summary>
        /// Returns cached or robot data at once. Otherwise it queues a request and returns false,
        /// and a later call can find the reply in the cache once OnDefenceInfoBack stores it.
        /// </summary>
        public bool TryGetOpponentDefenseInfo(uint userId, out ArenaDefenceInfo arenaDefenceInfo, bool forceReq = false, int fightWayType = (int)FormationType.TopArenaDefend)
        {
            if (HasFormatin(userId, fightWayType, out arenaDefenceInfo))
            {
                return true;
            }
            ReqFormation(userId, fightWayType);
            return false;
        }

        /// <summary>
        /// Picks the three attack or the three defence formation types and saves them together in
        /// one request.
        /// </summary>
        public void RegSave3Formation(bool isDefence, Action callBack = null)
        {
            int[] array;
            if (!isDefence)
            {
                array = new int[] { (int)FormationType.TopAlenaAttack1, (int)FormationType.TopAlenaAttack2, (int)FormationType.TopAlenaAttack3 };
            }
            else
            {
                array = new int[] { (int)FormationType.TopAlenaDefend1, (int)FormationType.TopAlenaDefend2, (int)FormationType.TopAlenaDefend3 };
            }
            RegSaveFormation(array, callBack);
        }

        /// <summary>
        /// Copies the slot buffers into the formation handler's own FightSettingInfo objects, then
        /// sends every team in one TeamList. Nothing is saved if any listed team has no hero. The
        /// local formations are rewritten before the request goes out, while OnFormationSave and
        /// the callback fire only in the reply.
        /// </summary>
        public void RegSaveFormation(int[] FightWayTypes, Action callBack = null)
        {
            if (CheckEmptyRow(FightWayTypes))
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("有队伍为空，无法保存阵容！")), 1);
                return;
            }
            // Reads the handler's private _formations list by field name, so newly created
            // formations can be appended to the handler's own list directly.
            List<FightSettingInfo> infos = ClassPrivateTool.GetPrivateField(FightManager.formationHandler, "_formations") as List<FightSettingInfo>;

            SpObject teamListSp = new SpObject();
            for (int k = 0; k < FightWayTypes.Length; k++)
            {
                var fightWayType = FightWayTypes[k];

                int petOffset = 0;
                int heroOffset = 0;
                // The offsets locate this team's six hero slots and single pet slot in the
                // buffers.
                GetFightWayOffset(fightWayType, out heroOffset, out petOffset);
                FightSettingInfo info = FightManager.formationHandler.GetFormation(fightWayType);
                if (info == null)
                {
                    info = new FightSettingInfo();
                    info.fightWayType = fightWayType;
                    // A team saved for the first time gets a new FightSettingInfo that joins the
                    // handler's list before it is filled.
                    infos.Add(info);
                }
                // SetHeroRemoveTrem receives the old hero list before it is cleared, and
                // SetHeroAddTeam receives the rebuilt one afterwards. The order matters because
                // the same list object is reused.
                var resultObj = ClassPrivateTool.CallPrivateMethod(FightManager.formationHandler, "SetHeroRemoveTrem", new object[] { info.list, FightWayTypes[k] });
                info.list.Clear();
                info.petList.Clear();
                for (int i = 0; i < TopArenaHandler.MaxFightUser; i++)
                {
                    var heroIndex = heroOffset + i;
                    var heroInfo = tempHeroList[heroIndex];
                    if (heroInfo != null)
                    {
                        FightPositionInfo temp = new FightPositionInfo();
                        temp.unitId = heroInfo.unitId;
                        // Slot i is a UI position; UnitFightPlace converts it to the battle cell
                        // index that is stored and sent.
                        temp.cellIndex = UnitFightPlace.GetCellIndexByUIIndex(i);
                        temp.uid = heroInfo.uid;
                        info.list.Add(temp);
                    }
                }
                ClassPrivateTool.CallPrivateMethod(FightManager.formationHandler, "SetHeroAddTeam", new object[] { info.list, FightWayTypes[k] });

                // Only the team's single pet slot is read, so at most one pet per team is saved.
                var petInfo = tempPetInfo[petOffset];
                if (petInfo != null)
                {
                    FightPositionInfo petTemp = new FightPositionInfo();
                    petTemp.uid = petInfo.uid;
                    // Pets use the fixed cell index 21.
                    petTemp.cellIndex = 21;
                    petTemp.unitId = petInfo.petId;
                    info.petList.Add(petTemp);
                }

                var heroListSp = new SpObject();
                for (int i = 0; i < info.list.Count; i++)
                {
                    FightPositionInfo temp = info.list[i];
                    if (temp != null)
                    {
                        // Each entry keeps its list position as its index in the message array.
                        heroListSp.Insert(i, new SpTable("CellIndex", temp.cellIndex, "UnitId", temp.unitId, "Uid", temp.uid));
                    }
                }

                var petListSp = new SpObject();
                for (int i = 0; i < info.petList.Count; i++)
                {
                    FightPositionInfo temp = info.petList[i];
                    if (temp != null)
                    {
                        petListSp.Insert(i, new SpTable("CellIndex", temp.cellIndex, "Id", temp.unitId, "Uid", temp.uid));
                    }
                }
                // One table per team, inserted at the team's position in FightWayTypes, so the
                // server receives teams in the order passed.
                SpTable formationSp = new SpTable("HeroList", heroListSp, "PetList", petListSp, "Type", info.fightWayType);
                teamListSp.Insert(k, formationSp);
            }
            Action<SpRpcResult> saveResultCb = null;
            saveResultCb = delegate (SpRpcResult sp)
            {
                DispatchOnSaveFormation();
                if (callBack != null)
                {
                    callBack();
                }
            };
            // Sent with SendAsync, not the retrying variant used by the other requests in this
            // handler.
            SocketConnection.SendAsync("c4185", new SpTable("TeamList", teamListSp), saveResultCb);
        }

        /// <summary>
        /// Handles the reply to the head request. It pops that request, clears isReq so Update can
        /// send the next one, and lifts the 1702 ignore. Each returned formation refreshes or
        /// creates its cache entry with the current Time.time, which restarts its 60-second
        /// lifetime.
        /// </summary>
        private void OnDefenceInfoBack(uint userid, List<ArenaDefenceInfo> list)
        {
            if (formationReqQueue.Count > 0)
            {
                formationReqQueue.RemoveAt(0);
            }
            isReq = false;
            SocketConnection.RemoveIgnoreError(1702);
            // An empty reply still frees the queue but caches nothing, so the next
            // TryGetOpponentDefenseInfo call for that user requests again.
            if (list == null || list.Count == 0)
            {
                return;
            }

            for (int i = 0; i < list.Count; i++)
            {
                var info = list[i];
                ArenaDefenceInfoTemp infoTemp;
                if (TryToGetDefendTemp(info.userId, info.fightWayType, out infoTemp))
                {
                    infoTemp.time = UnityEngine.Time.time;
                    infoTemp.ArenaDefenceInfo = info;

                }
                else
                {
                    infoTemp = new ArenaDefenceInfoTemp();
                    infoTemp.time = UnityEngine.Time.time;
                    infoTemp.ArenaDefenceInfo = info;
                    defenceInfoTemps.Add(infoTemp);
                }
            }

        }

        /// <summary>
        /// On a failed reply the head request is dropped without a retry and nothing is cached, so
        /// TryGetOpponentDefenseInfo queues the request again on its next call.
        /// </summary>
        private void OnDefenceInfoBackError(uint id)
        {
            if (formationReqQueue.Count > 0)
            {
                formationReqQueue.RemoveAt(0);
            }
            isReq = false;
            SocketConnection.RemoveIgnoreError(1702);
        }

        /// <summary>
        /// A robot defence is built from configuration through ArenaManager's handler.
        /// tempRobotInfo is one shared object reused for every robot, so its fields describe only
        /// the last robot parsed.
        /// </summary>
        private ArenaDefenceInfo GetRobotDefenceInfo(uint userId)
        {

            ArenaDefenceInfoTemp temp;
            if (TryToGetDefendTemp(userId, (int)FormationType.TopAlenaDefend1, out temp))
            {
                return temp.ArenaDefenceInfo;
            }
            if (tempRobotInfo == null)
            {
                tempRobotInfo = new ArenaPlayerInfo();
            }
            tempRobotInfo.userId = userId;
            tempRobotInfo = ArenaManager.arenaHandler.ParseRobotToOpponent(tempRobotInfo, userId);
            ArenaDefenceInfo info = tempRobotInfo.defenceInfo;
            // The robot's power is copied onto the defence info and the entry is tagged as an
            // opponent defence before it is cached.
            info.fightPower = (uint)tempRobotInfo.fightPower;
            info.fightWayType = (int)FormationType.TopOppDefend;
            temp = new ArenaDefenceInfoTemp();
            temp.ArenaDefenceInfo = info;
            defenceInfoTemps.Add(temp);
            return info;
        }

        /// <summary>
        /// Fills a player info from the robot definition for userId, creating the info when null.
        /// Without a definition only userId is set and defenceInfo keeps its earlier value.
        /// </summary>
        public ArenaPlayerInfo ParseRobotToOpponent(ArenaPlayerInfo info, uint userId)
        {
            if (info == null)
            {
                info = new ArenaPlayerInfo();
            }
            info.userId = userId;
            TopArenaRobotDefinition mDefinition = null;

            mDefinition = TopArenaDefined.GetInstance().GetRobotDefById(userId);

            if (mDefinition != null)
            {
                info.name = mDefinition.name;
                info.level = mDefinition.level;
                info.headImgId = mDefinition.headImg;
                info.headBorder = mDefinition.headBorder;
                info.defenceInfo = new ArenaDefenceInfo();
                info.defenceInfo.heros = ParseRebotDefinitionToList(mDefinition, true, info.name);
                // Power is computed after the hero list exists, since GetOpponentFightPower reads
                // defenceInfo.heros.
                info.fightPower = GetOpponentFightPower(info);
                if (info.defenceInfo.heros != null && info.defenceInfo.heros.Count > 0)
                {
                    info.showHeroUnitId = info.defenceInfo.heros[0].unitId;
                }

            }
            return info;
        }

        /// <summary>
        /// Robot power comes from the hero list with coefficients 1 and 1, or is 0 when the robot
        /// has no definition; real players use their own hp and power coefficients. The pooled list
        /// is cleared before it goes back to PoolCache, so the next user starts empty.
        /// </summary>
        public static int GetOpponentFightPower(ArenaPlayerInfo info)
        {
            int power = 0;
            var heroList = PoolCache.GetObject<List<UnitInfo>>();
            for (int i = 0; i < info.defenceInfo.heros.Count; i++)
            {
                heroList.Add(info.defenceInfo.heros[i]);
            }
            if (ProjectSetting.IsRobot(info.userId))
            {
                if (TopArenaDefined.GetInstance().GetRobotDefById(info.userId) != null)
                {
                    power = UnitCalculateUtil.GetListFightPower(heroList, 1, 1);
                }
                else
                {
                    power = 0;
                }
            }
            else
            {
                power = UnitCalculateUtil.GetListFightPower(heroList, info.hpCoef, info.powCoef);
            }
            heroList.Clear();
            PoolCache.PutObject(heroList);
            return power;
        }

        /// <summary>
        /// Builds heroes from the definition's parallel arrays. A zero unit id marks an empty slot
        /// and is skipped, and each hero keeps its array index as cellIndex, so gaps in the lineup
        /// are preserved.
        /// </summary>
        public List<HeroInfo> ParseRebotDefinitionToList(TopArenaRobotDefinition def, bool containRole, string name = null)
        {
            var heros = new List<HeroInfo>();
            for (var i = 0; i < def.unitList.Length; i++)
            {
                uint unitId = def.unitList[i];
                if (unitId != 0)
                {
                    var hero = new HeroInfo();
                    hero.unitId = unitId;
                    hero.advanced = Convert.ToByte(def.heroAdvanced[i]);
                    hero.level = def.heroLevel[i];
                    hero.rank = Convert.ToByte(def.heroRank[i]);
                    hero.cellIndex = i;
                    heros.Add(hero);

                }
            }
            return heros;
        }
        /// <summary>
        /// 每秒刷新
        /// </summary>
        void EverySeconds()
        {
            // Regenerates free challenges while below the configured maximum. Once the wait has
            // run out, the loop grants one charge per elapsed cooldown, at most 10 per tick, and
            // moves FreeCD forward by the same number of cooldowns. Example: cooldown 3600, 7200 s
            // since FreeCD and 1 of 5 charges gives freeTime -3600; two passes raise it to 3
            // charges, FreeCD advances 7200 s, and the next charge is 3600 s away.
            if (personalInfo.FreeTimes < HotProjectDefined.topArena_challengeTimes)
            {
                var freeTime = GetLeftFreeTime();
                if (freeTime <= 0)
                {
                    //离线后 计算完次数
                    int floorCount = Hour10;
                    int i = 0;
                    for (; freeTime <= 0 && personalInfo.FreeTimes < HotProjectDefined.topArena_challengeTimes && i < floorCount; i++)
                    {
                        freeTime += HotProjectDefined.topArena_challengeFreeCd;
                        personalInfo.FreeTimes++;
                    }
                    // FreeCD moves by whole cooldowns, not to the current time, so the part of a
                    // cooldown already elapsed carries over to the next charge.
                    personalInfo.FreeCD = personalInfo.FreeCD.AddSeconds(i * HotProjectDefined.topArena_challengeFreeCd);
                    DispatchOnRefreshFreeTimes();
                }
            }

            DateTime serverTime = TimeManager.GetServerLocalDateTime();
            // Hour events fire only when a tick lands exactly on second 0 of minute 0 of a listed
            // hour; a tick that skips that second misses the event.
            if (serverTime.Minute == 0 && serverTime.Second == 0 && onTimeHourList.Contains(serverTime.Hour))
            {
                DispatchOnTime(serverTime.Hour);
            }
        }

        /// <summary>
        /// 开服开始日  周几无所谓只算天数。
        /// </summary>
        /// <returns></returns>
        private int StartWeek()
        {
            //开服日期
            var serverDate = HotProjectDefined.topArena_matchStartTime;
            // Whole weeks since the start date's midnight, or -1 before that date. Example: 13
            // days in gives 0, 14 days gives 2 weeks only at 28 days; 7 to 13 days give 1.
            serverDate = new DateTime(serverDate.Year, serverDate.Month, serverDate.Day, 0, 0, 0);
            //服务器日期
            var serverTime = TimeManager.GetServerLocalDateTime();
            var timeSpan = serverTime - serverDate;      //时间差           
            if (timeSpan.TotalSeconds < 0)
            {
                return -1;
            }
            return (int)(timeSpan.TotalSeconds / (7 * 24 * 60 * 60));             //除以7向下取整就是周数

        }

        /// <summary>
        /// 是否开启
        /// </summary>
        /// <returns></returns>
        public bool IsOpenWeek()
        {
            // Even week indexes (0, 2, 4, ...) are contest weeks and odd ones are rest weeks, so
            // contests alternate week by week; before the start date nothing is open.
            var weekIndex = StartWeek();
            if (weekIndex < 0) return false;
            if ((weekIndex & 1) == 0)
            {
                return true;
            }
            return false;
        }

        ///<summary>
        ///开服第几周
        ///</summary>
        public bool CheckOpenServer(bool isShowTips = false)
        {
            // Open once the server time reaches the first-Monday value that TimeUtil gives for the
            // open date plus N weeks, where N is the OpenServerWeek condition. Example: N 2 adds
            // 1209600 seconds to the open timestamp. Without that condition it returns false.
            List<int> tempList;
            if (FuncOpenTipsDefined.GetInstance().GetDefinition((uint)FuncFixedId.TopArena).openDict.TryGetValue((byte)OpenCondition.OpenServerWeek, out tempList))
            {
                var arenaServerTime = DateTimeExtend.ToDateTime(TimeManager.openServerDateTime.ToTimestamp() + tempList[0] * 24 * 60 * 60 * 7);
                var arenaStartDayTime = TimeUtil.GetFirstMondayZero(arenaServerTime);
                if (TimeManager.GetServerLocalDateTime() < arenaStartDayTime)
                {
                    if (isShowTips)
                        UIManager.ShowFloatTips(String.Format(LangDefined.GetText("开服第{0}周"), tempList[0]), 1);
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsShowOpenTime(bool isShowTips = true)
        {
            // True in the gap after the open date plus N weeks has passed but before the following
            // first-Monday start. The other open conditions are checked with OpenServerWeek
            // excluded.
            if (HotLevelOpenVerify.IsOpenExclude((uint)FuncFixedId.TopArena, isShowTips, (uint)OpenCondition.OpenServerWeek))
            {
                var def = FuncOpenTipsDefined.GetInstance().GetDefinition((uint)FuncFixedId.TopArena);

                if (def != null)
                {
                    foreach (var item in def.openDict)
                    {
                        var value = item.Value;
                        if (item.Key == (byte)OpenCondition.OpenServerWeek)
                        {
                            var arenaServerTime = DateTimeExtend.ToDateTime(TimeManager.openServerDateTime.ToTimestamp() + value[0] * 24 * 60 * 60 * 7);
                            var startOpenTimeDay = TimeUtil.GetFirstMondayZero(arenaServerTime);
                            var serverTime = TimeManager.GetServerLocalDateTime();
                            return (serverTime >= arenaServerTime && serverTime < startOpenTimeDay);
                        }
                    }
                }

            }
            return false;
        }
        #region Reveive Handler

        /// <summary>
        /// Builds a fresh TopArenaPersonalInfo instead of updating the old one, so absent fields
        /// take their defaults and any outside reference to the previous object stops tracking.
        /// Times arrive as numbers and are converted to server-local DateTime values.
        /// </summary>
        void OnPersonalDataSuccess(SpRpcResult result)
        {
            personalInfo = new TopArenaPersonalInfo();
            if (result.Data != null)
            {
                if (result.Data["GetAwardTime"] != null)
                {
                    personalInfo.GetAwardTime = TimeUtil.ToServerLocalDateTime(result.Data["GetAwardTime"].AsLong());
                }

                if (result.Data["LastRank"] != null)
                {
                    personalInfo.LastRank = result.Data["LastRank"].AsInt();
                }

                if (result.Data["Rank"] != null)
                {
                    personalInfo.Rank = result.Data["Rank"].AsInt();
                }

                if (result.Data["LastChallengeTime"] != null)
                {
                    personalInfo.LastChallengeTime = TimeUtil.ToServerLocalDateTime(result.Data["LastChallengeTime"].AsLong());
                }

                if (result.Data["FreeCD"] != null)
                {
                    personalInfo.FreeCD = TimeUtil.ToServerLocalDateTime(result.Data["FreeCD"].AsLong());
                }

                if (result.Data["FreeTimes"] != null)
                {
                    personalInfo.FreeTimes = result.Data["FreeTimes"].AsInt();
                }

                if (result.Data["UserId"] != null)
                {
                    personalInfo.UserId = result.Data["UserId"].ToUintArray();
                }

                if (result.Data["ScoreArr"] != null)
                {
                    personalInfo.ScoreArr = result.Data["ScoreArr"].ToUintArray();
                }

                if (result.Data["RefreshTime"] != null)
                {
                    personalInfo.RefreshTime = TimeUtil.ToServerLocalDateTime(result.Data["RefreshTime"].AsLong());
                }
                if (result.Data["TotalChallengeCD"] != null)
                {
                    personalInfo.TotalChallengeCD = result.Data["TotalChallengeCD"].AsInt();
                }

                if (result.Data["Score"] != null)
                {
                    personalInfo.Score = result.Data["Score"].AsInt();
                }


            }
            // Running EverySeconds at once applies free charges that accrued while offline, before
            // listeners read FreeTimes.
            EverySeconds();
            DispatchPersonalDataBack();
        }

        /// <summary>
        /// Rebuilds the fight record list. A zero head image or border falls back to the project
        /// defaults; robots then take both from their definition, while real players get title and
        /// honor ids.
        /// </summary>
        void OnFightRecordDataSuccess(SpRpcResult result)
        {
            fightRecordInfos.Clear();
            if (result.Data != null)
            {
                SpObject[] recordArray = null;
                if (result.Data["Array"] != null)
                {
                    recordArray = result.Data["Array"].ToSpObjectArray();

                }

                if (recordArray != null)
                {
                    for (int i = 0; i < recordArray.Length; i++)
                    {
                        SpObject item = recordArray[i];
                        TopArenaFightRecordInfo info = new TopArenaFightRecordInfo();
                        if (item["UserId"] != null)
                        {
                            info.UserId = item["UserId"].AsUint();
                        }

                        if (item["Nickname"] != null)
                        {
                            info.Nickname = item["Nickname"].AsString();
                        }

                        if (item["Level"] != null)
                        {
                            info.Level = item["Level"].AsInt();
                        }

                        if (item["HeadImgId"] != null)
                        {
                            info.HeadImgId = item["HeadImgId"].AsUint();
                        }
                        if (info.HeadImgId == 0)
                        {
                            info.HeadImgId = ProjectDefined.GetInstance().headImgId;
                        }
                        if (item["HeadBorderId"] != null)
                        {
                            info.HeadBorderId = item["HeadBorderId"].AsUint();
                        }
                        if (info.HeadBorderId == 0)
                        {
                            info.HeadBorderId = ProjectDefined.GetInstance().headBorderId;
                        }

                        if (item["RecordId"] != null)
                        {
                            // RecordId is a comma-separated list of integers. int.Parse throws
                            // FormatException on any piece that is not a number, and an empty
                            // string splits into one empty piece.
                            var recordIdStr = item["RecordId"].AsString();
                            var recordIdArr = recordIdStr.Split(',');
                            if (recordIdArr.Length != 0)
                            {
                                info.RecordId = new int[recordIdArr.Length];
                                for (int j = 0; j < recordIdArr.Length; j++)
                                {
                                    info.RecordId[j] = int.Parse(recordIdArr[j]);
                                }
                            }
                        }

                        if (item["HeadPath"] != null)
                        {
                            info.HeadPath = item["HeadPath"].AsString();
                        }

                        if (item["WinUserId"] != null)
                        {
                            info.WinUserId = item["WinUserId"].AsUint();
                        }

                        if (item["FightPowerMy"] != null)
                        {
                            info.FightPowerMy = item["FightPowerMy"].AsUint();
                        }

                        if (item["FightPower"] != null)
                        {
                            info.FightPower = item["FightPower"].AsUint();
                        }
                        // Robot records take their looks from configuration, which overrides the
                        // server fields and the defaults set above.
                        if (ProjectSetting.IsRobot(info.UserId))
                        {
                            var robotDefinition = TopArenaDefined.GetInstance().GetRobotDefById(info.UserId);
                            if (robotDefinition != null)
                            {
                                info.HeadBorderId = robotDefinition.headBorder;
                                info.HeadImgId = robotDefinition.headImg;
                            }
                        }
                        else
                        {
                            info.titleId = UserUtil.GetTitleId(item, "TitleId", true);
                            info.honorId = UserUtil.GetHonorId(item, "HonorId");
                        }



                        fightRecordInfos.Add(info);
                    }
                }
            }
            DispatchFightRecordDataBack(fightRecordInfos);
        }

        /// <summary>
        /// Rebuilds championInfos from the reply, with the same head defaults as the fight records.
        /// Robots have their head, name and level replaced from configuration.
        /// </summary>
        void OnChampionInfoSuccess(SpRpcResult result)
        {
            championInfos.Clear();
            if (result.Data != null && result.Data["Array"] != null)
            {
                var championArray = result.Data["Array"].ToSpObjectArray();
                foreach (var item in championArray)
                {
                    TopArenaChampionInfo info = new TopArenaChampionInfo();
                    if (item["UserId"] != null)
                    {
                        info.UserId = item["UserId"].AsUint();
                    }

                    if (item["HeadImgId"] != null)
                    {
                        info.HeadImgId = item["HeadImgId"].AsUint();
                    }
                    if (info.HeadImgId == 0)
                    {
                        info.HeadImgId = ProjectDefined.GetInstance().headImgId;
                    }
                    if (item["HeadBorderId"] != null)
                    {
                        info.HeadBorderId = item["HeadBorderId"].AsUint();
                    }

                    if (item["HeadPath"] != null)
                    {
                        info.HeadPath = item["HeadPath"].AsString();
                    }

                    if (item["Nickname"] != null)
                    {
                        info.Nickname = item["Nickname"].AsString();
                    }

                    if (item["Level"] != null)
                    {
                        info.Level = item["Level"].AsInt();
                    }

                    if (item["Likes"] != null)
                    {
                        info.Likes = item["Likes"].AsInt();
                    }

                    if (item["idx"] != null)
                    {
                        info.idx = item["idx"].AsInt();
                    }

                    if (info.HeadBorderId == 0)
                    {
                        info.HeadBorderId = ProjectDefined.GetInstance().headBorderId;
                    }

                    if (item["Type"] != null)
                    {
                        info.Type = item["Type"].AsInt();
                    }

                    if (item["IsFail"] != null)
                    {
                        info.IsFail = item["IsFail"].AsInt();
                    }

                    if (item["IsWin"] != null)
                    {
                        info.Win = item["IsWin"].AsInt();
                    }

                    if (item["FightGroup"] != null)
                    {
                        info.FightGroup = item["FightGroup"].AsInt();
                    }

                    if (item["Time"] != null)
                    {
                        info.Time = TimeUtil.ToServerLocalDateTime(item["Time"].AsLong());
                    }

                    if (item["Event"] != null)
                    {
                        // Event, RecordId and MirrorId arrive as comma-separated strings and are
                        // split into arrays by the string extensions.
                        info.Event = (item["Event"].AsString()).ToUintArray(',');
                    }

                    if (item["RecordId"] != null)
                    {
                        var recordStr = item["RecordId"].AsString();
                        info.RecordIds = recordStr.ToIntArray(',');
                    }

                    if (item["MirrorId"] != null)
                    {
                        var mirrorIdStr = item["MirrorId"].AsString();
                        info.MirrorIds = mirrorIdStr.ToUintArray(',');
                    }
                    if (ProjectSetting.IsRobot(info.UserId))
                    {
                        var robotDef = TopArenaDefined.GetInstance().GetRobotDefById(info.UserId);
                        if (robotDef != null)
                        {
                            info.HeadBorderId = robotDef.headBorder;
                            info.HeadImgId = robotDef.headImg;
                            info.Nickname = robotDef.name;
                            info.Level = (int)robotDef.level;
                        }
                    }
                    else
                    {
                        info.titleId = UserUtil.GetTitleId(item, "TitleId", true);
                        info.honorId = UserUtil.GetHonorId(item, "HonorId");
                    }
                    championInfos.Add(info);
                }
                // TopArenaUtil.ListOrder runs only when an array arrived. An absent array leaves
                // the list empty, and listeners are still notified.
                TopArenaUtil.ListOrder(championInfos);
            }
            DispatchChampionInfoBack(championInfos);
        }

        /// <summary>
        /// Replaces supportRecordInfos with the reply; missing fields keep their defaults.
        /// </summary>
        void OnSupportRecordSuccess(SpRpcResult result)
        {
            supportRecordInfos.Clear();
            if (result.Data != null && result.Data["Array"] != null)
            {
                SpObject[] recordArray = result.Data["Array"].ToSpObjectArray();
                if (recordArray != null)
                {
                    for (int i = 0; i < recordArray.Length; i++)
                    {
                        SpObject item = recordArray[i];
                        TopArenaSupportRecordInfo info = new TopArenaSupportRecordInfo();
                        if (item["UserId"] != null)
                        {
                            info.UserId = item["UserId"].AsUint();
                        }

                        if (item["FightGroup"] != null)
                        {
                            info.FightGroup = item["FightGroup"].AsInt();
                        }

                        if (item["Time"] != null)
                        {
                            info.Time = TimeUtil.ToServerLocalDateTime(item["Time"].AsLong());
                        }

                        supportRecordInfos.Add(info);
                    }
                }
            }
            DispatchSupportRecordBack(supportRecordInfos);
        }

        /// <summary>
        /// Each Dispatch helper invokes its event only when it has a subscriber. An exception
        /// thrown by a handler propagates to the caller and stops the caller's remaining code.
        /// </summary>
        private void DispatchPersonalDataBack()
        {
            if (OnPersonalDataBack != null)
            {
                OnPersonalDataBack();
            }
        }

        private void DispatchFightRecordDataBack(List<TopArenaFightRecordInfo> list)
        {
            if (OnFightRecordDataBack != null)
            {
                OnFightRecordDataBack(list);
            }
        }

        private void DispatchChampionInfoBack(List<TopArenaChampionInfo> list)
        {
            if (OnChampInfoBack != null)
            {
                OnChampInfoBack(list);
            }
        }

        private void DispatchSupportRecordBack(List<TopArenaSupportRecordInfo> list)
        {
            if (OnSupportRecordBack != null)
            {
                OnSupportRecordBack(list);
            }
        }

        private void DispatchSupportSuccess(int fightGroup, uint userId, int supportNum)
        {
            if (OnSupportSuccess != null)
            {
                OnSupportSuccess(fightGroup, userId, supportNum);
            }
        }

        private void DispatchFightGroupSupportBack(TopArenaFightGroupSupportInfo info)
        {
            if (OnFightGroupSupportBack != null)
            {
                OnFightGroupSupportBack(info);
            }
        }

        private void DispatchGetRewardBack()
        {
            if (OnRewardSuccess != null)
            {
                OnRewardSuccess();
            }
        }

        private void DispatchJoinPvpFight()
        {
            if (OnJoinPvpFight != null)
            {
                OnJoinPvpFight();
            }
        }

        private void DispatchJoinPvpFightError()
        {
            if (OnJoinPvpFightError != null)
            {
                OnJoinPvpFightError();
            }
        }

        private void DispatchOnRefreshFreeTimes()
        {
            if (OnRefreshFreeTimes != null)
            {
                OnRefreshFreeTimes();
            }
        }

        private void DispatchOnTime(int time)
        {
            if (OnTime != null)
            {
                OnTime(time);
            }
        }

        private void DispatchOnSaveFormation()
        {
            if (OnFormationSave != null)
            {
                OnFormationSave();
            }
        }

        private void DispatchLikeRecordBack()
        {
            if (OnLikeRecordBack != null)
            {
                OnLikeRecordBack();
            }
        }

        private void DispatchLikeCuccess(int idx_fight)
        {
            if (OnLikeSuccess != null)
            {
                OnLikeSuccess(idx_fight);
            }
        }

        private void DispatchClearFightCDSuccess()
        {
            if (OnClearFightCDSuccess != null)
            {
                OnClearFightCDSuccess();
            }
        }
        #endregion

        /// <summary>
        /// Writes a hero into a slot, shifting defence slots by 18, the first index of teams 3 to
        /// 5. Example: defence index 2 writes slot 20, the third position of team 3.
        /// </summary>
        public void SetTempHeroListInfo(HeroInfo info, int index, bool isDefend)
        {
            index = isDefend ? (index + Hour18) : index;
            tempHeroList[index] = info;
        }

        /// <summary>
        /// Pet counterpart of the hero setter: defence pets are shifted by 3, so defence index 1
        /// writes pet slot 4.
        /// </summary>
        public void SetTempPetListInfo(PetNewInfo info, int index, bool isDefend)
        {
            index = isDefend ? (index + 3) : index;
            tempPetInfo[index] = info;
        }

        /// <summary>
        /// Set by ShowPetSettingPanel. It selects which half of the pet slots IsSelectPet checks
        /// and which formations GetRealTimeFightPower sums.
        /// </summary>
        private bool _isSetPetDefence = false;
        public bool IsSetPetDefence
        {
            get { return _isSetPetDefence; }
        }

        /// <summary>
        /// Finds the team index of a formation type. Example: 38 sits at index 4, giving heroOffset
        /// 24 and petOffset 4. Returns false with zero offsets when the type is not listed.
        /// </summary>
        private bool GetFightWayOffset(int fightWayType, out int heroOffset, out int petOffset)
        {
            heroOffset = 0;
            petOffset = 0;
            var result = false;

            for (int i = 0; i < formationIds.Length; i++)
            {
                if (formationIds[i] == fightWayType)
                {
                    heroOffset = i * TopArenaHandler.MaxFightUser;
                    petOffset = i;
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// 该物体是否被选择
        /// </summary>
        public bool IsSelectPet(PetNewInfo petNewInfo)
        {
            // Compares references against the three pet slots of the half chosen by
            // _isSetPetDefence.
            for (int i = 0; i < 3; i++)
            {
                int index = _isSetPetDefence ? i + 3 : i;
                if (tempPetInfo[index] == petNewInfo)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetHeroInfoIndex(HeroInfo heroInfo, bool isDefend)
        {
            // Searches 18 slots of the chosen half and returns the absolute slot index, or -1 when
            // the hero is not placed.
            for (int i = 0; i < Hour18; i++)
            {
                int index = isDefend ? (i + Hour18) : i;
                if (tempHeroList[index] == heroInfo)
                {
                    return index;
                }
            }
            return -1;
        }

        public void ClearTempHeros(int fightWayType)
        {
            int heroOffset, petOffset;
            // Unknown types change nothing. A known type has its six hero slots and its pet slot
            // emptied.
            if (!GetFightWayOffset(fightWayType, out heroOffset, out petOffset))
            {
                return;
            }
            for (int i = 0; i < 6; i++)
            {
                tempHeroList[i + heroOffset] = null;
            }
            tempPetInfo[petOffset] = null;
        }

        public int GetFreePetIndex(bool isDefend)
        {
            // Returns the first empty pet slot of the chosen half as an absolute index, or -1 when
            // all three are filled.
            int index = 0;
            if (isDefend)
            {
                index = index + 3;
            }
            for (int i = 0; i < 3; i++)
            {
                if (tempPetInfo[i + index] == null)
                {
                    return i + index;
                }
            }
            return -1;
        }

        /// <summary>
        /// 加载侠士列表主要是根据 fightWayType类型展示阵型
        /// </summary>
        public void LoadHeroList(int fightWayType, FightSettingInfo info)
        {
            // Fills one team's slots from a saved formation, starting from a cleared team. Cell
            // indexes are converted back to UI positions, and a negative result goes to position
            // 0. Only the first pet is loaded.
            ClearTempHeros(fightWayType);
            int heroOffset = 0;
            int petOffset = 0;
            if (!GetFightWayOffset(fightWayType, out heroOffset, out petOffset))
            {
                return;
            }
            if (info != null)
            {
                for (int i = 0; i < info.list.Count; i++)
                {
                    int uIindex = UnitFightPlace.GetUIIndexByCellIndex(info.list[i].cellIndex);
                    if (uIindex < 0)
                    {
                        uIindex = 0;
                    }
                    var hero = HeroManager.GetInfoByUid(info.list[i].uid);
                    // Heroes with a nonzero fetter value are not placed, and their entries in the
                    // passed formation are zeroed in place, so the caller's object changes as
                    // well.
                    if (hero != null && HotHeroInfo.GetHeroFetters(hero) != 0)
                    {
                        info.list[i].uid = 0;
                        info.list[i].unitId = 0;
                    }
                    else
                    {
                        tempHeroList[uIindex + heroOffset] = hero;
                    }

                }

                if (info.petList.Count > 0 && info.petList[0] != null)
                {
                    tempPetInfo[petOffset] = PetNewManager.GetPetInfoByUid(info.petList[0].uid);
                }
            }
        }

        /// <summary>
        /// Sums the handler's current power for the three defence or the three attack formations,
        /// following the mode last set by ShowPetSettingPanel.
        /// </summary>
        public int GetRealTimeFightPower()
        {
            var power = 0;
            if (_isSetPetDefence)
            {
                power += FightManager.formationHandler.GetFightPower((int)FormationType.TopAlenaDefend1);
                power += FightManager.formationHandler.GetFightPower((int)FormationType.TopAlenaDefend2);
                power += FightManager.formationHandler.GetFightPower((int)FormationType.TopAlenaDefend3);
            }
            else
            {
                power += FightManager.formationHandler.GetFightPower((int)FormationType.TopAlenaAttack1);
                power += FightManager.formationHandler.GetFightPower((int)FormationType.TopAlenaAttack2);
                power += FightManager.formationHandler.GetFightPower((int)FormationType.TopAlenaAttack3);
            }
            return power;
        }


        /// <summary>
        /// True when any listed known team has all six hero slots empty; unlisted types are logged
        /// and skipped. Example: team 1 with one hero in slot 8 does not count as empty.
        /// </summary>
        public bool CheckEmptyRow(int[] FightWayTypes)
        {
            foreach (var fightWayType in FightWayTypes)
            {
                int heroOffset, petOffset;
                if (!GetFightWayOffset(fightWayType, out heroOffset, out petOffset))
                {
                    Debug.LogError("该方法不处理 这种战斗方式");
                    continue;
                }

                var infos = tempHeroList;
                var result = true;
                for (int i = 0; i < MaxFightUser; i++)
                {
                    var index = heroOffset + i;
                    if (infos[index] != null)
                    {
                        result = false;
                        break;
                    }
                }
                if (result)
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Chooses defence or attack mode from isSaveMode and stores it in _isSetPetDefence before
        /// checking the teams. The flag therefore changes even when the panel is refused because a
        /// team has no hero.
        /// </summary>
        public void ShowPetSettingPanel(FightParam fightParam)
        {
            int[] FightWayTypes;
            if (fightParam.isSaveMode)
            {
                _isSetPetDefence = true;
                //防守阵容
                FightWayTypes = new int[] { (int)FormationType.TopAlenaDefend1, (int)FormationType.TopAlenaDefend2, (int)FormationType.TopAlenaDefend3 };
            }
            else
            {
                _isSetPetDefence = false;
                FightWayTypes = new int[] { (int)FormationType.TopAlenaAttack1, (int)FormationType.TopAlenaAttack2, (int)FormationType.TopAlenaAttack3 };
            }

            if (CheckEmptyRow(FightWayTypes))
            {
                UIManager.ShowFloatTips(string.Format("请每队先至少设置一个英雄再设置宠物！"), 1);
                return;
            }
            UIManager.ShowModule(HotfixUIModuleName.TopPetFightSettingPanel, fightParam);


        }

        /// <summary>
        /// Queue entry for a defence request: one user and the formation types fetched together.
        /// The array is kept as passed, so a caller that reuses it would change the queued request.
        /// </summary>
        public class ReqDefenceInfo
        {
            public uint userId;
            public int[] fightWayType;

            public ReqDefenceInfo(uint userId, params int[] fightWayType)
            {
                this.userId = userId;
                this.fightWayType = fightWayType;
            }
        }
    }
}
