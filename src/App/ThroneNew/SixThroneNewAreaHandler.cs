/*
 * Drives the client side of an area-based throne event. Init copies tuning values from
 * HotProjectDefined into inherited fields and picks the current schedule entry. While the function
 * is open and server time is between the draw and show-end times, it also requests the server list
 * and initial state. Each Req method sends a command over SocketConnection; its callback parses
 * the reply with base-class helpers and fires the matching Dispatch event. GetState turns the
 * stored schedule times into a phase number from 0 to 5, which ReqEnterFight and ReqRefreshCd
 * check before sending. Listeners for level-up, the daily time reset and push command c2254 are
 * removed before being added, and Clear removes all three.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.ThroneNew
{
   public class SixThroneNewAreaHandler : BaseSixThroneHandler
   {
      /// <summary>
      /// Init can run more than once: at setup, after a level-up, and on the midnight reset with
      /// isTimeReset true, which lets GetCurrentDef look at the coming day.
      /// </summary>
      public void Init(bool isTimeReset = false)
      {
         fightCd = HotProjectDefined.SixThrone2_challengeCd;
         maxFightTime = HotProjectDefined.SixThrone2_maxChallengeTimes;
         dailyStartTime = HotProjectDefined.SixThrone2_daliyStartTIme;
         dailyEndTime = HotProjectDefined.SixThrone2_dailyEndTime;
         likedAwardId = HotProjectDefined.SixThrone2_likedAwardId;
         historyNum = HotProjectDefined.SixThrone2_historyNum;
         throneLevel = HotProjectDefined.SixThrone2_throneLevel;
         roleModel = HotProjectDefined.SixThrone2_roleModel;
         autoRefresh = HotProjectDefined.SixThrone2_autoRefreshTime;
         manuelRefreshCd = HotProjectDefined.SixThrone2_manualRefreshCd;

         Throne_historyNum = HotProjectDefined.SixThrone2_historyNum;
         Throne_roleModel = HotProjectDefined.SixThrone2_roleModel;
         Throne_likedAwardId = HotProjectDefined.SixThrone2_likedAwardId;
         Throne_throneLevel = HotProjectDefined.SixThrone2_throneLevel;
         Throne_RefreshCdAward = HotProjectDefined.SixThrone2_RefreshCdAward;
         Throne_maxchallengeCd = HotProjectDefined.SixThrone2_maxchallengeCd;
         Throne_robotId = HotProjectDefined.SixThrone2_robotId;
         Throne_protectTime = HotProjectDefined.SixThrone2_protectTime;

         // Exactly six limits are stored, at indexes 0 to 5, each read from its own
         // HotProjectDefined value.
         fightPowerLimit = new uint[6];
         fightPowerLimit[0] = HotProjectDefined.SixThrone2_YaoPowerLimit;
         fightPowerLimit[1] = HotProjectDefined.SixThrone2_MoPowerLimit;
         fightPowerLimit[2] = HotProjectDefined.SixThrone2_GuiPowerLimit;
         fightPowerLimit[3] = HotProjectDefined.SixThrone2_GuaiPowerLimit;
         fightPowerLimit[4] = HotProjectDefined.SixThrone2_ShenPowerLimit;
         fightPowerLimit[5] = HotProjectDefined.SixThrone2_ChanPowerLimit;

         // If no schedule entry is found, all four times become DateTime.MinValue. The check below
         // then fails, because now <= MinValue is false, so no request is sent.
         var areaData = GetCurrentDef(isTimeReset);
         if (areaData != null)
         {
            _startTime = areaData.drawTime;
            _fightEndTime = areaData.fightEndTime;
            _showEndTime = areaData.showEndTime;
            _fightStartTime = areaData.fightStartTime;
         }
         else
         {
            _startTime = DateTime.MinValue;
            _fightEndTime = DateTime.MinValue;
            _showEndTime = DateTime.MinValue;
            _fightStartTime = DateTime.MinValue;
         }

         matchRankType = 52;
         RankType = 48;
         helpTextId = "SixThroneArea";

         fightWayTypes = new[] {90, 91, 92, 93, 94, 95};

         // The three handlers are removed first, so repeated Init calls do not stack duplicates.
         UserManager.OnLevelUpgrade -= OnLevelUp;
         TimeManager.RemoveTimeResetListener(OnTimeReset);
         SocketConnection.RemoveCommandListener("c2254", OnRankChangePush);
         SocketConnection.AddCommandListener("c2254", OnRankChangePush);

         var now = TimeManager.GetServerLocalDateTime();
         // All four conditions must hold before any request is sent. Otherwise the level-up
         // listener is re-armed only while the function is still locked; if only the time window
         // is closed, the handler waits for the daily reset instead.
         if (LevelOpenVerify.IsOpen(FuncFixedId.SixThroneArea)
             && now >= _startTime
             && now <= _showEndTime
             && VerifyServerStartTime())
         {
            ReqServerList();
            ReqInit();
         }
         else
         {
            if (!LevelOpenVerify.IsOpen(FuncFixedId.SixThroneArea))
            {
               UserManager.OnLevelUpgrade += OnLevelUp;
            }
         }

         // The reset listener is added in both branches, so a later day can still open the window
         // through OnTimeReset.
         TimeManager.AddTimeResetListener(OnTimeReset);
      }

      /// <summary>
      /// Only the Zero reset rebuilds state. It passes true so the 23-hour shift in GetCurrentDef
      /// applies.
      /// </summary>
      private void OnTimeReset(TimeResetType timeResetTime)
      {
         if (timeResetTime == TimeResetType.Zero)
         {
            Init(true);
         }
      }

      /// <summary>
      /// A one-shot handler that unsubscribes before calling Init. Init subscribes it again if the
      /// function is still not open.
      /// </summary>
      private void OnLevelUp(uint arg1, uint arg2)
      {
         UserManager.OnLevelUpgrade -= OnLevelUp;
         Init();
      }

      //重置时间内，暂不考虑隔天的情况
      public static SixThroneAreaTimeDefintion GetCurrentDef(bool isTimeReset)
      {
         // Returns the first entry whose drawTime or showEndTime has not passed yet; both checks
         // return the same entry. If every entry is past, the loop leaves minday on the last
         // entry, so null comes back only when the list is empty.
         var areaTimeDefs = SixThroneTimeDefined.GetInstance().listArea;
         var now = TimeManager.GetServerLocalDateTime();
         SixThroneAreaTimeDefintion minday = null;
         // During hour 23 with isTimeReset set, now is moved to one second past the next midnight.
         // For example, 23:59:58 on the 5th becomes 00:00:01 on the 6th, so the lookup sees the
         // coming day's schedule.
         if (now.Hour == 23 && isTimeReset)
         {
            var nextNow = new DateTime(now.Year, now.Month, now.Day);
            nextNow = nextNow.AddDays(1);
            now = nextNow.AddSeconds(1);
         }

         for (var i = 0; i < areaTimeDefs.Count; i++)
         {
            minday = areaTimeDefs[i];
            if (now <= minday.drawTime)
            {
               return minday;
            }

            if (now <= minday.showEndTime)
            {
               return minday;
            }
         }

         return minday;
      }

      public static SixThroneAreaTimeDefintion GetNextDef(SixThroneAreaTimeDefintion def)
      {
         // Entries are matched by id. The following entry is returned, or null when def is the
         // last entry or is not in the list.
         var index = SixThroneTimeDefined.GetInstance().listArea.FindIndex(p => p.id == def.id);

         if (index >= 0
             && SixThroneTimeDefined.GetInstance().listArea.Count > index + 1)
         {
            return SixThroneTimeDefined.GetInstance().listArea[index + 1];
         }

         return null;
      }

      public List<ThreeThroneRankAwardDefintion> GetRankDayAward(int pos)
      {
         // The dictionary indexer throws KeyNotFoundException when no awards exist for pos. A
         // negative pos wraps to a large uint.
         return ThreeThroneDefined.GetInstance().sixAreanDayRankAwardDic[(uint)pos];
      }

      public override List<ThreeThroneRankAwardDefintion> GetRankAward(int pos)
      {
         return ThreeThroneDefined.GetInstance().sixAreanRankAwardDic[(uint)pos];
      }


      /// <summary>
      /// Removes the same three listeners that Init registers, after the base cleanup.
      /// </summary>
      public override void Clear()
      {
         base.Clear();
         UserManager.OnLevelUpgrade -= OnLevelUp;
         SocketConnection.RemoveCommandListener("c2254", OnRankChangePush);
         TimeManager.RemoveTimeResetListener(OnTimeReset);
      }

      private void OnRankChangePush(SpRpcResult obj) { ParseRankChange(obj); }

      public override int GetState()
      {
         // A null def gives 5, the same as a finished event. The fight-start check below uses this
         // freshly fetched def rather than the cached _fightStartTime.
         var def = GetCurrentDef(false);
         if (def == null)
         {
            return 5; //结束为进行中的六界王座了
         }
         var now = TimeManager.GetServerLocalDateTime();

         //匹配已经结束
         if (now >= _showEndTime)
         {
            return 5;//结束为进行中的六界王座了
         }

         if (now >= _fightEndTime)
         {
            return 4;//进入展示期
         }

         //匹配已经开始
         if (now >= _startTime)
         {
            if (now >= def.fightStartTime)
            {
               return 3;//匹配已经开始 战斗已经开始
            }
            // 12 * 3600 is 43200 seconds. With _startTime at 10:00 and fightStartTime not yet
            // reached, 15:00 gives 1 and 23:00 gives 2.
            if(now >= _startTime.AddSeconds(12 * 3600))
            {
               return 2;//等待匹配
            }
            return 1;//匹配已经开始测试中
         }
         // Before _startTime the phase is 0. ReqEnterFight and ReqRefreshCd only act in phase 3.
         return 0;
      }

      public override bool VerifyServerStartTime(bool isShowTips = false)
      {
         // Reads open-tips definition 202u. If it is missing, only the server-open versus
         // _startTime test below applies.
         var info = FuncOpenTipsDefined.GetInstance().GetDefinition(202u);
         var curDef = GetCurrentDef(false);
         if (curDef == null)
         {
            if (isShowTips)
            {
               UIManager.ShowFloatTips("没有进行中的六界王座");
            }
            return false;
         }
         if (info != null)
         {
            var time = 0;
            // time keeps the first value stored under key 5 and stays 0 if that key is absent,
            // which turns the next test off.
            foreach (var wday in info.openDict)
            {
               if (wday.Key == 5)
               {
                  time = wday.Value[0]; //周五开启时
               }
            }

            var serverOpenTime = TimeManager.openServerDateTime.AddSeconds(time);
            // Fails when the server's open time plus that offset falls after the current entry's
            // draw. The tip then names the next entry's draw time if one exists.
            if (time > 0 && serverOpenTime > curDef.drawTime)
            {
               if (isShowTips)
               {
                  var nextDef = GetNextDef(curDef);
                  if (nextDef != null)
                  {
                     UIManager.ShowFloatTips(string.Format(LangDefined.GetText("六界王座将于{0}开启"), nextDef.drawTime));

                  }
                  else
                  {
                     UIManager.ShowFloatTips(LangDefined.GetText("六界王座还未开启"));

                  }
               }
               return false;
            }
         }
         // Compares against the _startTime cached by Init, not curDef, so it reflects the last
         // Init rather than a fresh lookup.
         if (TimeManager.openServerDateTime > _startTime)
         {
            if (isShowTips)
            {
               UIManager.ShowFloatTips("开服晚于六界王座开始时间,无法参加");
            }
            return false;
         }

         return true;
      }

      public override void ReqMatchThrone(uint type, int isRefresh)
      {
         targetDrity = false;
         // Returns early when the player already holds rank 1 on the requested position, so no
         // request is sent.
         if (_rank == 1 && _matchPos == type)
         {
            return;
         }

         Action<SpRpcResult> matchCallback = result =>
         {
            // Positions are 1-based, so score index type-1 belongs to the new position. For type
            // 3, score[2] is kept and every other entry is zeroed before the rank change is
            // dispatched.
            if (_matchPos != type)
            {
               _rank = 0;
               _matchPos = type;

               for (var i = 0; i < score.Length; i++)
               {
                  if (i != _matchPos - 1)
                  {
                     score[i] = 0;
                  }
               }
               DispatchRankChange();
            }

            // Old candidates are cleared before parsing, so the list holds only this reply's
            // matches.
            matchTemp.Clear();
            ParseMatchInfo(result);

            DispatchMatchPlayer();
         };

         SocketConnection.SendAsyncDiscRetry("c4448", new SpTable(
            "Type", isRefresh,
            "Pos", type
         ), matchCallback);
      }

      public override void ReqDraw()
      {
         Action<SpRpcResult> drawCallback = result =>
         {
            // The reply is not read; on success the draw is simply marked done on the local server
            // data.
            selfServerData._isDraw = true;
            DispatchDrawComplete();
         };

         SocketConnection.SendAsyncDiscRetry("c4411", null, drawCallback);
      }

      public override void ReqServerList()
      {
         Action<SpRpcResult> serverListCallback = result =>
         {
            // selfServerData is cleared before parsing. A reply without Data leaves it null, but
            // listeners are still notified.
            selfServerData = null;
            if (result.Data != null)
            {
               PraseServerList(result);
            }
            DispatchListBack();
         };

         SocketConnection.SendAsyncDiscRetry("c4410", null, serverListCallback);
      }

      public override void ReqSelfFightLog()
      {
         Action<SpRpcResult> selfFightLogCallback = result =>
         {
            selfFightLog.Clear();
            // The log is parsed under the current _matchPos, not a position passed in.
            ParseFightLogByProto(_matchPos, result, selfFightLog);
            DispatchReqSelfFightLogBack();
         };

         SocketConnection.SendAsyncDiscRetry("c4449", null, selfFightLogCallback);
      }

      public override void ReqInit()
      {
         Req_InitInfo();
      }

      public override void ReqEnterFight(uint roleId, bool isSkipFight = false)
      {
         // Only phase 3 may start a fight; in any other phase the call does nothing.
         var state = GetState();
         if (state != 3)
         {
            return;
         }

         // isReqFighting stays true until one of the two callbacks runs, and both reset it.
         isReqFighting = true;

         // OpenGet and AddLookFight are set up before sending. The error callback undoes them with
         // PropertyManager.Clear and RemoveLookFight.
         PropertyManager.OpenGet();
         FightManager.AddLookFight();
         Action<SpRpcResult> enterCallback = result =>
         {
            var isWin = false;
            isWin = ParseEnterFightByProto(result, isWin);

            var info = GetFightSceneInfo(isSkipFight, isWin);
            // The scene always uses the first fight-way type and annulus 1, whichever position was
            // matched.
            info.fightWayType = fightWayTypes[0];
            info.annulus = 1;
            CutFightTime();
            SetSelfAndDropInfo();

            //自动战斗解析对象不全 无掉落时出现 -1 情况 ，补全星碎榜对象
            if (fightOtherInfo != null && resultTemp.drops.Count == 0)
            {
               resultTemp.otherInfo = new ArenaRecordInfo()
               {
                  nickName = fightOtherInfo.nickName,
                  headImgId = fightOtherInfo.headId,
                  headBorder = fightOtherInfo.headBorderId,
                  headPath = fightOtherInfo.headPath,
                  score = -1,
                  offsetScore = 0,
               };
            }
            // Skipping goes straight to the result panel, drops the look-fight state and hides the
            // formation panels. Otherwise the fight is played through FightManager.LookFight.
            if (isSkipFight)
            {
               HotAdventureResultPanel.SetTempAnnulus(info);
               FightManager.RemoveLookFight();
               UIManager.ShowModule("AdventureResultPanel", resultTemp);
               UIManager.HideModule("FightSettingPanel2", true);

               UIManager.HideModule(HotfixUIModuleName.ThroneArenaFormationPanel, true);
            }
            else
            {
               FightManager.LookFight(info);
            }

            DispatchEnterFight((int)roleId, isWin);

            isReqFighting = false;

            SocketConnection.RemoveIgnoreError(2270);
            SocketConnection.RemoveIgnoreError(1848);
         };

         Action<SpRpcResult> erroCallback = result =>
         {
            isReqFighting = false;
            FightManager.RemoveLookFight();
            PropertyManager.Clear();
            SocketConnection.RemoveIgnoreError(2270);
            SocketConnection.RemoveIgnoreError(1848);
            // Error 2270 notifies listeners with the role id, and 1848 shows a tip. Any other code
            // only gets the cleanup above.
            if (result.Error == 2270)
            {
               DispatchEnterFightErro((int)roleId);
            }
            else if (result.Error == 1848) //不满足挑战
            {
               UIManager.ShowFloatTips(LangDefined.GetText("不满足挑战条件"));
            }
         };
         // Errors 1848 and 2270 are muted only for this request. Both the success and error
         // callbacks remove them again.
         SocketConnection.AddIgnoreError(1848);
         SocketConnection.AddIgnoreError(2270);
         SocketConnection.SendAsyncDiscRetry("c4415", new SpTable(
            "UserId", roleId,
            "Pos", _matchPos
         ), enterCallback, erroCallback);
      }

      public override void ReqGood(uint pos)
      {
         // On success the local like count for pos goes up by one, without reading the reply.
         var req = new SpTable("Pos", pos);
         Action<SpRpcResult> callBack = result =>
         {
            GetData((int)pos).like++;
            DispatchReqGoodBack(pos);
         };
         PropertyManager.OpenGet();
         SocketConnection.SendAsyncDiscRetry("c4416", req, callBack);
      }

      public override void ReqRefreshCd(int times = 1)
      {
         // When the legacy flag is set, the whole request goes to the old adapter and none of the
         // checks below run.
         if (OldThroneAdropter.Split_Six_UseOld)
         {
            OldThroneAdropter.ReqRefreshCdAreaSixThroneOld(this);
            return;
         }
         //匹配已经开始
         var state = GetState();
         if (state != 3)
         {
            return;
         }

         // Nothing is sent if the available fight count is already at the maximum.
         if (GetLeftFightTime() >= maxFightTime)
         {
            return;
         }

         Action<SpRpcResult> matchCallback = sp =>
         {
            GetCdShow();
            // The last fight time is moved back by times * fightCd seconds. For example, times 2
            // with fightCd 600 moves it 1200 seconds earlier.
            _lastFightTime = _lastFightTime.AddSeconds(-times * fightCd);
            // If that fills the count, the timer is cleared to MinValue and fightTime is capped at
            // maxFightTime.
            if (GetLeftFightTime() >= maxFightTime)
            {
               _lastFightTime = DateTime.MinValue;
               fightTime = (int)maxFightTime;
            }

            DispatchRefreshCd(times);
         };

         SocketConnection.SendDiscRetry("c4417", new SpTable(
            "Times", times
         ), matchCallback);
      }

      public override void ReqFightLog(uint pos)
      {
         Action<SpRpcResult> matchCallback = result =>
         {
            // The list for each pos is reused. It is created when the key is missing or holds
            // null, then refilled from the reply.
            if (fightLogs.ContainsKey(pos) && fightLogs[pos] != null)
            {
               fightLogs[pos].Clear();
            }
            else
            {
               fightLogs[pos] = new List<ThroneFightLogData>();
            }

            var logs = fightLogs[pos];
            ParseFightLogByProto(pos, result, logs);
            DispatchReqFightLog();
         };

         SocketConnection.SendAsyncDiscRetry("c4412", new SpTable(
            "Pos", pos
         ), matchCallback);
      }

      public override void ReqThroneCurHistory(uint throneId, uint startId, uint Count)
      {
         Action<SpRpcResult> callback = result =>
         {
            ParseThroneHistoryByProto(throneId, result);
            DispatchReqHistoryBack();
         };

         // Results for the given throneId are parsed from the reply; startId and Count select the
         // range the server returns.
         SocketConnection.SendAsync("c4413", new SpTable(
            "Pos", throneId,
            "StartId", startId,
            "Count", Count
         ), callback);
      }

      public override void ReqThroneAllHistory()
      {
         Action<SpRpcResult> callback = result =>
         {
            ParseAllHistoryByProto(result);
            DispatchReqAllHistoryBack();
         };

         // Parses the reply with ParseAllHistoryByProto and notifies listeners, taking no position
         // argument.
         SocketConnection.SendAsyncDiscRetry("c4414", null, callback);
      }



      private void Req_InitInfo()
      {
         Action<SpRpcResult> initCallback = result =>
         {
            // _initTime records the server time when the reply arrived. Shared fields are parsed
            // first, then the six-throne fields; listeners are notified even when the reply has no
            // Data.
            if (result.Data != null)
            {
               _initTime = TimeManager.GetServerLocalDateTime();
               ParseInitProto(result);
               SixPaseInitProto(result);
            }

            DispatchOnInitDataBack();
         };

         SocketConnection.SendAsyncDiscRetry("c4409", null, initCallback);
      }
   }


}
