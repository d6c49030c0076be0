/*
 * Tracks the guild boss dungeon for the local player: the current level and its bosses, challenge
 * counts, buff count, combat logs, damage rankings and buff logs. RequestDuplicateProcess loads
 * the full state into currentInfo. The c2205 and c2217 push handlers then patch that state in
 * place, and the c3195, c3596, c3170 and c4237 replies update counters and per-level caches. Every
 * change is announced through a public Action field, which listeners subscribe to. Initialize must
 * run before pushes or daily resets are handled, and ReLogining or Reset clear what was gathered.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Award;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Guild
{
    /// <summary>
    /// 工会副本BOSS handler
    /// </summary>
    public class GuildDuplicateBossHandler
    {
        /// <summary>
        /// 副本获取信息是否有完成
        /// </summary>
        public bool isGetInfo = false;

        /// <summary>
        /// Damage ranking of the level in _rankLevelId, kept apart from _rankDict so that it can
        /// expire by _rankTime; rankings for other levels go to _rankDict and stay until Reset.
        /// </summary>
        private List<GuildRankInfo> _rankList = new List<GuildRankInfo>();
        private Dictionary<uint, List<GuildRankInfo>> _rankDict = new Dictionary<uint, List<GuildRankInfo>>();
        private uint _rankLevelId;
        private DateTime _rankTime;
        /// <summary>
        /// Freshness window in minutes for the current level's ranking, used by HasRank.
        /// </summary>
        public int Minutes = 5;
        /// <summary>
        /// Combat logs for _logLevelId, timestamped by _logTime; logs of other levels are kept in
        /// _logDict until Reset.
        /// </summary>
        private List<GuildDuplicateLogInfo> _logList = new List<GuildDuplicateLogInfo>();
        private Dictionary<uint, List<GuildDuplicateLogInfo>> _logDict = new Dictionary<uint, List<GuildDuplicateLogInfo>>();
        private uint _logLevelId;
        private DateTime _logTime;

        /// <summary>
        /// Today's buff purchase logs, capped at 100 entries by ReqDuplicateBuffLog.
        /// </summary>
        public List<GuildDuplicateBuffLogInfo> _bufflogs = new List<GuildDuplicateBuffLogInfo>();

        /// <summary>
        /// 当前的信息
        /// </summary>
        public GuildDuplicateInfo currentInfo;

        /// <summary>
        /// Buff数量
        /// </summary>
        public int buffNum = 0;

        /// <summary>
        /// 战斗结果信息
        /// </summary>
        public BattleResultInfo resultInfo;

        /// <summary>
        /// Server-local time at which the last buff log reply was received.
        /// </summary>
        public DateTime _buffLogTime;

        /// <summary>
        /// 挑战次数
        /// </summary>
        public int useTimes = 0;

        /// <summary>
        /// Set by a full state refresh so that an EnterFight reply arriving afterwards does not add
        /// a second use on top of the server's count.
        /// </summary>
        private bool isAreadyUpdateTime = false;

        /// <summary>
        /// Buff奖励Id
        /// </summary>
        public uint buffAwardId
        {
            get
            {
                return HotProjectDefined.guildBossBuffAwardId;
            }
        }

        /// <summary>
        /// 挑战次数奖励Id
        /// </summary>
        public uint timesAwardId
        {
            get
            {
                return HotProjectDefined.guildBossAwardId;
            }
        }
        /// <summary>
        /// 最大的挑战次数
        /// </summary>
        public int maxTimse
        {
            get
            {
                // Adds the award definition's limit to the free count, so a missing definition
                // leaves only the free times; for example, 3 free plus a limit of 2 gives 5.
                int addTimes = 0;
                AwardDefinition def = AwardDefined.GetInstance().GetAwardDefinition(timesAwardId);
                if (def != null)
                {
                    addTimes = def.limit;
                }
                return HotProjectDefined.guildBossFreeTimes + addTimes;
            }
        }

        /// <summary>
        /// 剩余的挑战次数
        /// </summary>
        public int leftTimes
        {
            get
            {
                // Adds the times granted by the award to the free count and subtracts useTimes,
                // with no clamp; for example, 3 free + 2 granted − 4 used = 1.
                int times = AwardManager.GetTimes(timesAwardId);
                return HotProjectDefined.guildBossFreeTimes + times - useTimes;
            }
        }

        /// <summary>
        /// 获取血量的剩余比例
        /// </summary>
        /// <returns></returns>
        public float GetBloodPercent()
        {
            // With no state or no bosses, the boss counts as full health.
            if (currentInfo == null || currentInfo.bossList.Count <= 0)
            {
                return 1.0f;
            }
            // Sums health over all bosses, so bosses at 300/1000 and 200/1000 give 500/2000 =
            // 0.25.
            float blood = 0;
            float bloodMax = 0;
            for (int i = 0; i < currentInfo.bossList.Count; i++)
            {
                blood += currentInfo.bossList[i].blood;
                bloodMax += currentInfo.bossList[i].bloodMax;
            }
            // A total of zero, in either current or maximum health, also returns 1.0 rather than
            // 0.
            if (blood == 0 || bloodMax == 0)
            {
                return 1.0f;
            }
            return blood / bloodMax;
        }

        /// <summary>
        /// 是否通关
        /// </summary>
        /// <returns></returns>
        public bool Blood()
        {
            // An empty or missing boss list counts as not cleared.
            if (currentInfo == null || currentInfo.bossList.Count <= 0)
            {
                return false;
            }
            float blood = 0;
            // Returns false at the first boss with health above zero, so true means every boss is
            // at zero or below.
            for (int i = 0; i < currentInfo.bossList.Count; i++)
            {
                blood = currentInfo.bossList[i].blood;
                if (blood > 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 初始设置
        /// </summary>
        public void Initialize()
        {
            // Reset runs first, so cached logs, ranks and isGetInfo start empty.
            Reset();
            // The -= before += keeps OnNotInGuild subscribed once even if Initialize runs again;
            // the time reset and socket listeners follow the same remove-then-add order.
            GuildManager.OnNotInGuild -= this.OnNotInGuild;
            GuildManager.OnNotInGuild += this.OnNotInGuild;
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            TimeManager.AddTimeResetListener(TimeResetListener);
            SocketConnection.RemoveCommandListener("c2205", OnBossStateNotify); // 工会副本状态更新
            SocketConnection.RemoveCommandListener("c2217", OnBossBuffNotify); // 工会副本BUFF 次数
            SocketConnection.AddCommandListener("c2205", OnBossStateNotify);
            SocketConnection.AddCommandListener("c2217", OnBossBuffNotify);
        }

        /// <summary>
        /// 重连
        /// </summary>
        public void ReLogining()
        {
            // Unregisters everything Initialize registered, so Initialize must be called again
            // before pushes or daily resets are handled.
            SocketConnection.RemoveCommandListener("c2205", OnBossStateNotify); // 工会副本状态更新
            SocketConnection.RemoveCommandListener("c2217", OnBossBuffNotify); // 工会副本BUFF 次数
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            GuildManager.OnNotInGuild -= this.OnNotInGuild;
            Reset();
        }

        private void OnNotInGuild()
        {
            // Clears state only when the player really has no guild.
            if (GuildManager.currentGuildInfo == null)
            {
                Reset();
            }
        }

        #region BOSS SocketConnection
        // c2217 工会副本BUFF 次数
        private void OnBossBuffNotify(SpRpcResult obj)
        {
            // Num is a delta, not a total, and the sum is floored at zero; for example, 2 plus −5
            // gives 0.
            if (obj != null && obj.Data["Num"] != null)
            {
                int addNum = obj.Data["Num"].AsInt();
                buffNum += addNum;
                if (buffNum < 0)
                {
                    buffNum = 0;
                }
                DispatchBuffNumChange();
            }
        }

        // 工会副本状态更新
        private void OnBossStateNotify(SpRpcResult obj)
        {
            // Pushes are ignored until RequestDuplicateProcess has filled currentInfo.
            if (obj != null && obj.Data["LevelId"] != null && currentInfo != null)
            {
                uint levelId = obj.Data["LevelId"].AsUint();
                // A push for a different level only marks the state as stale through isGetInfo,
                // leaving currentInfo untouched until the next full request.
                if (currentInfo.levelId == levelId)
                {
                    SpObject[] duplicateArray = SpUtil.ToSpObjectArray(obj.Data["DuplicateList"]);
                    if (duplicateArray != null)
                    {
                        for (int i = 0; i < duplicateArray.Length; i++)
                        {
                            SpObject proto = duplicateArray[i];
                            if (proto["Id"] != null)
                            {
                                uint bossId = proto["Id"].AsUint();

                                // The lookup runs on a copy, so RemoveAt below shrinks only the
                                // copy and never currentInfo.bossList.
                                List<GuildDuplicateBossInfo> bossList = new List<GuildDuplicateBossInfo>();
                                bossList.AddRange(currentInfo.bossList);
                                int index = bossList.FindIndex(x => x.bossId == bossId);
                                if (index != -1)
                                {
                                    // Health fields absent from the push keep their previous
                                    // values.
                                    if (duplicateArray[i]["Blood"] != null)
                                    {
                                        bossList[index].blood = proto["Blood"].AsLong();
                                    }
                                    if (duplicateArray[i]["BloodMax"] != null)
                                    {
                                        bossList[index].bloodMax = proto["BloodMax"].AsLong();
                                    }
                                    bossList.RemoveAt(index);
                                }
                                else
                                {
                                    // A boss id not yet known is built from the pushed record and
                                    // appended to currentInfo.bossList.
                                    GuildDuplicateBossInfo info = GuildDuplicateBossInfo.CreateProto(proto);
                                    info.bossId = bossId;
                                    currentInfo.bossList.Add(info);
                                }
                            }
                        }
                    }
                    // Once every boss on the level is killed, isGetInfo drops to false so the next
                    // view reloads the full state.
                    if (IsEndCurrent())
                    {
                        isGetInfo = false;
                    }
                }
                else
                {
                    isGetInfo = false;
                }
                // Listeners are notified on both the same-level and the other-level path.
                DispatchBossState();
            }

        }

        /// <summary>
        /// 是否结束
        /// </summary>
        /// <returns></returns>
        public bool IsEndState()
        {
            // Differs from IsEndCurrent in also requiring the level to be at least the configured
            // maximum level id, so clearing an earlier level returns false here.
            if (currentInfo != null && currentInfo.bossList != null && currentInfo.bossList.Count > 0)
            {
                if (currentInfo.levelId < GuildDuplicateDefined.GetInstance().maxLevelId)
                {
                    return false;
                }
                for (int i = 0; i < currentInfo.bossList.Count; i++)
                {
                    if (currentInfo.bossList[i].killType != GuildHuntBossState.Killed)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否结束当前的
        /// </summary>
        /// <returns></returns>
        public bool IsEndCurrent()
        {
            // Returns true only when a non-empty boss list has every boss in the Killed state; a
            // missing or empty list gives false.
            if (currentInfo != null && currentInfo.bossList != null && currentInfo.bossList.Count > 0)
            {
                for (int i = 0; i < currentInfo.bossList.Count; i++)
                {
                    if (currentInfo.bossList[i].killType != GuildHuntBossState.Killed)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Raised by RequestDuplicateDpsRankList with the level, the rank type and the ranked list.
        /// </summary>
        private void DispatchRequestDuplicateDpsRank(uint levelId, GuildHuntRankType type, List<GuildRankInfo> list)
        {
            OnRequestDuplicateDpsRank?.Invoke(levelId, type, list);
        }
        public Action<uint, GuildHuntRankType, List<GuildRankInfo>> OnRequestDuplicateDpsRank;


        /// <summary>
        /// 进入工会副本
        /// </summary>
        public void RequestDuplicateProcess()
        {
            // Requires the GuildHunt function to be open and the player to be in a guild;
            // otherwise nothing is sent and currentInfo keeps its old value.
            if (LevelOpenVerify.IsOpen(FuncFixedId.GuildHunt, false))
            {
                if (GuildManager.currentGuildInfo == null)
                {
                    return;
                }
                Action<SpRpcResult> onBack = delegate (SpRpcResult result)
                {
                    // The reply replaces currentInfo wholesale, dropping every earlier push
                    // update.
                    currentInfo = GuildDuplicateInfo.CreateSproto(result);
                    if (currentInfo.bossList != null)
                    {
                        // Boss entries whose id is 0 are dropped, so lookups by bossId only see
                        // real bosses.
                        currentInfo.bossList.RemoveAll(p => p.bossId == 0);
                    }
                    // The server's count replaces the local useTimes, and the flag tells a pending
                    // EnterFight reply not to increment it again.
                    useTimes = (int)currentInfo.times;
                    isAreadyUpdateTime = true;
                    // buffNum falls back to 0 when the reply carries no BuffNum.
                    buffNum = 0;
                    if (result.Data["BuffNum"] != null)
                    {
                        buffNum = result.Data["BuffNum"].AsInt();
                    }
                    isGetInfo = true;
                    DispatchGuildDuplicateProcessBack();
                };

                SocketConnection.SendAsyncDiscRetry("c3163", null, onBack);
            }
        }

        /// <summary>
        /// Clears the log and rank caches and the ready flag, but leaves currentInfo, useTimes,
        /// buffNum and the buff logs as they are.
        /// </summary>
        public void Reset()
        {           
            isGetInfo = false;
            _logDict.Clear();
            _logList.Clear();
            _logLevelId = 0;
            _rankDict.Clear();
            _rankList.Clear();
            _rankLevelId = 0;         
        }

        private void TimeResetListener(TimeResetType type)
        {
            // Only the Zero reset type triggers a reload, and only while GuildDuplicate is open;
            // RequestDuplicateProcess then also checks GuildHunt.
            if (type == TimeResetType.Zero)
            {
                if (LevelOpenVerify.IsOpen(FuncFixedId.GuildDuplicate, false))
                {
                    RequestDuplicateProcess();
                }
            }
        }

        /// <summary>
        /// 进入战斗
        /// </summary>
        /// <param name="levelId"></param>
        /// <param name="isSkip"></param>
        public void EnterFight(uint levelId, bool isSkip)
        {
            // Cleared before sending, so any full refresh that lands before the reply is detected
            // in the callback.
            isAreadyUpdateTime = false;
            // AddLookFight is called before the request; the skip path balances it with
            // RemoveLookFight, while the other path passes the fight on to LookFight.
            FightManager.AddLookFight();
            Action<SpRpcResult> onBack = delegate (SpRpcResult result)
            {
                // Counts the attempt locally only when no full refresh has already brought the
                // server's count.
                if (!isAreadyUpdateTime)
                {
                    useTimes++;
                }
                if (result.Data["IsWin"] != null)
                {
                    result.Data["IsWin"].AsBoolean();
                }
                resultInfo = BattleResultInfo.CreateFromProto_3195(result.Data);
                resultInfo.sceneType = (int)FightManager.FightType.GuildDuplicate;
                resultInfo.isWin = true;
                // A skipped fight goes straight to the result panel with isSkipFight set.
                if (isSkip)
                {
                    resultInfo.isSkipFight = true;
                    FightManager.RemoveLookFight();
                    UIManager.ShowModule(PanelName.AdventureResultPanel, resultInfo);
                }
                else
                {
                    SceneFightInfo fightInfo = new SceneFightInfo();
                    fightInfo.fightWayType = (int)FightManager.FightType.GuildDuplicate;
                    LevelDefinition levelDef = DuplicateDefined.GetInstance().GetLevelDefinition((uint)DupicateType.Guild ,levelId);
                    // The scene comes from the level's bgPreview when it is set and resolves;
                    // otherwise the guild section's bgPreview is used.
                    if (levelDef != null && levelDef.bgPreview != 0)
                    {
                        fightInfo.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(levelDef.bgPreview);
                    }
                    if (fightInfo.sceneDef == null)
                    {
                        SectionDefinition secDef = DuplicateDefined.GetInstance().GetSectionDefinition((uint)DupicateType.Guild);
                        fightInfo.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(secDef.bgPreview);
                    }
                    FightManager.LookFight(fightInfo);
                }
                // Listeners get the result on both the skipped and the played path.
                DispatchGuildDuplicateFinish(resultInfo);
            };
            SpObject data = new SpTable("LevelId", levelId);
            SocketConnection.SendAsyncDiscRetry("c3195", data, onBack);
        }

        public Action OnGuildDuplicateProcessBack;

        public Action OnBossStateBack;

        public Action OnBuffNumChange;

        public Action OnBuyBuff;

        public Action<BattleResultInfo> OnGuildDuplicateFinish;

        public Action<List<GuildDuplicateLogInfo>> OnGuildDuplicateLogBack;

        public Action<List<GuildDuplicateBuffLogInfo>> OnGuildDuplicateBuffInfoBack;

        private void DispatchGuildDuplicateProcessBack()
        {
            if (OnGuildDuplicateProcessBack != null)
            {
                OnGuildDuplicateProcessBack();
            }
        }

        private void DispatchBossState()
        {
            if (OnBossStateBack != null)
            {
                OnBossStateBack();
            }
        }

        private void DispatchBuffNumChange()
        {
            if (OnBuffNumChange != null)
            {
                OnBuffNumChange();
            }
        }

        /// <summary>
        /// 购买Buff
        /// </summary>
        public void BuyBuff()
        {
            // Shows a tip and notifies listeners on reply; it does not change buffNum itself.
            Action<SpRpcResult> onBack = delegate (SpRpcResult result)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("激活Buff成功"));
                DispatchBuyBuff();
            };
            SocketConnection.SendAsync("c3194", null, onBack);
        }

        private void DispatchBuyBuff()
        {
            if (OnBuyBuff != null)
            {
                OnBuyBuff();
            }
        }

        private void DispatchGuildDuplicateFinish(BattleResultInfo resultInfo)
        {
            if (OnGuildDuplicateFinish != null)
            {
                OnGuildDuplicateFinish(resultInfo);
            }
        }

        /// <summary>
        /// 有战报
        /// </summary>
        public bool HasLog(uint levelId)
        {
            // The current level's log counts as present only for one second after it was fetched;
            // for example, fetched at 0.4 s and checked at 1.2 s gives 0.8 s and true, while a
            // check at 1.5 s gives false.
            if (levelId == _logLevelId)
            {
                if ((TimeManager.GetServerLocalDateTime() - _logTime).TotalSeconds < 1)
                {
                    return true;
                }
            }
            else if (_logDict.ContainsKey(levelId))
            {
                return true;
            }
            return false;
        }

        public List<GuildDuplicateLogInfo> GetLog(uint levelId)
        {
            if (levelId == _logLevelId)
            {
                // Returns the live cache list even when stale; HasLog decides whether to refetch.
                // The list is cleared and refilled by the next reply for this level.
                return _logList;
            }
            else if (_logDict.ContainsKey(levelId))
            {
                return _logDict[levelId];
            }
            // null means nothing has been fetched for the level.
            return null;
        }

        public void RequestDuplicateLog(uint levelId)
        {
            Action<SpRpcResult> onBack = p =>
            {
                var logs = new List<GuildDuplicateLogInfo>();
                var objs = p.Data.ToArray();
                if (objs != null)
                {
                    for (var i = 0; i < objs.Length; i++)
                    {
                        var r = GuildDuplicateLogInfo.CreateFromProto(objs[i]);
                        logs.Add(r);
                    }
                }

                // Reads currentInfo.levelId, so RequestDuplicateProcess must have filled
                // currentInfo before this reply arrives.
                if (currentInfo.levelId == levelId)
                {
                    _logLevelId = levelId;
                    _logTime = TimeManager.GetServerLocalDateTime();
                    _logList.Clear();
                    _logList.AddRange(logs);
                }
                else
                {
                    _logDict[levelId] = logs;
                }
                // Listeners receive the new list, not the cache instance.
                DispatchGuildDuplicateLogBack(logs);

            };
            SpObject send = new SpTable("LevelId", levelId);
            SocketConnection.SendAsync("c3596", send, onBack);
        }

        private void DispatchGuildDuplicateLogBack(List<GuildDuplicateLogInfo> list)
        {
            if (OnGuildDuplicateLogBack != null)
            {
                OnGuildDuplicateLogBack(list);
            }
        }

        public bool HasRank(uint levelId)
        {
            if (levelId == _rankLevelId)
            {
                // Same scheme as HasLog, but the current level's ranking stays fresh for Minutes
                // minutes; with 5, a ranking fetched 4.9 minutes ago is reused and one fetched 5
                // minutes ago is not.
                if ((TimeManager.GetServerLocalDateTime() - _rankTime).TotalMinutes < Minutes)
                {
                    return true;
                }
            }
            else if (_rankDict.ContainsKey(levelId))
            {
                return true;
            }
            return false;
        }

        public List<GuildRankInfo> GetRank(uint levelId)
        {
            if (levelId == _rankLevelId)
            {
                // Returns the live cached list, which the next ranking reply for this level clears
                // and refills.
                return _rankList;
            }
            else if (_rankDict.ContainsKey(levelId))
            {
                return _rankDict[levelId];
            }
            return null;
        }
        
        /// <summary>
        /// type is cast to GuildHuntRankType for both the entries and the listeners; it defaults to
        /// 1.
        /// </summary>
        public void RequestDuplicateDpsRankList(uint levelId, byte type = 1)
        {
            Action<SpRpcResult> onBack = p =>
            {
                var ranks = new List<GuildRankInfo>();
                var objs = p.Data.ToArray();
                if (objs != null)
                {
                    for (var i = 0; i < objs.Length; i++)
                    {
                        var r = GuildRankInfo.CreateFromProto(objs[i]);
                        r.type = (GuildHuntRankType)type;
                        // Rank comes from reply order, so the first entry is rank 1 and the third
                        // is rank 3.
                        r.rank = i + 1;
                        ranks.Add(r);
                    }
                }

                // Like the log reply, this requires currentInfo to be set and caches the current
                // level separately with a timestamp.
                if (currentInfo.levelId == levelId)
                {
                    _rankLevelId = levelId;
                    _rankTime = TimeManager.GetServerLocalDateTime();
                    _rankList.Clear();
                    _rankList.AddRange(ranks);
                }
                else
                {
                    _rankDict[levelId] = ranks;
                }
                DispatchRequestDuplicateDpsRank(levelId, (GuildHuntRankType)type, ranks);

            };
            SpObject send = new SpTable("LevelId", levelId, "Type", type);
            SocketConnection.Send("c3170", send, onBack);
        }

        /// <summary>
        /// 工会副本Buff日志
        /// </summary>
        public void ReqDuplicateBuffLog()
        {
            Action<SpRpcResult> onBack = p =>
            {
                // Each reply rebuilds the list from scratch instead of appending.
                _bufflogs.Clear();
                _buffLogTime = TimeManager.GetServerLocalDateTime();
                if (p.Data["BuffLogList"] != null)
                {
                    foreach (var item in SpUtil.ToSpObjectArray(p.Data["BuffLogList"]))
                    {
                        var info = GuildDuplicateBuffLogInfo.CreateFromProto(item);
                        // Entries not dated today are skipped.
                        if (TimeManager.IsInTodayTimeLocal(info.time))
                        {
                            // At 100 entries the oldest kept entry is dropped before adding; for
                            // example, 105 entries from today leave the last 100.
                            if (_bufflogs.Count == 100)
                            {
                                _bufflogs.RemoveAt(0);
                            }
                            _bufflogs.Add(info);
                        }
                    }
                }
                // Listeners receive the live _bufflogs list, which the next reply clears.
                DispatchGuildDuplicateBuffBack(_bufflogs);

            };
            
            SocketConnection.Send("c4237",null, onBack);
        }


        private void DispatchGuildDuplicateBuffBack(List<GuildDuplicateBuffLogInfo> list)
        {
            if (OnGuildDuplicateBuffInfoBack != null)
            {
                OnGuildDuplicateBuffInfoBack(list);
            }
        }

        #endregion
    }

    /// <summary>
    /// One buff purchase record from c4237, built field by field by CreateFromProto.
    /// </summary>
    public class GuildDuplicateBuffLogInfo
    {
        public uint roleId;

        public uint headImg;

        public uint headBorder;

        public string nickName;

        public DateTime time;

        public uint levelId;

        public string headPath;

        /// <summary>
        /// Fields missing from the record keep their defaults, except for the fallbacks below.
        /// </summary>
        public static GuildDuplicateBuffLogInfo CreateFromProto(SpObject spObject)
        {
            GuildDuplicateBuffLogInfo info = new GuildDuplicateBuffLogInfo();

            if (spObject["UserId"] != null)
            {
                info.roleId = spObject["UserId"].AsUint();
            }
            if (spObject["HeadImgId"] != null)
            {
                info.headImg = spObject["HeadImgId"].AsUint();
            }
            if (spObject["HeadBorder"] != null)
            {
                info.headBorder = spObject["HeadBorder"].AsUint();
            }
            // A head image or border of 0, whether missing or sent as zero, is replaced by the
            // project defaults.
            if (info.headImg == 0)
            {
                info.headImg = ProjectDefined.GetInstance().headImgId;
            }
            if (info.headBorder == 0)
            {
                info.headBorder = ProjectDefined.GetInstance().headBorderId;
            }
            // headPath becomes an empty string when missing, while nickName stays null when
            // missing.
            if (spObject["HeadPath"] != null)
            {
                info.headPath = spObject["HeadPath"].AsString();
            }
            else
            {
                info.headPath = String.Empty;
            }
            if (spObject["Nickname"] != null)
            {
                info.nickName = spObject["Nickname"].AsString();
            }
            if (spObject["LevelId"] != null)
            {
                info.levelId = spObject["LevelId"].AsUint();
            }
            if (spObject["Time"] != null)
            {
                // The long server timestamp is converted by TimeUtil to server-local time, which
                // the today check in ReqDuplicateBuffLog relies on.
                info.time = TimeUtil.ToServerLocalDateTime(spObject["Time"].AsLong());
            }

            return info;
        }
    }
}
