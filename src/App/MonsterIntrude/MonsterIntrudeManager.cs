/*
 * Keeps one static MonsterIntrudeInfo in step with the server and answers UI queries about it.
 * Init sends the monster-list and own-info requests once function VALUE161 is open, or else waits
 * for a level-up that opens it, and registers push handlers for c2251 updates and c2259 kills.
 * Every request callback and push handler edits _selfInfo.monsterInfos in place and then raises
 * its matching static event. ClearPastMonsterInfo prunes expired entries and re-arms a Tick
 * timeout for the next earliest end time, so expiry keeps running between server messages.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Rank;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.MonsterIntrude
{
    public class MonsterIntrudeManager
    {
        /// <summary>
        /// Static events raised after server data changes; the roleId argument names the monster
        /// entry that changed or was killed.
        /// </summary>
        public static Action<uint> OnMonsterUpdate;
        public static Action<uint> OnMonsterKilled;
        public static Action OnMonsterInfoGet;
        public static Action OnSelfInfoGet;
        public static Action OnFind;
        public static Action OnReqFight;
        /// <summary>
        /// Only ever instance returned by GetSelfInfo; it is never reassigned, so a reference held
        /// by a caller sees every later update.
        /// </summary>
        private static MonsterIntrudeInfo _selfInfo = new MonsterIntrudeInfo();
        public static Action OnReqFightBoss;
        public static Action<uint> OnReqRank;
        /// <summary>
        /// Built fresh by each fight-response callback and handed to the result panel when a fight
        /// is skipped.
        /// </summary>
        public static BattleResultInfo resultTemp;
        public static MonsterIntrudeInfo GetSelfInfo()
        {
            return _selfInfo;
        }

        public static void Init()
        {
            if (LevelOpenVerify.IsOpen(FuncFixedId.VALUE161))
            {
                MonsterIntrudeManager.ReqMonsterList();
                MonsterIntrudeManager.ReqSelfInfo();
            }
            else
            {
                // Removing before adding leaves exactly one subscription even when Init runs more
                // than once.
                UserManager.OnLevelUpgrade -= OnLevelUpgrade;
                UserManager.OnLevelUpgrade += OnLevelUpgrade;
            }

            // Push listeners are registered whether or not the function is open yet.
            SocketConnection.RemoveCommandListener("c2251", OnMonsterInfoUpdate);
            SocketConnection.AddCommandListener("c2251", OnMonsterInfoUpdate);
            SocketConnection.RemoveCommandListener("c2259", OnMonsterInfoKilled);
            SocketConnection.AddCommandListener("c2259", OnMonsterInfoKilled);
        }

        /// <summary>
        /// Unsubscribes on the first level-up at which the function is open, so the initial two
        /// requests are sent only once from here.
        /// </summary>
        private static void OnLevelUpgrade(uint arg1, uint arg2)
        {
            if (LevelOpenVerify.IsOpen(FuncFixedId.VALUE161))
            {
                UserManager.OnLevelUpgrade -= OnLevelUpgrade;
                MonsterIntrudeManager.ReqMonsterList();
                MonsterIntrudeManager.ReqSelfInfo();
            }
        }

        /// <summary>
        /// Counters are reset field by field instead of replacing _selfInfo, so references already
        /// handed out stay valid; the expiry timer and every listener added by Init are also
        /// removed.
        /// </summary>
        public static void Clear()
        {
            _selfInfo.roleId = 0;
            _selfInfo.fightTimes = 0;
            _selfInfo.findTimes  = 0;
            _selfInfo.LevelId    = 0;
            _selfInfo.maxDamage = 0;
            _selfInfo.monsterInfos.Clear();
            Tick.RemoveTimeoutInvoke(OnMonsterPast);
            
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
            SocketConnection.RemoveCommandListener("c2251", OnMonsterInfoUpdate);
            SocketConnection.RemoveCommandListener("c2259", OnMonsterInfoKilled);
        }

        /// <summary>
        /// 是否可以申请发现怪物
        /// </summary>
        /// <returns></returns>
        public static bool CanReqFind(bool showTips = false)
        {
            // Checks run in order: a current definition must exist and joinEndTime must not have
            // passed, joinStartTime must have been reached, then findTimes must be below
            // MonsterIntrude_findTimes; tips appear only when showTips is true.
            DateTime serverTime = TimeManager.GetServerLocalDateTime();

            MonsterIntrudeDefintion def = GetCurrentDef(serverTime);

            if (def == null || serverTime > def.joinEndTime)
            {
                if (showTips)
                {
                    UI.UIManager.ShowFloatTips(LangDefined.GetText("已经结束,无法发现新的魔物"));
                }

                return false;
            }

            if (def != null && serverTime < def.joinStartTime)
            {
                if (showTips)
                {
                    UI.UIManager.ShowFloatTips(LangDefined.GetText("活动还未开始,无法发现新的魔物"));
                }

                return false;
            }

            // GetSelfInfo returns the static field, so this branch is always taken.
            var info = MonsterIntrudeManager.GetSelfInfo();

            if (info != null)
            {
                if (info.findTimes < HotProjectDefined.MonsterIntrude_findTimes)
                {
                    return true;
                }
                else
                {
                    if (showTips)
                    {
                        UI.UIManager.ShowFloatTips(LangDefined.GetText("本日发现怪物已达上限"));
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 是否可以挑战该怪物
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public static bool CanFightMonster(uint roleId, bool showTips = false)
        {
            // A missing entry or one with isEmpty set fails with no tip; only the time-over case
            // can show one.
            var info = MonsterIntrudeManager.GetSelfInfo();

            if (info == null)
            {
                return false;
            }

            var monsterInfo = info.monsterInfos.Find((p) => { return p.roleId == roleId; });

            if (monsterInfo == null || monsterInfo.isEmpty)
            {
                return false;
            }

            if (monsterInfo.isEnd)
            {
                if (showTips)
                {
                    UI.UIManager.ShowFloatTips(LangDefined.GetText("该魔物挑战时间已结束"));
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// fightTimes is raised locally by ReqEnterFight and overwritten from the server by
        /// ReqSelfInfo, so this check reflects both.
        /// </summary>
        public static bool HasFightTimeNomal(bool showTips = false)
        {
            var info = MonsterIntrudeManager.GetSelfInfo();

            if (info != null)
            {
                if (info.fightTimes < HotProjectDefined.MonsterIntrude_fightTimes)
                {
                    return true;
                }
                else
                {
                    if (showTips)
                    {
                        UI.UIManager.ShowFloatTips(LangDefined.GetText("本日挑战魔物已达上限"));
                    }

                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan as GetCurrentDef: true if any definition's window startTime &lt;= now &lt;
        /// endTime contains server time.
        /// </summary>
        public static bool IsOpen()
        {
            DateTime serverTime = TimeManager.GetServerLocalDateTime();
            List<MonsterIntrudeDefintion> list = MonsterIntrudeDefined.GetInstance().list;
            MonsterIntrudeDefintion item;

            foreach (var candidate in list)
            {
                item = candidate;

                if (item.startTime <= serverTime && item.endTime > serverTime)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first definition in list order whose half-open window contains time, or
        /// null; when windows overlap the earlier list item wins.
        /// </summary>
        public static MonsterIntrudeDefintion GetCurrentDef(DateTime time)
        {
            List<MonsterIntrudeDefintion> list = MonsterIntrudeDefined.GetInstance().list;
            MonsterIntrudeDefintion item;

            foreach (var candidate in list)
            {
                item = candidate;

                if (item.startTime <= time && item.endTime > time)
                {
                    return item;
                }
            }

            return null;
        }

        private static void DispatchMonsterList()
        {
            if (OnMonsterInfoGet != null)
            {
                OnMonsterInfoGet();
            }
        }

        public static void ReqMonsterList()
        {
            if (!LevelOpenVerify.IsOpen(FuncFixedId.VALUE161))
            {
                return;
            }

            // The response rebuilds the list: the player's own entry is set aside, the list
            // cleared, the own entry restored, then each received monster is added if its endTime
            // is still in the future.
            Action<SpRpcResult> action = delegate(SpRpcResult s)
                                         {
                                             var info = MonsterIntrudeManager.GetSelfInfo();

                                             // The own entry is built by ReqSelfInfo; keeping it
                                             // here preserves it across the clear, though a
                                             // received item with the same roleId still replaces
                                             // it below.
                                             MonsterInfo tempInfo =
                                                 info.monsterInfos.Find((p) => { return p.roleId == UserManager.roleId; });

                                             info.monsterInfos.Clear();

                                             if (tempInfo != null)
                                             {
                                                 info.monsterInfos.Add(tempInfo);
                                             }

                                             var data = s.Data.ToArray();

                                             if (data != null && data.Length > 0)
                                             {
                                                 foreach (var item in data)
                                                 {
                                                     MonsterInfo mon = CreateMonsterInfoFormProto(item);
                                                     MonsterInfo oldMon = info.monsterInfos.Find(
                                                         (p) => { return p.roleId == mon.roleId; });

                                                     // Removing the old match before adding means the
                                                     // last item received for a roleId wins, and an
                                                     // expired one leaves no entry at all.
                                                     if (oldMon != null) //存在则刷新 否则增加
                                                     {
                                                         info.monsterInfos.Remove(oldMon);
                                                     }

                                                     if (TimeManager.GetServerLocalDateTime() <
                                                         TimeUtil.ToServerLocalDateTime(mon.endTime))
                                                     {
                                                         info.monsterInfos.Add(mon);
                                                     }
                                                 }
                                             }

                                             // Pruning and re-arming the expiry timer happen
                                             // before listeners read the list.
                                             ClearPastMonsterInfo();
                                             DispatchMonsterList();
                                         };


            SocketConnection.SendAsyncDiscRetry("c4391", null, action);
        }

        /// <summary>
        /// Returns null when Uid is absent; every other field is optional and keeps its default of
        /// 0 when missing, and MonsterList items without Pos are skipped.
        /// </summary>
        private static MonsterInfo CreateMonsterInfoFormProto(SpObject item)
        {
            if (item[@"Uid"] != null)
            {
                MonsterInfo mon = new MonsterInfo();
                mon.roleId = item[@"Uid"].AsUint();

                if (item[@"LevelId"] != null)
                {
                    mon.levelId = item[@"LevelId"].AsUint();
                }

                if (item[@"MonsterList"] != null)
                {
                    var ms = SpUtil.ToSpObjectList(item[@"MonsterList"]);

                    foreach (var m in ms)
                    {
                        if (m[@"Pos"] != null)
                        {
                            MonsterHp hp = CreateMonsterHpFromProto(m);

                            mon.hps.Add(hp);
                        }
                    }
                }

                if (item[@"StartTime"] != null)
                {
                    mon.startTime = item[@"StartTime"].AsLong();
                }

                if (item[@"EndTime"] != null)
                {
                    mon.endTime = item[@"EndTime"].AsLong();
                }

                return mon;
            }

            return null;
        }

        /// <summary>
        /// Push handler for c2259: removes the entry with that Uid if one exists and raises
        /// OnMonsterKilled even when no local entry matched; a message without Uid is ignored.
        /// </summary>
        private static void OnMonsterInfoKilled(SpRpcResult s)
        {
            if (s.Data[@"Uid"] != null)
            {
                var info = MonsterIntrudeManager.GetSelfInfo();

                uint roleId = s.Data[@"Uid"].AsUint();

                if (info != null)
                {
                    MonsterInfo mon = info.monsterInfos.Find((p) => { return p.roleId == roleId; });

                    if (mon != null)
                    {
                        info.monsterInfos.Remove(mon);
                    }
                }

                if (OnMonsterKilled != null)
                {
                    OnMonsterKilled(roleId);
                }
            }
        }


        /// <summary>
        /// Push handler for c2251: replaces the entry with the same roleId at its old index so list
        /// order stays stable, or appends a new one; instead the entry is dropped when its endTime
        /// has passed or every HP record is at 0 or below.
        /// </summary>
        private static void OnMonsterInfoUpdate(SpRpcResult s)
        {
            var info = MonsterIntrudeManager.GetSelfInfo();

            var mon = CreateMonsterInfoFormProto(s.Data);

            // Stays false when hps is empty, so an entry with no HP records is never treated as
            // dead.
            bool isAllDead = false;

            if (mon.hps.Count > 0)
            {
                isAllDead = true;

                foreach (var hp in mon.hps)
                {
                    if (hp.hp > 0)
                    {
                        isAllDead = false;
                        break;
                    }
                }
            }

            MonsterInfo oldMon = info.monsterInfos.Find((p) => { return p.roleId == mon.roleId; });

            // idx stays -1 for a roleId not seen before, which sends the new entry to the end of
            // the list.
            int idx = -1;
            if (oldMon != null) //存在则刷新 否则增加
            {
                idx = info.monsterInfos.IndexOf(oldMon);
                info.monsterInfos.Remove(oldMon);
            }

            if (TimeManager.GetServerLocalDateTime() < TimeUtil.ToServerLocalDateTime(mon.endTime) && !isAllDead)
            {
                if (idx >= 0) //原来有就插入
                {
                    info.monsterInfos.Insert(idx, mon);
                }
                else
                {
                    info.monsterInfos.Add(mon);
                }
            }

            ClearPastMonsterInfo();
            DispatchMonsterUpdate(mon.roleId);
        }

        /// <summary>
        /// Pos is read without a null check; Id, Hp and HpMax default to 0 when absent.
        /// </summary>
        private static MonsterHp CreateMonsterHpFromProto(SpObject m)
        {
            MonsterHp hp = new MonsterHp();
            hp.Pos = m[@"Pos"].AsInt();

            if (m[@"Id"] != null)
            {
                hp.id = m[@"Id"].AsLong();
            }

            if (m[@"Hp"] != null)
            {
                hp.hp = m[@"Hp"].AsLong();
            }

            if (m[@"HpMax"] != null)
            {
                hp.HpMax = m[@"HpMax"].AsLong();
            }

            return hp;
        }

        public static void ReqSelfInfo(bool find = false)
        {
            if (!LevelOpenVerify.IsOpen(FuncFixedId.VALUE161))
            {
                return;
            }

            // Each counter is first reset to 0 so a field missing from the response clears the old
            // value rather than keeping it.
            Action<SpRpcResult> action = delegate(SpRpcResult s)
                                         {
                                             var info = MonsterIntrudeManager.GetSelfInfo();

                                             info.roleId = UserManager.roleId;

                                             info.fightTimes = 0;

                                             if (s.Data[@"FightTimes"] != null)
                                             {
                                                 info.fightTimes = s.Data[@"FightTimes"].AsInt();
                                             }

                                             info.maxDamage = 0;

                                             if (s.Data[@"DamageMax"] != null)
                                             {
                                                 info.maxDamage = s.Data[@"DamageMax"].AsLong();
                                             }

                                             info.findTimes = 0;

                                             if (s.Data[@"Times"] != null)
                                             {
                                                 info.findTimes = s.Data[@"Times"].AsInt();
                                             }

                                             // Any existing own entry is removed; a new one is
                                             // added only when LevelId is present, so a response
                                             // without LevelId leaves the player with no own
                                             // entry.
                                             MonsterInfo tempInfo =
                                                 info.monsterInfos.Find((p) => { return p.roleId == UserManager.roleId; });

                                             if (tempInfo != null)
                                             {
                                                 info.monsterInfos.Remove(tempInfo);
                                             }

                                             if (s.Data[@"LevelId"] != null)
                                             {
                                                 MonsterInfo selfMon = new MonsterInfo();
                                                 selfMon.levelId = s.Data[@"LevelId"].AsUint();
                                                 selfMon.roleId  = UserManager.roleId;
                                                 info.monsterInfos.Add(selfMon);

                                                 if (s.Data[@"MonsterList"] != null)
                                                 {
                                                     var m = SpUtil.ToSpObjectList(s.Data[@"MonsterList"]);

                                                     foreach (var o in m)
                                                     {
                                                         MonsterHp hp = CreateMonsterHpFromProto(o);
                                                         selfMon.hps.Add(hp);
                                                     }
                                                 }

                                                 if (s.Data[@"StartTime"] != null)
                                                 {
                                                     selfMon.startTime = s.Data[@"StartTime"].AsLong();
                                                 }

                                                 if (s.Data[@"EndTime"] != null)
                                                 {
                                                     selfMon.endTime = s.Data[@"EndTime"].AsLong();
                                                 }
                                             }

                                             ClearPastMonsterInfo();

                                             DispatchGetSelfInfo();
                                         };

            SocketConnection.SendAsyncDiscRetry("c4395", null, action);
        }

        /// <summary>
        /// Cancels any pending timeout first so at most one is ever scheduled. Walks backwards so
        /// removals do not skip items, finds the earliest endTime still ahead, and fires
        /// OnMonsterPast two seconds after it: server time 12:00:00 with an earliest end of
        /// 12:05:00 gives 302 seconds.
        /// </summary>
        public static void ClearPastMonsterInfo()
        {
            Tick.RemoveTimeoutInvoke(OnMonsterPast);

            MonsterIntrudeInfo info = GetSelfInfo();

            // An empty list returns here, leaving no timer running until new entries arrive.
            if (info.monsterInfos.Count == 0)
            {
                return;
            }

            if (info.monsterInfos.Count > 0)
            {
                DateTime min = DateTime.MaxValue;
                DateTime serverTime = TimeManager.GetServerLocalDateTime();
                for (int i = info.monsterInfos.Count - 1; i >= 0; i--)
                {
                    var mon = info.monsterInfos[i];

                    if (TimeUtil.ToServerLocalDateTime(mon.endTime) < serverTime)
                    {
                        info.monsterInfos.Remove(mon);
                    }
                    else if (TimeUtil.ToServerLocalDateTime(mon.endTime) < min)
                    {
                        min = TimeUtil.ToServerLocalDateTime(mon.endTime);
                    }
                }

                // If every entry was removed in the loop, min stays DateTime.MaxValue and the
                // timeout becomes very long.
                Tick.AddTimeoutInvoke(OnMonsterPast, (float)(min - serverTime).TotalSeconds + 2);
            }
        }

        /// <summary>
        /// Timer callback: prunes and re-arms first, then tells OnMonsterPastCallback subscribers.
        /// </summary>
        private static void OnMonsterPast()
        {
            MonsterIntrudeManager.ClearPastMonsterInfo();

            if (OnMonsterPastCallback != null)
            {
                OnMonsterPastCallback();
            }
        }

        public static Action OnMonsterPastCallback;

        public static void ReqFind()
        {
            // Success increments findTimes locally instead of re-requesting own info, and stores
            // the player's roleId in the panel's _showRoleIdTemp before OnFind fires.
            Action<SpRpcResult> action = delegate(SpRpcResult s)
                                         {
                                             Module.MonsterIntrudeUnkownSpacePanel._showRoleIdTemp =
                                                 UserManager.roleId;
                                             _selfInfo.findTimes++;
                                             DispatchFind();
                                         };

            SocketConnection.SendAsyncDiscRetry("c4390", null, action);
        }

        private static void DispatchFind()
        {
            if (OnFind != null)
            {
                OnFind();
            }
        }

        /// <summary>
        /// AddLookFight and OpenGet run before c4392 is sent with the target Uid; error 2270 is
        /// added to the ignore set for this request and removed again in the success callback.
        /// </summary>
        public static void ReqEnterFight(uint roleId, bool isSkipFight = false)
        {
            FightManager.AddLookFight();
            Property.PropertyManager.OpenGet();
            Action<SpRpcResult> action = delegate(SpRpcResult s)
                                         {
                                             MonsterIntrudeManager.GetSelfInfo().fightTimes++;
                                             // The result is always marked as a win. With
                                             // isSkipFight the result panel opens at once and the
                                             // look-fight is removed; otherwise
                                             // FightManager.LookFight plays the scene from
                                             // tempFightParam.sceneDef.
                                             bool isWin = true;

                                             SceneFightInfo sceneFightInfo = new SceneFightInfo {
                                                 sceneDef = FightManager.tempFightParam.sceneDef
                                             };

                                             resultTemp          = new BattleResultInfo();
                                             resultTemp.isWin    = isWin;
                                             resultTemp.isSkipFight = isSkipFight;
                                             sceneFightInfo.fightWayType = 79;
                                             resultTemp.sceneType = (byte)sceneFightInfo.fightWayType;
                                             if (isSkipFight)
                                             {
                                                 FightManager.RemoveLookFight();
                                                 UI.UIManager.ShowModule("AdventureResultPanel", resultTemp);
                                                 UI.UIManager.HideModule("FightSettingPanel2", true);
                                             }
                                             else
                                             {
                                                 FightManager.LookFight(sceneFightInfo);
                                             }

                                             SocketConnection.RemoveIgnoreError(2270);

                                             DispatchFight();
                                         };

            SpTable spTable = new SpTable(new object[] {
                "Uid", roleId
            });

            SocketConnection.AddIgnoreError(2270);

            SocketConnection.SendAsyncDiscRetry("c4392", spTable, action);
        }

        /// <summary>
        /// Needs a current definition, then checks today's window built on the server date from the
        /// [hour, minute, second] arrays; a bound whose array has fewer than 3 items is skipped.
        /// With start {20,0,0} and end {21,0,0}, 20:30 passes, 19:59 fails the start check and
        /// 21:00:01 fails the end check.
        /// </summary>
        public static bool CanReqFightWorldBoss(bool showTips = false)
        {
            DateTime serverTime = TimeManager.GetServerLocalDateTime();

            if (GetCurrentDef(serverTime) == null)
            {
                if (showTips)
                {
                    UI.UIManager.ShowFloatTips(LangDefined.GetText("活动已结束,无法挑战"));
                }
                return false;
            }
            if (HotProjectDefined.MonsterIntrude_fightStartTime.Length >= 3)
            {
                int hour = HotProjectDefined.MonsterIntrude_fightStartTime[0];
                int min = HotProjectDefined.MonsterIntrude_fightStartTime[1];
                int sec = HotProjectDefined.MonsterIntrude_fightStartTime[2];

                DateTime startTime = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, hour, min, sec);

                if (serverTime < startTime)
                {
                    if (showTips)
                    {
                        UI.UIManager.ShowFloatTips(LangDefined.GetText("本日挑战还未开始,无法挑战"));
                    }
                    return false;
                }
            }

            if (HotProjectDefined.MonsterIntrude_fightEndTime.Length >= 3)
            {
                int hour = HotProjectDefined.MonsterIntrude_fightEndTime[0];
                int min = HotProjectDefined.MonsterIntrude_fightEndTime[1];
                int sec = HotProjectDefined.MonsterIntrude_fightEndTime[2];

                DateTime endTime = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, hour, min, sec);

                if (serverTime > endTime)
                {
                    if (showTips)
                    {
                        UI.UIManager.ShowFloatTips(LangDefined.GetText("本日挑战已经结束,无法挑战"));
                    }
                    return false;
                }
            }

            return true;
        }

        public static void ReqEnterFightWorldBoss(bool isSkipFight)
        {
            FightManager.AddLookFight();
            Property.PropertyManager.OpenGet();
            Action<SpRpcResult> action =
                delegate(SpRpcResult s)
                {
                    bool isWin = true;

                    SceneFightInfo sceneFightInfo = new SceneFightInfo {
                        sceneDef = FightManager.tempFightParam.sceneDef
                    };

                    resultTemp          = new BattleResultInfo();
                    resultTemp.isWin    = isWin;
                    resultTemp.isSkipFight = isSkipFight;
                    sceneFightInfo.fightWayType = 80;
                    resultTemp.sceneType = (byte)sceneFightInfo.fightWayType;
                    if (s.Data[@"Score"] != null)
                    {
                        resultTemp.passHotData["score"] = s.Data[@"Score"].AsLong().ToString();
                        var newScore = s.Data[@"Score"].AsLong();

                        var info = MonsterIntrudeManager.GetSelfInfo();

                        if (newScore > info.maxDamage)
                        {
                            info.maxDamage = newScore;
                        }
                    }

                    if (isSkipFight)
                    {
                        FightManager.RemoveLookFight();
                        UI.UIManager.ShowModule("AdventureResultPanel", resultTemp);
                        UI.UIManager.HideModule("FightSettingPanel2", true);
                    }
                    else
                    {
                        FightManager.LookFight(sceneFightInfo);
                    }

                    DispatchFightBoss();
                };

            // The request is built after the callback: the choice made in group 1 selects the
            // chaos boss definition within the current worldBossGroup, and nothing is sent when
            // group 1 has no choice.
            var monsterIntrudeDefintion = GetCurrentDef(TimeManager.GetServerLocalDateTime());

            var selectDef = Module.MonsterIntrudeChooseGroup.GetCurrentSelectDef(1);

            if (selectDef == null)
            {
                return;
            }

            var chaosBossDefine =
                MonsterIntrudeDefined.GetInstance().GetChaosBossDefine(selectDef.id,
                                                                       monsterIntrudeDefintion.worldBossGroup);
            // Joins the chosen definition id of each entry group with commas, skipping groups with
            // no choice: groups [2,3,4] with choices 11 and 14 in groups 2 and 4 give "11,14".
            var index = 0;
            string ids = "";
            for (int i = 0; i < chaosBossDefine.entryGroup.Length; i++)
            {
                var tryGetDef = Module.MonsterIntrudeChooseGroup.GetCurrentSelectDef(chaosBossDefine.entryGroup[i]);
                if (tryGetDef != null)
                {
                    if (index == 0)
                    {
                        ids += tryGetDef.id.ToString();
                    }
                    else
                    {
                        ids = ids + "," + tryGetDef.id.ToString();
                    }

                    index++;
                }
            }



            SpTable spTable = new SpTable(new object[] {
                                                           "Entry", ids
                                                       });
            SocketConnection.SendAsyncDiscRetry("c4393", spTable, action);
        }


        public static void ReqRankInfo(uint roleId)
        {
            // Caches the rank list on the matching MonsterInfo.rankInfo: the old list is returned
            // to its pool and replaced by a fresh one stamped with CacheTime. Rank and Score
            // default to 0, Param and Param1 are set only when present, and each row is parsed as
            // RankType.ARENA. OnReqRank fires even when no entry matched roleId.
            Action<SpRpcResult> action = delegate(SpRpcResult result)
                                         {
                                             var info = MonsterIntrudeManager.GetSelfInfo();

                                             if (info != null)
                                             {
                                                 var monInfo =
                                                     info.monsterInfos.Find((p) => { return p.roleId == roleId; });

                                                 if (monInfo != null)
                                                 {
                                                     RankInfoList<RankInfo> list = monInfo.rankInfo;

                                                     if (list == null)
                                                     {
                                                         list          = new RankInfoList<RankInfo>();
                                                         monInfo.rankInfo = list;
                                                     }

                                                     list.PutToPool();
                                                     list.list = new List<RankInfo>();
                                                     list.CacheTime = TimeManager.GetServerLocalDateTime();
                                                     DateTime serTime = TimeManager.GetServerLocalDateTime();


                                                     if (result.Data[@"Rank"] != null)
                                                     {
                                                         list.rank = result.Data[@"Rank"].AsUint();
                                                     }
                                                     else
                                                     {
                                                         list.rank = 0;
                                                     }

                                                     if (result.Data[@"Score"] != null)
                                                     {
                                                         list.score = result.Data[@"Score"].AsLong();
                                                     }
                                                     else
                                                     {
                                                         list.score = 0;
                                                     }

                                                     if (result.Data[@"Param"] != null)
                                                     {
                                                         list.param = result.Data[@"Param"].AsLong();
                                                     }

                                                     if (result.Data[@"Param1"] != null)
                                                     {
                                                         list.param1 = result.Data[@"Param1"].AsInt();
                                                     }

                                                     var rankObjects = SpUtil.ToSpObjectArray(result.Data[@"RankList"]);

                                                     if (rankObjects != null)
                                                     {
                                                         for (int i = 0; i < rankObjects.Length; i++)
                                                         {
                                                             RankInfo rankInfo =
                                                                 RankInfo.CreateFromProto(rankObjects[i], RankType.ARENA);
                                                             rankInfo.type = RankType.ARENA;
                                                             list.list.Add(rankInfo);
                                                         }
                                                     }
                                                 }
                                             }

                                             DispatchRank(roleId);
                                         };
            SpTable spTable = new SpTable(new object[] {
                                                           "Uid", roleId
                                                       });

            SocketConnection.SendAsyncDiscRetry("c4394", spTable, action);
        }

        /// <summary>
        /// Each Dispatch helper raises its event only when it has subscribers.
        /// </summary>
        private static void DispatchFightBoss()
        {
            if (OnReqFightBoss != null)
            {
                OnReqFightBoss();
            }
        }

        private static void DispatchRank(uint roleId)
        {
            if (OnReqRank != null)
            {
                OnReqRank(roleId);
            }
        }

        private static void DispatchFight()
        {
            if (OnReqFight != null)
            {
                OnReqFight();
            }
        }

        private static void DispatchGetSelfInfo()
        {
            if (OnSelfInfoGet != null)
            {
                OnSelfInfoGet();
            }
        }

        private static void DispatchMonsterUpdate(uint roleId)
        {
            if (OnMonsterUpdate != null)
            {
                OnMonsterUpdate(roleId);
            }
        }
    }
}
