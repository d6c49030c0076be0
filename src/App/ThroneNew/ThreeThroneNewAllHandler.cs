/*
 * Runs the client side of the three-throne event. Init loads timing and limits from
 * HotProjectDefined and subscribes to the c2253 rank push. It then does one of two things. If the
 * feature is unlocked, the server time is inside the start-to-show-end window and
 * VerifyServerStartTime passes, it requests the server list and init data. Otherwise it waits for
 * a level-up or a zero-hour reset and calls Init again. Each Req method sends a command through
 * SocketConnection, and its callback parses the reply into base-class state such as _rank,
 * _matchPos, the fight logs and history, then dispatches an event. ReqMatchThrone sets _matchPos,
 * and ReqEnterFight and ReqSelfFightLog later send or parse with it.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.ThroneNew
{
    public class ThreeThroneNewAllHandler : BaseThreeThroneNewHandler 
    {
        /// <summary>
        /// Init can run several times, from OnTimeReset and from OnLevelUp, so it reassigns every
        /// config value and removes each listener before adding it again. This keeps handlers from
        /// stacking up.
        /// </summary>
        public void Init()
        {
            fightCd = HotProjectDefined.Throne_challengeCd;
            maxFightTime = HotProjectDefined.Thorne_maxChallengeTimes;
            dailyStartTime = HotProjectDefined.Throne_daliyStartTIme;
            dailyEndTime = HotProjectDefined.Throne_dailyEndTime;
            likedAwardId = HotProjectDefined.Throne_likedAwardId;
            historyNum = HotProjectDefined.Throne_historyNum;
            throneLevel = HotProjectDefined.Throne_throneLevel;
            roleModel = HotProjectDefined.Throne_roleModel;
            autoRefresh = HotProjectDefined.Throne_autoRefreshTime;
            manuelRefreshCd = HotProjectDefined.Throne_manualRefreshCd;

            Throne_historyNum = HotProjectDefined.Throne_historyNum;
            Throne_roleModel = HotProjectDefined.Throne_roleModel;
            Throne_likedAwardId = HotProjectDefined.Throne_likedAwardId;
            Throne_throneLevel = HotProjectDefined.Throne_throneLevel;
            Throne_RefreshCdAward = HotProjectDefined.Throne_RefreshCdAward;

            Throne_maxchallengeCd = HotProjectDefined.Throne_maxchallengeCd;
            Throne_robotId = HotProjectDefined.Throne_robotId;
            Throne_protectTime = HotProjectDefined.Throne_protectTime;

            Throne_yuqingLimit = HotProjectDefined.Throne_yuqingLimit;
            Throne_shangqingLimit = HotProjectDefined.Throne_shangqingLimit;
            Throne_taiqingLimit = HotProjectDefined.Throne_taiqingLimit;

            // _fightStartTime is set to the same moment as _startTime. GetState and
            // VerifyServerStartTime compare against _startTime, _fightEndTime and _showEndTime.
            _startTime = HotProjectDefined.Throne_startTime;
            _fightEndTime = HotProjectDefined.Throne_endFightTime;
            _showEndTime = HotProjectDefined.Throne_showEndTime;
            _fightStartTime = _startTime;
            matchRankType = 49u;
            RankType = 40u;
            
            helpTextId = "ThreeThrone";

            //前五轮站位
            FightWayType_A_YuQin = new int[] {(int)FightWayType.SanQing_yuqing_1, (int)FightWayType.SanQing_yuqing_2, (int)FightWayType.SanQing_yuqing_3};
            // Groups A and B each get three formation slots, while C is a single int rather than
            // an array.
            FightWayType_B_ShangQin = new int[] {(int)FightWayType.SanQing_shangqning_1, (int)FightWayType.SanQing_shangqning_2, (int)FightWayType.SanQing_shangqning_3};
            FightWayType_C_TaiQin = (int)FightWayType.SanQing_taiqing_1;

            // The level-up handler is removed here and only re-added further down when the feature
            // is still locked. This guarantees at most one subscription.
            UserManager.OnLevelUpgrade -= OnLevelUp;
            
            // The reset listener is removed on every run and re-added only on the not-yet-showing
            // path. Once the event is showing, zero-hour resets no longer re-run Init through this
            // handler.
            TimeManager.RemoveTimeResetListener(OnTimeReset);
            SocketConnection.RemoveCommandListener("c2253", OnRankChangePush);

            SocketConnection.AddCommandListener("c2253", OnRankChangePush);


            DateTime curTime = TimeManager.GetServerLocalDateTime();
            // All four conditions must hold before any server request is sent. Outside the window,
            // or on a server that opened too late, nothing is requested.
            if (LevelOpenVerify.IsOpen(FuncFixedId.Three_Throne) && curTime >= _startTime && curTime <= _showEndTime && VerifyServerStartTime())
            {//显示界面
                ReqServerList();
                ReqInit();
                
            }
            else
            {
                // Only the locked-feature case waits for a level-up. A time-window miss relies
                // solely on the daily reset to retry.
                if (!LevelOpenVerify.IsOpen(FuncFixedId.Three_Throne))
                {
                    //监听角色升级
                    UserManager.OnLevelUpgrade += OnLevelUp;
                }

                TimeManager.AddTimeResetListener(OnTimeReset);
            }
        }




        private void OnRankChangePush(SpRpcResult obj)
        {
            // Server-pushed rank changes arrive here through the c2253 listener that Init
            // registers and Clear removes.
            ParseRankChange(obj);
        }

        private void OnTimeReset(TimeResetType timeResetTime)
        {
            // Other reset types are ignored. Only the zero-hour reset re-checks the event window
            // by rerunning Init.
            if (timeResetTime == TimeResetType.Zero)
            {
                Init();
            }
        }

        private void OnLevelUp(uint arg1, uint arg2)
        {
            //取消等级监听
            UserManager.OnLevelUpgrade -= OnLevelUp;
            // The handler unsubscribes itself first. Init then decides whether to re-subscribe,
            // depending on whether the feature is now open.
            Init();
        }

        public override void Clear()
        {
            // Base state is cleared first, and then the three listeners that Init may have added
            // are removed. Removing a listener that was never added is tolerated by the same
            // pattern Init uses.
            base.Clear();
            UserManager.OnLevelUpgrade -= OnLevelUp;
            SocketConnection.RemoveCommandListener("c2253", OnRankChangePush);
            TimeManager.RemoveTimeResetListener(OnTimeReset);
        }

        //获取当前阶段
        public override int GetState()
        {
            // The checks run from the latest boundary to the earliest, so the first match wins.
            // For example, a time past _fightEndTime but before _showEndTime returns 4. Any time
            // before _startTime returns 0. The values 1 and 2 are never produced here.
            DateTime curTime = TimeManager.GetFiveRefreshLocalDateTime();
            if (curTime >= _showEndTime)
            {
                return 5;
            }
            else if (curTime >= _fightEndTime)
            {
                return 4;
            }
            else if (curTime >= _startTime)
            {
                return 3;
            }
            return 0;
        }

        //服务器开启时间验证，玩法不开启
        public override bool VerifyServerStartTime(bool isShowTips = false)
        {
            // Two independent checks are made, and either one can reject the event. The first is a
            // config-driven delay after the server opened. The second is whether the server opened
            // after the event start.
            FuncOpenTipsDefinition dict = FuncOpenTipsDefined.GetInstance().GetDefinition((uint)FuncFixedId.Three_Throne);
            if (dict != null)
            {
                int minServerLevel = 0;
                DateTime config3QingOpenTime;

                // Only the SERVERLEVEL entry is read, and only its first value is used. Other
                // limit types in openDict are skipped.
                foreach (KeyValuePair<byte, List<int>> pair in dict.openDict)
                {
                    switch (pair.Key)
                    {
                        case (byte)LimitType.SERVERLEVEL:
                            minServerLevel = pair.Value[0];
                            break;
                    }
                }

                // The value is added as seconds to the server open time. For example, a value of
                // 86400 on a server opened at noon gives noon the next day. If that is later than
                // Throne_startTime, the event is rejected.
                config3QingOpenTime = TimeManager.openServerDateTime.AddSeconds(minServerLevel);
                // A value of zero or less, or a missing SERVERLEVEL entry, skips this rejection
                // entirely.
                if (minServerLevel > 0 && config3QingOpenTime > HotProjectDefined.Throne_startTime)
                {//比三清的配置时间晚           
                    if(isShowTips)
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("三清王座还未开启")), 1f);
                    }                   

                    return false;
                }
            }

            // Even with no config entry, a server that opened after the event start never takes
            // part.
            if (TimeManager.openServerDateTime > _startTime)
            {                
                if (isShowTips)
                {
                    UIManager.ShowFloatTips("三清王座还未开启", 1f);
                }                

                return false;
            }

            return true;
        }

        //挑战匹配
        public override void ReqMatchThrone(uint pos ,int isRefresh)
        {
            // targetDrity is reset on every call, including the early return below.
            targetDrity = false;

            // A player already holding rank 1 at the same position sends no match request at all.
            if (_rank == 1 && _matchPos == pos)
            {
                //这个时候不参与匹配
                return;
            }
            Action<SpRpcResult> callBack = delegate (SpRpcResult result)
            {
                // Switching to a different position resets the known rank to 0 and records the new
                // position. Rank listeners are notified before the new match list is parsed.
                if(_matchPos != pos)
                {
                    _rank = 0;
                    _matchPos = pos;
                    DispatchRankChange();
                }
                // The previous candidates are cleared so the parsed reply replaces them rather
                // than adding to them.
                matchTemp.Clear();
                ParseMatchInfo(result);                
                DispatchMatchPlayer();
            };
            //主动挑战
            SocketConnection.SendAsyncDiscRetry("c4446", new SpTable("Type", isRefresh, "Pos", pos), callBack);
        }

        //对战日志自己
        public override void ReqSelfFightLog()
        {
            Action<SpRpcResult> callBack = delegate (SpRpcResult result)
            {
                selfFightLog.Clear();
                ParseFightLogByProto(_matchPos,result, selfFightLog);
                DispatchReqSelfFightLogBack();
            };
            SocketConnection.SendAsyncDiscRetry("c4447", null, callBack);
        }

        //初始化
        public override void ReqInit()
        {
            Req_InitInfo();
        }

        //验证挑战
        public override void ReqEnterFight(uint roleId, bool isSkipFight = false)
        {
            // Fights can only be requested in state 3, between _startTime and _fightEndTime.
            if (GetState() != 3)
            {
                return;
            }

            // isReqFighting stays true until one of the two callbacks runs. Both callbacks set it
            // back to false.
            isReqFighting = true;
            PropertyManager.OpenGet();

            FightManager.AddLookFight();

            //战斗验证
            Action<SpRpcResult> callback = delegate (SpRpcResult result)
            {
                bool isWin = false;
                // isWin starts as false and is replaced by whatever ParseEnterFightByProto returns
                // for this reply.
                isWin = ParseEnterFightByProto(result, isWin);

                SceneFightInfo fightInfo = GetFightSceneInfo(isSkipFight, isWin);

                CutFightTime();
                SetFightWayType(_matchPos, fightInfo);
                SetSelfAndDropInfo();
                // When the result has no drops, the opponent's display info is attached with a
                // score of -1 and an offset of 0.
                if (fightOtherInfo != null && resultTemp.drops.Count == 0)
                {
                    resultTemp.otherInfo = new ArenaRecordInfo
                    {
                        nickName = fightOtherInfo.nickName,
                        headImgId = fightOtherInfo.headId,
                        headBorder = fightOtherInfo.headBorderId,
                        headPath = fightOtherInfo.headPath,
                        score = -1,
                        offsetScore = 0,
                    };
                }
                // A skipped fight goes straight to the result panel and closes the formation
                // panels, and the look-fight marker is removed. Otherwise the fight scene plays.
                if (isSkipFight)
                {
                    HotAdventureResultPanel.SetTempAnnulus(fightInfo);
                    FightManager.RemoveLookFight();
                    UIManager.ShowModule("AdventureResultPanel", resultTemp);
                    UIManager.HideModule("FightSettingPanel2", true);
                    UIManager.HideModule(HotfixUIModuleName.ThroneArenaFormationPanel, true);
                }
                else
                {
                    FightManager.LookFight(fightInfo);
                }
                DispatchEnterFight((int)roleId, isWin);
                isReqFighting = false;
                SocketConnection.RemoveIgnoreError(2270);
                SocketConnection.RemoveIgnoreError(1848);
            };
            Action<SpRpcResult> callbackErro = delegate (SpRpcResult result)
            {
                isReqFighting = false;
                FightManager.RemoveLookFight();
                PropertyManager.Clear();
                SocketConnection.RemoveIgnoreError(2270);
                SocketConnection.RemoveIgnoreError(1848);

                // Error 2270 is passed to listeners with the role id. Error 1848 shows a tip. Any
                // other error only gets the shared cleanup above.
                if (result.Error == 2270)
                {
                    DispatchEnterFightErro((int)roleId);
                }
                else if(result.Error == 1848)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("不满足挑战条件"), 1f);
                }

            };
            // Both codes are registered as ignored before sending, so they reach callbackErro
            // instead of the general error handling. Both paths remove both.
            SocketConnection.AddIgnoreError(1848);
            SocketConnection.AddIgnoreError(2270);

             SocketConnection.SendAsyncDiscRetry("c4322", new SpTable("UserId", roleId, "Pos", _matchPos), callback, callbackErro);
        }

        public override void ReqSave3Formation(int [] fightWayTypes,Action callBack = null)
        {
          
            // Saving stops with a tip when CheckEmptyRow reports an empty team. In that case
            // nothing is sent.
            if(!CheckEmptyRow())
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("有队伍为空，无法保存阵容！")),1f);
                return;
            }

            // The formation list is read from the private _formations field of
            // FightManager.formationHandler by name through ClassPrivateTool.
            List<FightSettingInfo> formations = ClassPrivateTool.GetPrivateField(FightManager.formationHandler, "_formations") as List<FightSettingInfo>;
            SpObject formationSp = new SpObject();
            ParseFormationToServer(fightWayTypes,formations, formationSp);

            Action<SpRpcResult> callbackServer = delegate (SpRpcResult result)
            {
                // Save listeners are notified first, and then the optional caller callback runs.
                DispatchOnSaveFormation();
                if(callBack != null)
                {
                    callBack();
                }
            };
            SocketConnection.SendAsync("c4324", new SpTable("TeamList", formationSp), callbackServer);
        }

        public override void ReqGood(uint pos)
        {
            SpTable table = new SpTable("Pos", pos);
            Action<SpRpcResult> callback = delegate (SpRpcResult result)
            {
                // The like count of the entry at pos is increased locally on success. The fight
                // report is not re-requested; only the panel is told to refresh.
                GetData((int)pos).like++;
                ///这里不要在刷新战报
                ///让界面刷新
                DispatchReqGoodBack(pos);
            };
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4323", table, callback);
        }

        public override void ReqRefreshCd(int times = 1)
        {
            // When the old-adapter flag is set, the whole request is handed to OldThroneAdropter
            // and none of the checks below apply.
            if(OldThroneAdropter.All_Three_UseOld)
            {
                OldThroneAdropter.ReqRefreshCdAllThreeThroneOld(this);
                return;
            }   

            if (GetState() != 3)
            {
                return;
            }
            // No refresh is sent when the remaining fight count has already reached maxFightTime.
            if(GetLeftFightTime() >= maxFightTime)
            {
                return;
            }

            Action<SpRpcResult> callback = delegate (SpRpcResult sp)
            {
                GetCdShow();
                // Moving the last fight time back speeds up recovery. For example, times 2 with a
                // fightCd of 600 shifts it 1200 seconds earlier.
                _lastFightTime = _lastFightTime.AddSeconds(-times * fightCd);
                // Once the count reaches the cap, the timer is cleared to DateTime.MinValue and
                // fightTime is pinned to maxFightTime.
                if (GetLeftFightTime() >= maxFightTime)
                {
                    _lastFightTime = DateTime.MinValue;
                    fightTime = (int)maxFightTime; 
                }
                DispatchRefreshCd(times);
            };

            SocketConnection.SendDiscRetry("c4335", new SpTable("Times", times), callback);
        }

        public override void ReqServerList()
        {     
            Action<SpRpcResult> callback = delegate (SpRpcResult result)
            {
                // The old server data is dropped before parsing. If the reply carries no Data,
                // selfServerData stays null but listeners are still notified.
                selfServerData = null;

                if(result.Data != null)
                {
                    PraseServerList(result);
                }
               
                DispatchListBack();
            };
            SocketConnection.SendAsyncDiscRetry("c4317", null, callback);
        }

        public override void ReqDraw()
        {
            Action<SpRpcResult> callback = delegate (SpRpcResult result)
            {
                // The own server's entry is marked as drawn. This uses the object filled in by
                // ReqServerList.
                selfServerData._isDraw = true;
                DispatchDrawComplete(); 
            };
            SocketConnection.SendAsyncDiscRetry("c4318", null, callback);
        }

        //对战日志
        public override void ReqFightLog(uint pos)
        {
            Action<SpRpcResult> callBack = delegate (SpRpcResult result)
            {
                // An existing list for the position is cleared in place, and a new one is created
                // only when the key is missing or holds null. Parsing then fills that same list.
                if (fightLogs.ContainsKey(pos) && fightLogs[pos] != null)
                {
                    fightLogs[pos].Clear();
                }
                else
                {
                    fightLogs[pos] = new List<ThroneFightLogData>();
                }
                List<ThroneFightLogData> logList = fightLogs[pos];
                ParseFightLogByProto(pos, result, logList);
                DispatchReqFightLog();
            };
            SocketConnection.SendAsyncDiscRetry("c4319", new SpTable("Pos", pos), callBack);
        }

        //请求三清王座战报 荣耀历史
        public override void ReqThroneCurHistory(uint throneId, uint startId, uint Count)
        {
            Action<SpRpcResult> callback = delegate (SpRpcResult result)
            {
                ParseThroneHistoryByProto(throneId, result);
                DispatchReqHistoryBack();
            };
            // StartId and Count page through the history of one throne position.
            SocketConnection.SendAsync("c4320", new SpTable("Pos", throneId, "StartId", startId, "Count", Count), callback);
        }

        //请求三清王座全部战报
        public override void ReqThroneAllHistory()
        {
            Action<SpRpcResult> callback = delegate (SpRpcResult result)
            {
                ParseAllHistoryByProto(result);
                DispatchReqAllHistoryBack();
            };
            SocketConnection.SendAsyncDiscRetry("c4321", null, callback);
        }





        private void Req_InitInfo()
        {
            Action<SpRpcResult> callback = delegate (SpRpcResult result)
            {
                if (result.Data != null)
                {
                    // _initTime is stamped with the server time at the moment the reply arrives,
                    // not when it was sent.
                    _initTime = TimeManager.GetServerLocalDateTime();
                    // Both parsers read the same reply in turn. ParseInitProto runs first, then
                    // ThreePaseInitProto.
                    ParseInitProto(result);

                    ThreePaseInitProto(result);
                }

                // Listeners are notified even when the reply has no Data, in which case no state
                // is parsed.
                DispatchOnInitDataBack();
            };
            SocketConnection.SendAsyncDiscRetry("c4316", null, callback);
        }
    }
}
