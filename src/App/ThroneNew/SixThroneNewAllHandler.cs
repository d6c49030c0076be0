/*
 * A client-side controller for the six-throne event, built on BaseSixThroneHandler. Init copies
 * settings from HotProjectDefined and picks the current time window from SixThroneTimeDefined.
 * When the feature is unlocked and the clock is inside that window, it requests the server list
 * and init data. Otherwise it waits on level-up or the daily time reset and runs Init again. The
 * other Req* methods each send one socket command, parse the reply into shared fields such as
 * _matchPos, score, fightLogs and selfRankData, then raise the matching Dispatch* event. Clear
 * removes the listeners that Init adds.
 */
namespace Dalnoro.App.ThroneNew
{
    using Qingame.Sproto;
    using System;
    using System.Collections.Generic;
    using Dalnoro.Defined;
    using Dalnoro.Enums;
    using Dalnoro.App.Arena;
    using Dalnoro.App.Report;
    using Dalnoro.App.Net;
    using Dalnoro.App.Property;
    using Dalnoro.App.Scene;
    using Dalnoro.App.ThreeThrone;
    using Dalnoro.App.TimeDate;
    using Dalnoro.App.User;
    using Dalnoro.App.Fight;
    using Dalnoro.Hotfix;
    using Dalnoro.App.UI;

    public class SixThroneNewAllHandler : BaseSixThroneHandler
    {
        /// <summary>
        /// isTimeReset is passed through to GetCurrentDef. Init can run many times (level-up, daily
        /// reset), so each listener is removed before it may be added again. This keeps handlers
        /// from stacking.
        /// </summary>
        public void Init(bool isTimeReset = false)
        {
            this.fightCd = HotProjectDefined.SixThrone_challengeCd;
            this.maxFightTime = HotProjectDefined.SixThrone_maxChallengeTimes;
            this.dailyStartTime = HotProjectDefined.SixThrone_daliyStartTIme;
            this.dailyEndTime = HotProjectDefined.SixThrone_dailyEndTime;
            this.likedAwardId = HotProjectDefined.SixThrone_likedAwardId;
            this.historyNum = HotProjectDefined.SixThrone_historyNum;
            this.throneLevel = HotProjectDefined.SixThrone_throneLevel;
            this.roleModel = HotProjectDefined.SixThrone_roleModel;
            this.autoRefresh = HotProjectDefined.SixThrone_autoRefreshTime;
            this.manuelRefreshCd = HotProjectDefined.SixThrone_manualRefreshCd;

            Throne_historyNum = HotProjectDefined.SixThrone_historyNum;
            Throne_roleModel = HotProjectDefined.SixThrone_roleModel;
            Throne_likedAwardId = HotProjectDefined.SixThrone_likedAwardId;
            Throne_throneLevel = HotProjectDefined.SixThrone_throneLevel;
            Throne_RefreshCdAward = HotProjectDefined.SixThrone_RefreshCdAward;
            Throne_maxchallengeCd = HotProjectDefined.SixThrone_maxchallengeCd;
            Throne_robotId = HotProjectDefined.SixThrone_robotId;
            Throne_protectTime = HotProjectDefined.SixThrone_protectTime;

            // Six power limits go in fixed slot order 0..5, one per HotProjectDefined setting.
            fightPowerLimit = new uint[6];
            fightPowerLimit[0] = HotProjectDefined.SixThrone_YaoPowerLimit;
            fightPowerLimit[1] = HotProjectDefined.SixThrone_MoPowerLimit;
            fightPowerLimit[2] = HotProjectDefined.SixThrone_GuiPowerLimit;
            fightPowerLimit[3] = HotProjectDefined.SixThrone_GuaiPowerLimit;
            fightPowerLimit[4] = HotProjectDefined.SixThrone_ShenPowerLimit;
            fightPowerLimit[5] = HotProjectDefined.SixThrone_ChanPowerLimit;

            // When no window is found, all four times become DateTime.MinValue. Any current time
            // is then past _showEndTime, so GetState reports its final state.
            SixThroneTimeDefintion def = GetCurrentDef(isTimeReset);
            if (def != null)
            {
                _startTime = def.startTime;
                _fightEndTime = def.fightEndTime;
                _showEndTime = def.showEndTime;
                _fightStartTime = _startTime;
            }
            else
            {

                _startTime = DateTime.MinValue;
                _fightEndTime = DateTime.MinValue;
                _showEndTime = DateTime.MinValue;
                _fightStartTime = DateTime.MinValue;

            }
            matchRankType = (uint)FightRankingType.SIX_THRONE;
            RankType = (uint)FightRankingType.SIX_THRONE_SERVER;
            helpTextId = "SixThrone";


            fightWayTypes = new int[] { 84, 85, 86, 87, 88, 89 };

            UserManager.OnLevelUpgrade -= OnLevelUp;
            TimeManager.RemoveTimeResetListener(OnTimeReset);
            SocketConnection.RemoveCommandListener("c2256", OnRankChangePush);
            // The c2256 push handler is removed and then added again. A repeated Init therefore
            // leaves exactly one subscription.
            SocketConnection.AddCommandListener("c2256", OnRankChangePush);

            DateTime curTime = TimeManager.GetServerLocalDateTime();

            // The rank log is fetched once the first configured window has started, even if the
            // current window is closed. This lets GetRankTimeByGroupType read past results.
            if (SixThroneTimeDefined.GetInstance().list.Count > 0 && SixThroneTimeDefined.GetInstance().list[0].startTime <= curTime && LevelOpenVerify.IsOpen(FuncFixedId.Throne_Six, false))
            {
                ReqRankLogData();
            }
            // _startTime and _showEndTime must be set above before this test, because
            // VerifyServerStartTime also reads _startTime.
            if (LevelOpenVerify.IsOpen(FuncFixedId.Throne_Six, false) == true &&
                curTime >= _startTime &&
                curTime <= _showEndTime &&
                VerifyServerStartTime() == true)
            {
                ReqServerList();
                ReqInit();
            }
            else
            {
                // A level-up hook is needed only while the function is still locked. The
                // time-reset hook is added in either case, so the next zero-hour reset rechecks
                // the window.
                if (LevelOpenVerify.IsOpen(FuncFixedId.Throne_Six, false) == false)
                {
                    UserManager.OnLevelUpgrade += OnLevelUp;
                }
                TimeManager.AddTimeResetListener(OnTimeReset);
            }



        }

