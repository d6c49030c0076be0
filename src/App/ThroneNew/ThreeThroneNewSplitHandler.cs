/*
 * Runs the cross-server edition of the three-seat throne activity. Init copies the Throne2 config
 * into base-class fields and builds the current 14-day cycle window. If the feature is open, the
 * server is in a configured group and the time falls inside the window, it requests the server
 * list and the init data. It registers a level-up listener until the feature opens, a daily
 * zero-reset listener that reruns Init, and a rank-change push handler; Clear removes all three.
 * Each Req method sends one command, parses the reply with base-class parsers into shared state
 * such as _matchPos, _rank, _lastFightTime and selfServerData, then dispatches an event.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Net;
using Dalnoro.Utils;
using Qingame.Utils;

namespace Dalnoro.App.ThroneNew
{
    /// <summary>
    /// 玄天王座 跨服版
    /// </summary>
    public partial class ThreeThroneNewSplitHandler : BaseThreeThroneNewHandler
    {
        /// <summary>
        /// Init can run many times, from OnTimeReset and OnLevelUp as well as from outside. Each
        /// listener is removed before it is added again, so repeated calls do not stack handlers.
        /// </summary>
        public void Init(bool isTimeReset = false)
        {
            fightCd = HotProjectDefined.Throne2_challengeCd;
            maxFightTime = HotProjectDefined.Thorne2_maxChallengeTimes;
            dailyStartTime = HotProjectDefined.Throne2_daliyStartTIme;
            dailyEndTime = HotProjectDefined.Throne2_dailyEndTime;
            likedAwardId = HotProjectDefined.Throne2_likedAwardId;
            historyNum = HotProjectDefined.Throne2_historyNum;
            throneLevel = HotProjectDefined.Throne2_throneLevel;
            roleModel = HotProjectDefined.Throne2_roleModel;
            autoRefresh = HotProjectDefined.Throne2_autoRefreshTime;
            manuelRefreshCd = HotProjectDefined.Throne2_manualRefreshCd;

            // The Throne_-prefixed fields get the same config values as the plain fields above for
            // history count, role model, liked award and throne level.
            Throne_historyNum = HotProjectDefined.Throne2_historyNum;
            Throne_roleModel = HotProjectDefined.Throne2_roleModel;
            Throne_likedAwardId = HotProjectDefined.Throne2_likedAwardId;
            Throne_throneLevel = HotProjectDefined.Throne2_throneLevel;

            Throne_RefreshCdAward = HotProjectDefined.Throne2_RefreshCdAward;
            Throne_maxchallengeCd = HotProjectDefined.Throne2_maxchallengeCd;
            Throne_robotId = HotProjectDefined.Throne2_robotId;
            Throne_protectTime = HotProjectDefined.Throne2_protectTime;

            Throne_yuqingLimit = HotProjectDefined.Throne2_yuqingLimit;
            Throne_shangqingLimit = HotProjectDefined.Throne2_shangqingLimit;
            Throne_taiqingLimit = HotProjectDefined.Throne2_taiqingLimit;

            // This must run before the date check below, because it sets _startTime and
            // _showEndTime. Its returned state is discarded here.
            GetStateByConfig(isTimeReset);
            matchRankType = 50;
            RankType = 41;
            helpTextId = "ThreeThroneArea";
            // There is one fight-way array per seat: seats A and B hold three values each and seat
            // C a single value. They are looked up by _matchPos when SetFightWayType runs.
            FightWayType_A_YuQin = new int[] { 72, 73, 74 };
            FightWayType_B_ShangQin = new int[] { 75, 76, 77 };
            FightWayType_C_TaiQin = 78;

            UserManager.OnLevelUpgrade -= OnLevelUp;
            TimeManager.RemoveTimeResetListener(OnTimeReset);
            SocketConnection.RemoveCommandListener("c2255", OnRankChangePush);
            SocketConnection.AddCommandListener("c2255", OnRankChangePush);
            DateTime dt = TimeManager.GetServerLocalDateTime();
            // While the feature is locked, nothing is requested; OnLevelUp waits and reruns Init
            // after an upgrade.
            if (LevelOpenVerify.IsOpen(FuncFixedId.ThreeThrone))
            {
                // Data is requested only from cycle start through the end of the display period,
                // and only if VerifyServerStartTime passes. That check reads the _startTime just
                // computed.
                if (dt >= _startTime && dt <= _showEndTime && VerifyServerStartTime())
                {
                    ReqServerList();
                    ReqInit();
                }
            }
            else
            {
                UserManager.OnLevelUpgrade += OnLevelUp;
            }
            TimeManager.AddTimeResetListener(OnTimeReset);
        }

        /// <summary>
        /// Only the Zero reset rebuilds state, by calling Init with isTimeReset left false.
        /// </summary>
        private void OnTimeReset(TimeResetType timeResetTime)
        {
            if (timeResetTime == TimeResetType.Zero)
            {
                Init();
            }
        }

        /// <summary>
        /// The handler unsubscribes itself before Init, so it runs once per lock. Init subscribes
        /// it again if the feature is still locked.
        /// </summary>
        private void OnLevelUp(uint arg1, uint arg2)
        {
            UserManager.OnLevelUpgrade -= OnLevelUp;
            Init();
        }

        /// <summary>
        /// Finds the 14-day cycle containing now. Example: now is 20 days after the configured
        /// start, so diffWeek = 20/14 = 1. The start becomes +14d, fight start +15d, fight end +21d
        /// and show end +28d, and GetState returns 3. If now is 3 days before the configured start,
        /// the negative quotient truncates to 0 and state 0 is returned.
        /// </summary>
        public int GetStateByConfig(bool isTimeReset)
        {
            DateTime referTime = HotProjectDefined.Throne2_startTime;//区服开启时间
            DateTime cur = TimeManager.GetServerLocalDateTime();
            // Shifting 10 seconds forward makes a reset right at a cycle boundary compute the new
            // cycle.
            if (isTimeReset) cur = cur.AddSeconds(10); //零点刷新偶尔不会请求服务器时间
            // An unset start time returns 5 at once, so none of the window fields are set.
            if (referTime == DateTime.MinValue)
                return 5;
            int diffWeek = (int)((cur - referTime).TotalSeconds / (14 * 24 * 60 * 60));			//时间差（数据开启时间/2/7天求出是第几轮）
            _startTime = HotProjectDefined.Throne2_startTime.AddSeconds(diffWeek * 14 * 24 * 60 * 60);//活动开始时间+时间差得出这次的周起始时间
            _fightStartTime = _startTime.AddSeconds(1 * 24 * 60 * 60); //	报名开始时间 = 活动开始时间+ 1天
            _fightEndTime = _startTime.AddSeconds(7 * 24 * 60 * 60);//战斗时段 活动开始时间+7x24x60x60秒
            _showEndTime = _startTime.AddSeconds(14 * 24 * 60 * 60);//展示时段 开始时间 + 14天
            return GetState();
        }

        /// <summary>
        /// Returns 0 before the cycle, 2 on its first day, 3 from day 1 to day 7, 4 from day 7 to
        /// day 14, and 5 after that; this method never returns 1. Each check is a strict less-than,
        /// so exactly at _fightStartTime the state is already 3.
        /// </summary>
        public override int GetState()
        {//东八区时间
            DateTime curTime = TimeManager.GetServerLocalDateTime();
            if (curTime < _startTime)
                return 0;
            if (curTime < _fightStartTime)
                return 2;
            if (curTime < _fightEndTime)
                return 3;
            if (curTime < _showEndTime)
                return 4;
            return 5;
        }

        /// <summary>
        /// There are three rejections. The current serverId is in no serverGroup entry. The
        /// config's open delay (key 5, first value, added as seconds) put on top of
        /// openServerDateTime lands after _startTime. Or the server opened after _startTime.
        /// </summary>
        public override bool VerifyServerStartTime(bool isShowTips = false)
        {
            uint serverId = UserManager.serverId;
            bool hasTemp = false;
            // The scan stops at the first group that lists this server; isBreak carries the inner
            // break out of the outer loop.
            foreach (var def in ThreeThroneDefined.GetInstance().serverGroup)
            {
                bool isBreak = false;
                for (int i = 0; i < def.servers.Length; i++)
                {
                    if (def.servers[i] == serverId)
                    {
                        hasTemp = true;
                        isBreak = true;
                        break;
                    }
                }
                if (isBreak)
                    break;
            }
            if (!hasTemp)
            {
                if (isShowTips) UIManager.ShowFloatTips("三清王座未开启", 1);
                Debug.LogWarning("没有配置分区");
                return false;
            }
            FuncOpenTipsDefinition tipsDef = FuncOpenTipsDefined.GetInstance().GetDefinition((uint)FuncFixedId.ThreeThrone);
            if (tipsDef != null)
            {
                int openDelay = 0;
                foreach (var y in tipsDef.openDict)
                {
                    if(y.Key == 1)
                    {
                        int missionId = y.Value[0];
                    }
                    else if(y.Key == 5)
                    {
                        openDelay = y.Value[0];//天数
                    }
                }
                DateTime dt = TimeManager.openServerDateTime.AddSeconds(openDelay);//相对开服时间
                // A zero delay skips this check, leaving only the plain open-date comparison
                // below.
                if (openDelay > 0 && dt > _startTime)
                {
                    if (isShowTips) UIManager.ShowFloatTips("三清王座未开启", 1);
                    return false;
                }
            }

            if (TimeManager.openServerDateTime > _startTime)
            {
                if (isShowTips) UIManager.ShowFloatTips("三清王座未开启", 1);
                return false;
            }
            return true;
        }

        public override void Clear()
        {
            // The base state is cleared first, then the three listeners Init may have registered
            // are removed.
            base.Clear();
            UserManager.OnLevelUpgrade -= OnLevelUp;
            SocketConnection.RemoveCommandListener("c2255", OnRankChangePush);
            TimeManager.RemoveTimeResetListener(OnTimeReset);
        }

        private void OnRankChangePush(SpRpcResult obj)
        {
            ParseRankChange(obj);
        }

        /// <summary>
        /// 刷新对手
        /// </summary>
        public override void ReqMatchThrone(uint type, int isRefresh)
        {
            targetDrity = false;
            // When already holding rank 1 on this seat there is nothing to match, so no request is
            // sent. targetDrity is still reset.
            if (_rank == 1 && _matchPos == type)
                return;

            Action<SpRpcResult> callBack = delegate (SpRpcResult result)
            {
                // Switching seats resets _rank to 0 and dispatches the rank change before the
                // match-list event, so listeners see the new seat first. matchTemp is cleared so
                // the parsed opponents replace the old list.
                if (_matchPos != type)
                {
                    _rank = 0;
                    _matchPos = type;
                    DispatchRankChange();
                }
                matchTemp.Clear();
                ParseMatchInfo(result);
                DispatchMatchPlayer();
            };
            //根据类型取对手
            SocketConnection.SendAsyncDiscRetry("c4450", new SpTable
            {
                { "Type", isRefresh },
                { "Pos",type }
            }, callBack);
        }



        public override void ReqInit()
        {
            Req_InitInfo();
        }

        /// <summary>
        /// 进入战斗，场景就绪后注销
        /// </summary>
        /// <param name="roleId"></param>
        public override void ReqEnterFight(uint roleId, bool isSkipFight)
        {
            // Fights are requested only in state 3. isReqFighting stays true until either callback
            // clears it.
            if (GetState() != 3)
                return;
            isReqFighting = true;
            // OpenGet and AddLookFight are undone by the error callback through
            // PropertyManager.Clear and RemoveLookFight.
            PropertyManager.OpenGet();
            FightManager.AddLookFight();
            Action<SpRpcResult> callBack = delegate (SpRpcResult result)
            {
                bool isHurtBaoji = false;
                isHurtBaoji = ParseEnterFightByProto(result, isHurtBaoji);
                // The order matters: the reply is parsed first, then the scene info is built, then
                // CutFightTime, SetFightWayType for the current seat and SetSelfAndDropInfo fill
                // resultTemp.
                SceneFightInfo info = GetFightSceneInfo(isSkipFight, isHurtBaoji);
                CutFightTime();
                SetFightWayType(_matchPos, info);
                SetSelfAndDropInfo();
                // With no drops, the opponent record is filled from fightOtherInfo with score -1
                // and offset 0.
                if (fightOtherInfo != null && resultTemp.drops.Count == 0)
                {
                    resultTemp.otherInfo = new ArenaRecordInfo
                    {
                        nickName = fightOtherInfo.nickName,
                        headImgId = fightOtherInfo.headId,
                        headBorder = fightOtherInfo.headBorderId,
                        headPath = fightOtherInfo.headPath,
                        score = -1,//上限
                        offsetScore = 0,
                    };
                }
                // A skipped fight goes straight to the result panel and closes the formation
                // panels. Otherwise the fight scene is played with LookFight.
                if (isSkipFight)
                {
                    HotAdventureResultPanel.SetTempAnnulus(info);
                    FightManager.RemoveLookFight();
                    UIManager.ShowModule("AdventureResultPanel", resultTemp);
                    UIManager.HideModule("FightSettingPanel2", true);
                    UIManager.HideModule(HotfixUIModuleName.ThroneArenaFormationPanel, true);
                }
                else
                    FightManager.LookFight(info);

                DispatchEnterFight((int)roleId, isHurtBaoji);
                isReqFighting = false;
                SocketConnection.RemoveIgnoreError(2270);
                SocketConnection.RemoveIgnoreError(1848);
            };
            Action<SpRpcResult> errCall = delegate (SpRpcResult result)
            {
                FightManager.RemoveLookFight();
                PropertyManager.Clear();
                isReqFighting = false;
                SocketConnection.RemoveIgnoreError(2270);
                SocketConnection.RemoveIgnoreError(1848);
                // Other error codes only reset state and show nothing here.
                if (result.Error == 2270)
                {   //返回挑战进度不符
                    DispatchEnterFightErro((int)roleId);
                }
                else if (result.Error == 1848)
                {
                    //非玩法开启时间 || 不在报名时间内 || 非玄天王者不可挑战 || 挑战CD中 || 挑战次数不足
                    UIManager.ShowFloatTips(LangDefined.GetText("不满足挑战条件"));
                }
            };
            // Errors 1848 and 2270 are suppressed so the error callback can handle them itself.
            // Both the success and the error path remove both.
            SocketConnection.AddIgnoreError(1848);
            SocketConnection.AddIgnoreError(2270);
            SocketConnection.SendAsyncDiscRetry("c4331", new SpTable
                {
                    { "UserId", roleId },
                    { "Pos",_matchPos }
                }, callBack, errCall);
        }

        /// <summary>
        /// 自己的战报
        /// </summary>
        public override void ReqSelfFightLog()
        {
            // selfFightLog is cleared and refilled using the current _matchPos.
            Action<SpRpcResult> callBack = delegate (SpRpcResult result)
            {
                selfFightLog.Clear();
                ParseFightLogByProto(_matchPos, result, selfFightLog);
                DispatchReqSelfFightLogBack();
            };
            SocketConnection.SendAsyncDiscRetry("c4451", null, callBack);
        }

        /// <summary>
        /// 保存阵型
        /// </summary>
        public override void ReqSave3Formation(int[] fightWayTypes, Action callBack = null)
        {
            // CheckEmptyRow returning false means some team is empty. A tip is shown and nothing
            // is sent.
            if (!CheckEmptyRow())     //是否有空阵容
            {
                UIManager.ShowFloatTips(String.Format(LangDefined.GetText("有队伍为空，无法保存阵容！"), new object[0]), 1f);
                return;
            }

            // This reads formationHandler's private "_formations" by name. The `as` cast yields
            // null if the field holds another type.
            var _formations = ClassPrivateTool.GetPrivateField(FightManager.formationHandler, "_formations") as List<FightSettingInfo>;
            SpObject settingList = new SpObject();
            ParseFormationToServer(fightWayTypes, _formations, settingList);
            Action<SpRpcResult> CallBack = delegate (SpRpcResult result)
            {
                DispatchOnSaveFormation();
                if (callBack != null)
                    callBack();
            };
            SocketConnection.SendAsync("c4333", new SpTable
            {
                { "TeamList", settingList }
            }, CallBack);
        }

        /// <summary>
        /// 点赞
        /// </summary>
        public override void ReqGood(uint pos)
        {
            SpTable pairs = new SpTable
            {
                { "Pos",pos }
            };
            Action<SpRpcResult> callBack = delegate (SpRpcResult result)
            {
                // The like count is raised locally only after the server answers, on the data for
                // the seat that was liked.
                ThroneData _data = GetData((int)pos);
                _data.like++;
                DispatchReqGoodBack(pos);
            };
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4332", pairs, callBack);
        }

        /// <summary>
        /// 刷新挑战冷却
        /// </summary>
        public override void ReqRefreshCd(int times = 1)
        {
            // When the old-adapter switch is on, the whole refresh goes through OldThroneAdropter
            // and none of the checks below apply.
            if (OldThroneAdropter.Split_Three_UseOld)
            {
                OldThroneAdropter.ReqRefreshCdSplitAreaThreeThroneOld(this);
                return;
            }
            if (GetState() != 3)
                return;
            // If the attempts are already full, there is no cooldown to refresh.
            if (GetLeftFightTime() >= maxFightTime)
                return;
            Action<SpRpcResult> callBack = delegate (SpRpcResult sp)
            {
                GetCdShow();
                // Moving the last fight time back shortens the remaining cooldown. Example: times
                // = 2 and fightCd = 600 move it back 1200 seconds. If that makes the attempts
                // full, the time is reset to MinValue and fightTime is pinned to the maximum.
                _lastFightTime = _lastFightTime.AddSeconds(-times * (long)fightCd);
                if (GetLeftFightTime() >= maxFightTime)
                {
                    _lastFightTime = DateTime.MinValue;
                    fightTime = (int)maxFightTime;
                }

                DispatchRefreshCd(times);
            };
            SocketConnection.SendDiscRetry("c4334", new SpTable
            {
                { "Times", times }
            }, callBack);
        }

        public override void ReqServerList()
        {
            Action<SpRpcResult> callBack = delegate (SpRpcResult result)
            {
                // selfServerData is reset before parsing, so with no reply data it stays null.
                // ReqDraw later marks it as drawn.
                selfServerData = null;
                if (result.Data != null)
                {
                    LogUtil.TransformNetMesage(result.Data, "分区区服列表");
                    PraseServerList(result);
                }
                DispatchListBack();
            };
            SocketConnection.SendAsyncDiscRetry("c4326", null, callBack);
        }

        public override void ReqDraw()
        {
            Action<SpRpcResult> callBack = delegate (SpRpcResult result)
            {
                selfServerData._isDraw = true;
                DispatchDrawComplete();
            };
            SocketConnection.SendAsyncDiscRetry("c4327", null, callBack);
        }

        public override void ReqFightLog(uint pos)
        {
            Action<SpRpcResult> callBack = (result) =>
            {
                // A missing or null list for the seat is created. An existing list is cleared in
                // place, so holders of that list see the new entries.
                if (!fightLogs.ContainsKey(pos) || fightLogs[pos] == null)
                    fightLogs[pos] = new List<ThroneFightLogData>();
                else
                    fightLogs[pos].Clear();

                var fightLog = fightLogs[pos];
                ParseFightLogByProto(pos, result, fightLog);
                DispatchReqFightLog();
            };
            SocketConnection.SendAsyncDiscRetry("c4328", new SpTable
            {
                { "Pos",pos }
                             }, callBack);
        }

        public override void ReqThroneCurHistory(uint throneId, uint startId, uint Count)
        {
            Action<SpRpcResult> callBack = (result) =>
            {
                ParseThroneHistoryByProto(throneId, result);
                DispatchReqHistoryBack();
            };
            // This is a paged request: StartId and Count are passed through unchanged for the
            // given seat.
            SocketConnection.SendAsync("c4329", new SpTable { { "Pos", throneId }, { "StartId", startId }, { "Count", Count } }, callBack);
        }

        public override void ReqThroneAllHistory()
        {
            Action<SpRpcResult> callBack = (result) =>
            {
                ParseAllHistoryByProto(result);
                DispatchReqAllHistoryBack();
            };
            SocketConnection.SendAsyncDiscRetry("c4330", null, callBack);
        }

        protected void Req_InitInfo()
        {
            Action<SpRpcResult> CallBack = delegate (SpRpcResult result)
            {
                // _initTime and both parsers run only when data came back. The init event is
                // dispatched either way, so waiting UI is always notified.
                if (result.Data != null)
                {
                    _initTime = TimeManager.GetServerLocalDateTime();
                    ParseInitProto(result);
                    // The same reply is parsed twice, first by the shared parser and then by the
                    // three-seat parser.
                    ThreePaseInitProto(result);
                }
                DispatchOnInitDataBack();
            };
            //初始化
            SocketConnection.SendAsyncDiscRetry("c4325", null, CallBack);
        }
    }



}