        void OnTimeReset(TimeResetType timeResetTime)
        {
            // Only the Zero reset type triggers Init. Passing true lets GetCurrentDef look past
            // midnight when the reset fires at 23:xx.
            if ((byte)timeResetTime == (byte)TimeResetType.Zero)
            {
                Init(true);
            }
        }
        void OnLevelUp(uint arg1, uint arg2)
        {
            // The handler unsubscribes itself first. If the function is still locked, Init will
            // subscribe it again.
            UserManager.OnLevelUpgrade -= OnLevelUp;
            Init();
        }
        /// <summary>
        /// Returns the first window that is not yet over. That is the first one where curTime is at
        /// or before startTime (upcoming) or at or before showEndTime (running). If every window
        /// has passed, the last one is returned. It returns null only when the list is empty.
        /// </summary>
        public static SixThroneTimeDefintion GetCurrentDef(bool isTimeReset)
        {

            List<SixThroneTimeDefintion> timeDefs = SixThroneTimeDefined.GetInstance().list;
            DateTime curTime = TimeManager.GetServerLocalDateTime();
            // During a reset at 23:xx, the clock is moved to one second past the next midnight.
            // For example, 23:59:58 on day D becomes 00:00:01 on D+1, so a window that ends at
            // midnight is not picked again.
            if (curTime.Hour == 23 && isTimeReset == true)
            {
                var temp = new DateTime(curTime.Year, curTime.Month, curTime.Day);
                temp = temp.AddDays(1);
                curTime = temp.AddSeconds(1);
            }

            SixThroneTimeDefintion def = null;
            for (int i = 0; i < timeDefs.Count; i++)
            {
                def = timeDefs[i];
                if (curTime <= def.startTime)
                {
                    return def;
                }
                else if (curTime <= def.showEndTime)
                {
                    return def;
                }
            }
            return def;
        }
        /// <summary>
        /// Matches def by id and returns the entry after it in list order. Returns null when def is
        /// the last entry or is not found (index −1).
        /// </summary>
        public static SixThroneTimeDefintion GetNextDef(SixThroneTimeDefintion def)
        {
            int index = SixThroneTimeDefined.GetInstance().list.FindIndex(p =>
            {
                return p.id == def.id;
            });
            if (index >= 0 && SixThroneTimeDefined.GetInstance().list.Count > (index + 1))
            {
                return SixThroneTimeDefined.GetInstance().list[index + 1];
            }
            return null;
        }

        /// <summary>
        /// Maps a group type to a (pos, rank) pair in groups of three from AreaType.TwoX. For
        /// example, groupType = TwoX + 4 gives index 4, so pos = 2 and rank = 2. The result is that
        /// record's times, or 0 when no record matches.
        /// </summary>
        public int GetRankTimeByGroupType(int groupType)
        {
            int index = groupType - (int)AreaType.TwoX;
            int pos = index / 3 + 1;
            int rank = index % 3 + 1;

            // ReqRankLogData fills pos and rank from each record's Pos and Rank fields.
            SelfRankLogData data = selfRankData.Find(p => p.pos == pos && p.rank == rank);
            if (data == null)
            {
                return 0;
            }
            return data.times;
        }
        /// <summary>
        /// Looks up the six-throne award list for pos, cast to uint, in ThreeThroneDefined's
        /// sixRankAwardDic.
        /// </summary>
        public override List<ThreeThroneRankAwardDefintion> GetRankAward(int pos)
        {
            return ThreeThroneDefined.GetInstance().sixRankAwardDic[(uint)pos];
        }




        /// <summary>
        /// Undoes what Init registers (level-up, c2256 push, time reset) and drops the cached rank
        /// log.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            selfRankData.Clear();

            UserManager.OnLevelUpgrade -= OnLevelUp;
            SocketConnection.RemoveCommandListener("c2256", OnRankChangePush);

            TimeManager.RemoveTimeResetListener(OnTimeReset);
        }

        private void OnRankChangePush(SpRpcResult obj)
        {
            ParseRankChange(obj);
        }

        /// <summary>
        /// The checks go from latest to earliest, so each boundary wins over the ones before it. At
        /// or after _showEndTime the result is 5. At or after _fightEndTime it is IN_SHOW. At or
        /// after _startTime it is IN_OPEN. Otherwise it is CLOSED.
        /// </summary>
        public override int GetState()
        {
            DateTime curTime = TimeManager.GetServerLocalDateTime();
            if (curTime >= _showEndTime)
            {
                return 5;
            }
            else if (curTime >= _fightEndTime)
            {
                return (int)ThreeThroneOpenState.IN_SHOW;
            }
            else if (curTime >= _startTime)
            {
                return (int)ThreeThroneOpenState.IN_OPEN;
            }
            return (int)ThreeThroneOpenState.CLOSED;
        }

        /// <summary>
        /// Returns false when there is no window or when the server opened too late for the current
        /// one. When isShowTips is true, a float tip explains why.
        /// </summary>
        public override bool VerifyServerStartTime(bool isShowTips = false)
        {
            FuncOpenTipsDefinition def = FuncOpenTipsDefined.GetInstance().GetDefinition(201);

            // GetCurrentDef returns null only for an empty window list. After that, the window it
            // returns is the one the server-days rule is checked against.
            SixThroneTimeDefintion ammoDef = GetCurrentDef(false);
            if (ammoDef == null)
            {
                if (isShowTips == true)
                {
                    UIManager.ShowFloatTips("没有进行中的六界王座");
                }
                return false;
            }

            if (def != null)
            {
                int serverTime = 0;
                // Only the first value of the SERVER_DAYS condition is used. It is added as
                // seconds to the server open time.
                foreach (var d in def.openDict)
                {
                    if (d.Key == (byte)LevelOpenCondition.DATE_COND)
                    {
                        _ = d.Value[0];
                    }
                    if (d.Key == (byte)LevelOpenCondition.SERVER_DAYS)
                    {
                        serverTime = d.Value[0];
                    }
                }

                DateTime time = TimeManager.openServerDateTime.AddSeconds(serverTime);

                // When the server-day requirement is set and is met only after this window starts,
                // the window is refused. The tip names the next window's start time if there is a
                // next window.
                if (serverTime > 0 && time > ammoDef.startTime)
                {

                    if (isShowTips == true)
                    {
                        SixThroneTimeDefintion nextDef = GetNextDef(ammoDef);
                        if (nextDef != null)
                        {
                            UIManager.ShowFloatTips(string.Format(LangDefined.GetText("六界王座将于{0}开启"), nextDef.startTime));
                        }
                        else
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("六界王座还未开启"));
                        }
                    }
                    return false;
                }
            }
            // This separate check compares the raw server open time with the _startTime that Init
            // stored.
            if (TimeManager.openServerDateTime > _startTime)
            {
                if (isShowTips == true)
                {
                    UIManager.ShowFloatTips("开服晚于六界王座开始时间,无法参加");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the server for opponents at throne position type, with isRefresh passed as Type.
        /// Nothing is sent when the player already holds rank 1 at that same position.
        /// </summary>
        public override void ReqMatchThrone(uint type, int isRefresh)
        {
            targetDrity = false;
            if (_rank == 1 && _matchPos == type)
                return;

            Action<SpRpcResult> success = (result) =>
            {
                // Switching position resets the rank and zeroes every score slot except index
                // _matchPos − 1. For example, type 3 keeps score[2] and clears the rest, and a
                // rank-change event is raised.
                if (_matchPos != type)
                {
                    _rank = 0;
                    _matchPos = type;

                    for (int i = 0; i < score.Length; i++)
                    {
                        if (i != (_matchPos - 1))
                        {
                            score[i] = 0;
                        }
                    }
                    DispatchRankChange();
                }
                matchTemp.Clear();
                ParseMatchInfo(result);
                DispatchMatchPlayer();
            };
            SocketConnection.SendAsyncDiscRetry("c4452", new SpTable(
                "Type", isRefresh,
                "Pos", type
            ), success);
        }

        /// <summary>
        /// The reply is parsed against the current _matchPos, so it reflects whichever position
        /// ReqMatchThrone last selected.
        /// </summary>
        public override void ReqSelfFightLog()
        {
            Action<SpRpcResult> success = (result) =>
            {
                selfFightLog.Clear();
                ParseFightLogByProto(_matchPos, result, selfFightLog);
                DispatchReqSelfFightLogBack();
            };
            SocketConnection.SendAsyncDiscRetry("c4453", null, success);
        }


        public override void ReqInit()
        {
            Req_InitInfo();
        }

        public override void ReqEnterFight(uint roleId, bool isSkipFight = false)
        {
            // Fights are only sent during the open phase. isReqFighting is cleared when the
            // request completes, on success or failure.
            if (GetState() != (int)ThreeThroneOpenState.IN_OPEN)
            {
                return;
            }
            // PropertyManager.OpenGet and AddLookFight are set up before sending. The fail path
            // undoes both, and the skip path also removes the look-fight.
            isReqFighting = true;
            PropertyManager.OpenGet();
            FightManager.AddLookFight();
            Action<SpRpcResult> success = (result) =>
            {
                // ParseEnterFightByProto decides whether this fight is a view-only one, and that
                // flag is passed to both GetFightSceneInfo and DispatchEnterFight.
                bool isLook = false; 
                isLook = ParseEnterFightByProto(result, isLook);
                SceneFightInfo fightInfo = GetFightSceneInfo(isSkipFight, isLook);
                fightInfo.fightWayType = fightWayTypes[0];
                fightInfo.annulus = 1;
                CutFightTime();
                SetSelfAndDropInfo();

                // When an opponent is known but there are no drops, the result screen still gets
                // an opponent record. It carries score −1 and offset 0.
                if (fightOtherInfo != null && resultTemp.drops.Count == 0)
                {
                    resultTemp.otherInfo = new ArenaRecordInfo()
                    {
                        nickName = fightOtherInfo.nickName,
                        headImgId = fightOtherInfo.headId,
                        headBorder = fightOtherInfo.headBorderId,
                        headPath = fightOtherInfo.headPath,
                        score = -1,
                        offsetScore = 0
                    };

                }

                // Skipping the fight goes straight to the result panel and closes both setup
                // panels. Otherwise the fight scene is played.
                if (isSkipFight == true)
                {
                    HotAdventureResultPanel.SetTempAnnulus(fightInfo);
                    FightManager.RemoveLookFight();
                    UIManager.ShowModule(HotfixUIModuleName.AdventureResultPanel, resultTemp);
                    UIManager.HideModule(HotfixUIModuleName.FightSettingPanel2, true);
                    UIManager.HideModule(HotfixUIModuleName.ThroneArenaFormationPanel, true);
                }
                else
                {
                    FightManager.LookFight(fightInfo);
                }

                DispatchEnterFight((int)roleId, isLook);
                isReqFighting = false;
                // The two ignored error codes were registered just before sending. They are
                // removed in both callbacks so they do not stay ignored for later requests.
                SocketConnection.RemoveIgnoreError((int)FightErroCode.Result);
                SocketConnection.RemoveIgnoreError(1848);

            };
            Action<SpRpcResult> fail = (result) =>
            {
                isReqFighting = false;
                FightManager.RemoveLookFight();
                PropertyManager.Clear();
                SocketConnection.RemoveIgnoreError((int)FightErroCode.Result);
                SocketConnection.RemoveIgnoreError(1848);
                // A FightErroCode.Result error raises DispatchEnterFightErro for this role. Error
                // 1848 shows a localized tip instead.
                if (result.Error == (int)FightErroCode.Result)
                {
                    DispatchEnterFightErro((int)roleId);
                }
                else if (result.Error == 1848)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("不满足挑战条件"));
                }
            };
            // These codes are added before the send so that the fail callback, not the generic
            // error handling, deals with them.
            SocketConnection.AddIgnoreError(1848);
            SocketConnection.AddIgnoreError((int)FightErroCode.Result);
            SocketConnection.SendAsyncDiscRetry("c4406", new SpTable(
                "UserId", roleId,
                "Pos", _matchPos), success, fail);
        }

        public override void ReqGood(uint pos)
        {
            SpTable request = new SpTable("Pos", pos);
            Action<SpRpcResult> success = (result) =>
            {
                // The like count is raised locally when the server acknowledges, without reloading
                // the data for that position.
                GetData((int)pos).like++;
                DispatchReqGoodBack(pos);
            };
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4407", request, success);
        }

        /// <summary>
        /// When OldThroneAdropter.All_Six_UseOld is set, the old handler takes the whole request.
        /// Otherwise the request is sent only while the event is open and fight attempts are below
        /// maxFightTime.
        /// </summary>
        public override void ReqRefreshCd(int times = 1)
        {
            if (OldThroneAdropter.All_Six_UseOld == true)
            {
                OldThroneAdropter.ReqRefreshCdAllSixThroneOld(this);
                return;
            }

            if (GetState() != (int)ThreeThroneOpenState.IN_OPEN)
            {
                return;
            }

            if (GetLeftFightTime() >= maxFightTime)
            {
                return;
            }
            Action<SpRpcResult> success = (sp) =>
            {
                GetCdShow();
                // Each refreshed cooldown moves the last fight time back by one fightCd. For
                // example, times = 2 with fightCd = 600 moves it back 1200 seconds. If that fills
                // the attempts, the timer is cleared and fightTime is capped at maxFightTime.
                _lastFightTime = _lastFightTime.AddSeconds(-times * fightCd);
                if (GetLeftFightTime() >= maxFightTime)
                {
                    _lastFightTime = DateTime.MinValue;
                    fightTime = (int)maxFightTime;
                }
                DispatchRefreshCd(times);
            };
            SocketConnection.SendDiscRetry("c4408", new SpTable(
           "Times", times
           ), success);
        }
        public override void ReqServerList()
        {
            Action<SpRpcResult> success = (result) =>
            {
                // selfServerData is reset before parsing, so an empty reply leaves it null.
                selfServerData = null;
                if (result.Data != null)
                {
                    PraseServerList(result);
                }
                DispatchListBack();
            };
            SocketConnection.SendAsyncDiscRetry("c4401", null, success);
        }
        public override void ReqDraw()
        {
            Action<SpRpcResult> success = (result) =>
            {
                // Marks the draw on selfServerData, which is filled by PraseServerList in
                // ReqServerList.
                selfServerData._isDraw = true;
                DispatchDrawComplete();
            };
            SocketConnection.SendAsyncDiscRetry("c4402", null, success);
        }
        public override void ReqFightLog(uint pos)
        {
            Action<SpRpcResult> success = (result) =>
            {
                // Each position keeps one list that is reused. It is cleared when present and
                // created when missing or null, so views holding the list see the new entries.
                if (fightLogs.ContainsKey(pos) && fightLogs[pos] != null)
                {
                    fightLogs[pos].Clear();
                }
                else
                {
                    fightLogs[pos] = new List<ThroneFightLogData>();
                }

                List<ThroneFightLogData> logs = fightLogs[pos];
                ParseFightLogByProto(pos, result, logs);
                DispatchReqFightLog();
            };
            SocketConnection.SendAsyncDiscRetry("c4403", new SpTable(
            "Pos", pos
      ), success);
        }

        /// <summary>
        /// Requests a page of history for one throne: up to Count entries starting at startId. It
        /// uses SendAsync rather than the DiscRetry variant used by the other requests.
        /// </summary>
        public override void ReqThroneCurHistory(uint throneId, uint startId, uint Count)
        {
            Action<SpRpcResult> success = (result) =>
            {
                ParseThroneHistoryByProto(throneId, result);
                DispatchReqHistoryBack();
            };
            SocketConnection.SendAsync("c4404", new SpTable(
            "Pos", throneId,
            "StartId", startId,
            "Count", Count
      ), success);
        }

        public override void ReqThroneAllHistory()
        {
            Action<SpRpcResult> success = (result) =>
            {
                ParseAllHistoryByProto(result);
                DispatchReqAllHistoryBack();
            };
            SocketConnection.SendAsyncDiscRetry("c4405", null, success);
        }

        void ReqRankLogData()
        {
            Action<SpRpcResult> success = (sp) =>
            {
                // Each reply replaces the whole list. Records without Times are skipped, and
                // missing Pos or Rank fields stay at the SelfRankLogData default.
                selfRankData.Clear();
                if (sp.Data != null)
                {
                    SpObject[] objs = sp.Data.ToArray();
                    if (objs != null)
                    {
                        foreach (var logObj in objs)
                        {
                            if (logObj["Times"] != null)
                            {
                                SelfRankLogData data = new SelfRankLogData();
                                data.times = logObj["Times"].AsInt();
                                if (logObj["Pos"] != null)
                                    data.pos = logObj["Pos"].AsInt();
                                if (logObj["Rank"] != null)
                                    data.rank = logObj["Rank"].AsInt();
                                selfRankData.Add(data);
                            }
                        }
                    }
                }
            };
            SocketConnection.SendAsyncDiscRetry("c4425", null, success);
        }


        void Req_InitInfo()
        {
            Action<SpRpcResult> success = (result) =>
            {
                // _initTime is stamped on every reply, even an empty one. Both parsers run only
                // when Data is present, and the init-back event is always raised.
                _initTime = TimeManager.GetServerLocalDateTime();
                if (result.Data != null)
                {
                    ParseInitProto(result);
                    SixPaseInitProto(result);
                }

                DispatchOnInitDataBack();
            };
            SocketConnection.SendAsyncDiscRetry("c4400", null, success);


        }
        /// <summary>
        /// Filled by ReqRankLogData, read by GetRankTimeByGroupType and emptied by Clear.
        /// </summary>
        public List<SelfRankLogData> selfRankData = new List<SelfRankLogData>();
    }
}
