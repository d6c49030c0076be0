/*
 * Holds the client-side state for one throne arena mode and supplies the shared logic that
 * concrete handlers build on. Server replies arrive as SpRpcResult objects and are parsed into
 * fields and collections: per-position throne data, opponent lists, fight logs, honour histories
 * and the server-area board. After parsing, the subclass raises an event through the Dispatch
 * methods, and those events reach ThroneNewManager only while this handler is its curHandler.
 * Fight attempts regenerate over time: the count comes from fightTime, _lastFightTime, fightCd and
 * maxFightTime together, so CutFightTime, GetLeftFightTime and GetCdShow must agree on that model.
 * Daily open hours come from dailyStartTime and dailyEndTime, and the virtual request and lookup
 * methods are meant to be overridden by each mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Sproto;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.Duplicate;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.App.Fight;
using Dalnoro.App.Arena;
using Dalnoro.App.Property;
using Dalnoro.App.Item;
using Dalnoro.App.Scene;

namespace Dalnoro.App.ThroneNew
{
    /// <summary>
    /// 擂台处理器基类
    /// </summary>
    public class BaseThroneNewHandler
    {
        /// <summary>
        /// Opponents filled by ParseMatchInfo and kept sorted by ascending rank. ParseMatchInfo
        /// appends without clearing, and ParseRankChange empties the list when the player reaches
        /// rank 1.
        /// </summary>
        public List<ThronePlayerInfo> matchTemp = new List<ThronePlayerInfo>();
        public List<FightMirrorInfo> MirroTemp = new List<FightMirrorInfo>();
        /// <summary>
        /// Set on every rank-change push, whoever it concerns. Nothing in this class reads or
        /// resets it.
        /// </summary>
        public bool targetDrity;
        /// <summary>
        /// Seconds needed to regain one fight attempt. GetLeftFightTime and GetCdShow divide and
        /// take the remainder by this value.
        /// </summary>
        public uint fightCd;
        /// <summary>
        /// Cap on stored fight attempts. Clear resets fightTime to this value, and so does
        /// ParseInitProto when the reply has no Times field.
        /// </summary>
        public uint maxFightTime;
        /// <summary>
        /// Three entries: hour, minute and second of today's opening time. The same layout holds
        /// for dailyEndTime. Both are read by index 0 to 2 when building today's DateTime.
        /// </summary>
        public int[] dailyStartTime;
        public int[] dailyEndTime;
        public uint[] likedAwardId;
        public uint historyNum;
        public uint[] throneLevel;
        public uint[] roleModel;
        public uint autoRefresh;
        public uint manuelRefreshCd;

        //跨服战配置
        public uint Throne_historyNum;
        public uint[] Throne_roleModel;
        public uint[] Throne_likedAwardId;
        public uint[] Throne_throneLevel;
        public uint Throne_RefreshCdAward;
        public uint Throne_maxchallengeCd;
        public uint Throne_protectTime;
        public uint[] Throne_robotId;
        public uint matchRankType;
        public string helpTextId;
        public uint RankType;
        
        /// <summary>
        /// Per-position throne state, keyed by the throne position (pos). Entries are created on
        /// demand by GetData and are never removed except by Clear.
        /// </summary>
        public Dictionary<int, ThroneData> throneDatas = new Dictionary<int, ThroneData>();
        public List<ThroneFightLogData> selfFightLog = new List<ThroneFightLogData>();
        /// <summary>
        /// Fight logs per position. The lists are filled by ParseFightLogByProto, which the caller
        /// gives the target list.
        /// </summary>
        public Dictionary<uint, List<ThroneFightLogData>> fightLogs = new Dictionary<uint, List<ThroneFightLogData>>();
        //死亡岛
        public Dictionary<uint, List<ThroneLogData>> Thronedic= new Dictionary<uint, List<ThroneLogData>>();
        /// <summary>
        /// Honour history grouped into blocks, one block per run of consecutive records that share
        /// the same MatchStartTime.
        /// </summary>
        public List<ThroneHistoryData> hisotroyList = new List<ThroneHistoryData>();
        /// <summary>
        /// Server-area board. Each area appears once, created through GetServerList, and its infos
        /// list is emptied and refilled on every PraseServerList call.
        /// </summary>
        public List<Throne_ServerListInfo> throne_ServerListInfos = new List<Throne_ServerListInfo>();
        /// <summary>
        /// Returns the ThroneData for pos, creating it with type set to pos if it is missing.
        /// Callers therefore never get null, and the dictionary grows with each new position asked
        /// for.
        /// </summary>
        public ThroneData GetData(int pos)
        {
            if (!throneDatas.ContainsKey(pos))
            {
                throneDatas[pos] = new ThroneData();
                throneDatas[pos].type = (uint)pos;
            }
            return throneDatas[pos];
        }

        /// <summary>
        /// Start of the regeneration clock for fight attempts. Time elapsed since this moment,
        /// divided by fightCd, gives the attempts regained on top of fightTime.
        /// </summary>
        public DateTime _lastFightTime = DateTime.MinValue;

        //敌人的冷却结束时间
        public DateTime lastMatchTime = DateTime.MinValue;

        /// <summary>
        /// Set from RefreshTime in the match reply.
        /// </summary>
        public DateTime lastHandleMatchTime = DateTime.MinValue;

        /// <summary>
        /// Taken from TotalCD in the init reply, and reset to 0 first so that a reply without the
        /// field does not keep the old value.
        /// </summary>
        public int _totalCd;

        /// <summary>
        /// Stored attempt count at the moment _lastFightTime was set. It does not include attempts
        /// regained since then; GetLeftFightTime adds those.
        /// </summary>
        public int fightTime;

        /// <summary>
        /// The throne position the player is on, set from init replies and from rank pushes about
        /// the player. ParseMatchInfo also passes it as the throne type for robot lookups.
        /// </summary>
        public uint _matchPos;

        /// <summary>
        /// Player's rank at _matchPos. A pushed rank of 1 clears matchTemp.
        /// </summary>
        public uint _rank;

        public DateTime _startTime;


        public DateTime _fightStartTime;

        /// <summary>
        /// End of the fight phase. GetMainPanelTimeShow counts down to it, then switches to
        /// counting down to _showEndTime.
        /// </summary>
        public DateTime _fightEndTime;

        public DateTime _showEndTime;

        /// <summary>
        /// Entry for the player's own server, found by PraseServerList by comparing Server with
        /// UserManager.serverId. selfServerList is the area list that held it.
        /// </summary>
        public Throne_ServerInfo selfServerData;

        public Throne_ServerListInfo selfServerList;

        /// <summary>
        /// Result of the current fight. GetFightSceneInfo replaces it with a new object, and
        /// SetSelfAndDropInfo writes into it, so GetFightSceneInfo has to run first.
        /// </summary>
        public BattleResultInfo resultTemp;

        public UserInfo fightOtherInfo;

        public bool isReqFighting;

        public DateTime _initTime = DateTime.MinValue;

        /// <summary>
        /// Resets runtime state and empties every collection. Configuration fields, _rank,
        /// lastHandleMatchTime, targetDrity, fightOtherInfo and isReqFighting are left as they are.
        /// </summary>
        public virtual void Clear()
        {
            _lastFightTime = DateTime.MinValue;
            lastMatchTime = DateTime.MinValue;
            // Starting again with a full stock of attempts matches the MinValue regeneration clock
            // set just above: GetLeftFightTime then caps at maxFightTime anyway.
            fightTime = (int)maxFightTime;
            _matchPos = 0;
            _startTime = DateTime.MinValue;
            _fightEndTime = DateTime.MinValue;
            _showEndTime = DateTime.MinValue;
            _fightStartTime = DateTime.MinValue;
            _totalCd = 0;
            matchTemp.Clear();
            MirroTemp.Clear();
            selfServerData = null;
            selfServerList = null;
            
            throneDatas.Clear();
            selfFightLog.Clear();
            fightLogs.Clear();
            Thronedic.Clear();
            hisotroyList.Clear();
            throne_ServerListInfos.Clear();
            resultTemp = null;
        }

        /// <summary>
        /// Default is one formation per position; modes with more override this.
        /// </summary>
        public virtual int ShowFormationCount(uint pos)
        {
            return 1;
        }

        /// <summary>
        /// True outside today's window from dailyStartTime to dailyEndTime. For example, with a
        /// start of {10,0,0} and an end of {22,0,0}, 09:30 and 22:30 both return true, and 15:00
        /// returns false; the two boundary instants count as open.
        /// </summary>
        public virtual bool IsRestTime()
        {
            DateTime now = TimeManager.GetServerLocalDateTime();
            int[] startTime = dailyStartTime;
            int[] endTime = dailyEndTime;
            // Built on today's date from server local time, so the window cannot cross midnight.
            DateTime start = new DateTime(now.Year, now.Month, now.Day, startTime[0], startTime[1], startTime[2]);
            DateTime end = new DateTime(now.Year, now.Month, now.Day, endTime[0], endTime[1], endTime[2]);

            // 开始活动时间之前
            if (now < start)
            {
                return true;
            }

            // 结束活动时间之后
            if (now > end)
            {
                return true;
            }

            return false;
        }

        public virtual int GetVcrFightWay()
        {
            return 0;
        }

        /// <summary>
        /// The base only logs an error and returns 5; every mode is expected to supply its own
        /// state.
        /// </summary>
        public virtual int GetState()
        {
            Debug.LogError("需要重写GetState");
            return 5;
        }

        public virtual long GetScore(int pos)
        {
            return 0;
        }

        public virtual bool VerifyServerStartTime(bool isShowTips)
        {
            Debug.LogError("需要重写VerifyServerStartTime");
            return false;
        }

        /// <summary>
        /// Used by ParseMatchInfo and ParseFightLogByProto for robot ids. The base returns null
        /// after logging, and those callers read fields from the result without checking it.
        /// </summary>
        public virtual ThroneRobotDefintion GetRobotInfo(uint throneType, uint roleId)
        {
            Debug.LogError("需要重写GetRobotInfo");
            return null;
        }

        public virtual ThroneRobotDefintion GetRobotByRank(uint throneType, uint rank)
        {
            Debug.LogError("需要重写GetRobotByRank");
            return null;
        }

        public virtual string GetThroneName(uint pos)
        {
            Debug.LogError("需要重写GetThroneName");
            return null;
        }

        /// <summary>
        /// Fills two texts by reference: str1 is the remaining-time text and str2 is the phase
        /// name. Up to and including _fightEndTime the fight phase counts down, and after it the
        /// show phase counts down to _showEndTime.
        /// </summary>
        public virtual void GetMainPanelTimeShow(ref string str1, ref string str2)
        {
            DateTime runtimeServerDateTime = TimeManager.GetServerLocalDateTime();

            //判断活动是否结束
            if (runtimeServerDateTime <= _fightEndTime)
            {
                str1 = TimeUtil.GetShortDesOffsetString((int)(_fightEndTime - runtimeServerDateTime).TotalSeconds);
                str2 = LangDefined.GetText("擂台期");
            }
            else
            {
                str1 = TimeUtil.GetShortDesOffsetString((int)(_showEndTime - runtimeServerDateTime).TotalSeconds);
                str2 = LangDefined.GetText("展示期");
            }
        }

        // 获取我的战区信息
        public virtual Throne_ServerInfo GetSelfServerData()
        {
            return selfServerData;
        }

        /// <summary>
        /// Virtual hooks with error-logging defaults. GetPowerLimit returns true, GetFightDes
        /// returns an empty string and GetScoreSpeedDefine returns null until a subclass overrides
        /// them.
        /// </summary>
        public virtual List<ThroneScoreSpeedDefintion> GetScoreSpeedDefine(uint pos)
        {
            Debug.LogError("没有重写" + this.GetType() + "GetScoreSpeedDefine");
            return null;
        }

        public virtual bool GetPowerLimit(int pos)
        {
            Debug.LogError("没有重写" + this.GetType() + "GetPowerLimit");
            return true;
        }

        public virtual string GetFightDes(int pos)
        {
            Debug.LogError("没有重写" + this.GetType() + "GetFightDes");
            return "";
        }

        // 请求擂台所有战神的荣耀记录
        public virtual void ReqThroneAllHistory()
        {
            Debug.LogError("需要重写ReqThroneAllHistory");
        }

        // 请求单个擂台的荣耀记录
        public virtual void ReqThroneCurHistory(uint throneId, uint startId, uint Count)
        {
            Debug.LogError("需要重写ReqThroneCurHistory");
        }

        // 请求刷新冷却
        public virtual void ReqRefreshCd(int times = 1)
        {
            Debug.LogError("需要重写ReqRefreshCd");
        }

        // 请求进入战斗
        public virtual void ReqEnterFight(uint userId, bool isSkip)
        {
            Debug.LogError("需要重写ReqEnterFight");
        }

        //请求发放奖励
        public virtual void ReqDraw()
        {
            Debug.LogError("需要重写ReqDraw");
        }

        //请求战区榜
        public virtual void ReqServerList()
        {
            Debug.LogError("需要重写ReqServerList");
        }

        //请求战斗日志  
        public virtual void ReqFightLog(uint pos)
        {
            Debug.LogError("需要重写ReqFightLog");
        }


        //请求Init
        public virtual void ReqInit()
        {
            Debug.LogError("需要重写ReqInit");
        }

        //请求敌人列表
        public virtual void ReqMatchThrone(uint type, int refreshType = 0)
        {
            Debug.LogError("需要重写ReqMatchThrone");
        }

        //请求自己的日志
        public virtual void ReqSelfFightLog()
        {
            Debug.LogError("需要重写ReqSelfFightLog");
        }

        public virtual void ReqGood(uint pos)
        {
            Debug.LogError("需要重写ReqGood");
        }

        #region  协议解析

        //排名改变推送
        protected void ParseRankChange(SpRpcResult obj)
        {
            // Marked on every push, before checking whose rank it is.
            targetDrity = true;

            SpObject result = obj.Data;

            //排名相关
            if (result["UserId"] != null)
            {
                // Only a push about the current user with a Rank field updates _matchPos and
                // _rank. Pos is read without a null check, so such a push is assumed to carry it.
                if (result["Rank"] != null && result["UserId"].AsUint() == UserManager.roleId)
                {
                    uint pos = result["Pos"].AsUint();
                    uint rank = result["Rank"].AsUint();

                    _matchPos = pos;
                    _rank = rank;

                    // At rank 1 there is no one above to challenge, so the cached opponent list is
                    // dropped.
                    if (_rank == 1)
                    {
                        matchTemp.Clear();
                    }

                    // DispatchRankChange fires only for the player's own change.
                    // DispatchRankChangePush fires for every push that has a UserId, including
                    // pushes about other players.
                    DispatchRankChange();
                }
                DispatchRankChangePush();
            }
        }

        //解析Init协议
        public void ParseInitProto(SpRpcResult result)
        {
            // Cooldown and the regeneration clock are reset before reading, so missing fields mean
            // "none" rather than stale values.
            _totalCd = 0;
            _lastFightTime = DateTime.MinValue;

            if (result.Data["TotalCD"] != null)
            {
                int totalCd = result.Data["TotalCD"].AsInt();
                _totalCd = totalCd;
            }

            if (result.Data["LastTime"] != null)
            {
                long lastFightTime = result.Data["LastTime"].AsLong();
                _lastFightTime = TimeUtil.ToServerLocalDateTime(lastFightTime);
            }

            // A reply without Times is taken to mean a full stock of attempts.
            if (result.Data["Times"] != null)
            {
                int times = result.Data["Times"].AsInt();
                fightTime = times;
            }
            else
            {
                fightTime = (int)maxFightTime;
            }

            // Pos and Rank keep their previous values when absent.
            if (result.Data["Pos"] != null)
            {
                uint pos = result.Data["Pos"].AsUint();
                _matchPos = pos;
            }

            if (result.Data["Rank"] != null)
            {
                uint rank = result.Data["Rank"].AsUint();
                _rank = rank;
            }

            // Each PosList entry is merged into throneDatas through GetData. Fields missing from
            // an entry keep their old values, and positions absent from the list are not removed.
            if (result.Data["PosList"] != null)
            {
                SpObject[] posLists = result.Data["PosList"].ToSpObjectArray();
                foreach (var posList in posLists)
                {
                    if (posList["Pos"] != null)
                    {
                        uint pos = posList["Pos"].AsUint();
                        ThroneData data = GetData((int)pos);
                        data.type = pos;

                        if (posList["MatchStartTime"] != null)
                        {
                            long st = posList["MatchStartTime"].AsLong();
                            data.matchStartTime = st;
                        }

                        if (posList["RoleId"] != null)
                        {
                            uint roleId = posList["RoleId"].AsUint();
                            data.roleId = roleId;
                        }

                        if (posList["StartTime"] != null)
                        {
                            long startTime = posList["StartTime"].AsLong();
                            data.startTime = startTime;
                        }

                        if (posList["Like"] != null)
                        {
                            uint like = posList["Like"].AsUint();
                            data.like = like;
                        }
                        if (posList["MirrorId"] != null)
                        {
                            uint[] mirror = posList["MirrorId"].ToUintArray();
                            data.mirrorId = mirror;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Spends one attempt. At full stock the regeneration clock starts now and the count
        /// becomes max − 1. Otherwise only the stored count drops and the clock keeps its older
        /// anchor, so time already accrued still counts. Example: max 5 at full → _lastFightTime =
        /// now and fightTime = 4.
        /// </summary>
        protected void CutFightTime()
        {
            // Compares the computed count, which includes regeneration, rather than the stored
            // fightTime; a player who has fully regenerated is therefore treated as full.
            if (GetLeftFightTime() == maxFightTime)
            {
                _lastFightTime = TimeManager.GetServerLocalDateTime();
                fightTime = (int)maxFightTime - 1;
            }
            else
            {
                fightTime--;
            }
        }

        /// <summary>
        /// Copies every item from PropertyManager.GetAllList into resultTemp.drops, then gives
        /// myInfo a placeholder built from the current user when there are no drops. It requires
        /// resultTemp to have been created by GetFightSceneInfo.
        /// </summary>
        protected void SetSelfAndDropInfo()
        {
            List<ItemGetInfo> allList = PropertyManager.GetAllList();

            if (allList != null && allList.Count > 0)
            {
                for (int i = 0; i < allList.Count; i++)
                {
                    DuplicateDropBoxInfo dropInfo = new DuplicateDropBoxInfo();
                    ItemGetInfo info = allList[i];
                    dropInfo.count = (int)info.count;
                    dropInfo.id = info.id;
                    dropInfo.propertyType = info.type;
                    resultTemp.drops.Add(dropInfo);
                }
            }

            // With no drops, myInfo shows the player's own name and avatar with score -1 and
            // offset 0.
            if (resultTemp.drops.Count == 0)
            {
                resultTemp.myInfo = new ArenaRecordInfo()
                {
                    nickName = UserManager.nickname,
                    headImgId = UserManager.HeadImgId,
                    headBorder = UserManager.HeadBorderId,
                    headPath = UserManager.headPath,
                    score = -1,
                    offsetScore = 0,
                };
            }
        }

        /// <summary>
        /// Returns IsWin from the reply when present, and otherwise the isWin passed in, which
        /// serves as the default.
        /// </summary>
        protected static bool ParseEnterFightByProto(SpRpcResult result, bool isWin)
        {
            if (result.Data["IsWin"] != null)
            {
                isWin = result.Data["IsWin"].AsBoolean();
            }

            return isWin;
        }


        // 解析匹配对手协议
        protected void ParseMatchInfo(SpRpcResult result)
        {
            // A missing UserList yields null here, which skips the player loop and leaves
            // matchTemp unchanged.
            SpObject[] rankLists = result.Data["UserList"]?.ToSpObjectArray();

            // 填充其他人列表
            if (rankLists != null)
            {
                for (int i = 0; i < rankLists.Length; i++)
                {
                    // Each entry is parsed into an ArenaPlayerInfo first so that userId is
                    // available to test for a robot.
                    ThronePlayerInfo player = new ThronePlayerInfo();
                    player.arenaPlayerInfo = ArenaPlayerInfo.SetArenaPlayerInfo(null, rankLists[i]);

                    // 解析基本信息
                    player.roleId = player.arenaPlayerInfo.userId;
                    // Robot ids have no server-side profile. Their display data comes from the
                    // mode's robot table at _matchPos, with title and honour set to project
                    // defaults, and only Rank is taken from the reply.
                    if (ProjectSetting.IsRobot(player.roleId))
                    {
                        ThroneRobotDefintion def = GetRobotInfo(_matchPos, player.roleId);
                        player.arenaPlayerInfo = new ArenaPlayerInfo();
                        player.arenaPlayerInfo.userId = player.roleId;
                        player.arenaPlayerInfo.name = def.name;
                        player.arenaPlayerInfo.level = def.level;
                        player.arenaPlayerInfo.headImgId = def.headImg;
                        player.arenaPlayerInfo.headBorder = def.headBorder;
                        player.arenaPlayerInfo.passHotData["TitleId"] = ProjectDefined.GetInstance().titleId.ToString();
                        player.arenaPlayerInfo.passHotData["HonorId"] = "0";
                        if (rankLists[i]["Rank"] != null)
                        {
                            player.arenaPlayerInfo.rank = rankLists[i]["Rank"].AsUint();
                        }
                    }
                    else
                    {
                        // Real players are rebuilt from the same entry, so their info matches the
                        // first parse.
                        player.arenaPlayerInfo = ArenaPlayerInfo.SetArenaPlayerInfo(null, rankLists[i]);
                    }


                    if (rankLists[i]["MirrorId"] != null)
                    {
                        uint[] mirror = rankLists[i]["MirrorId"].ToUintArray();
                        player.mirrorId = mirror;
                    }
                    // Appended, not replaced: repeated replies add onto matchTemp unless it was
                    // cleared before.
                    matchTemp.Add(player);
                }

                // Sorted over the whole list, including entries kept from earlier replies.
                matchTemp.Sort(SortTarget);
            }

            //刷新时间
            if (result.Data["RefreshTime"] != null)
            {
                // Both times are converted from server timestamps to server local DateTime. Each
                // is updated only when its field is present.
                lastHandleMatchTime = TimeUtil.ToServerLocalDateTime(result.Data["RefreshTime"].AsLong());
            }

            // 自动匹配返回时间
            if (result.Data["AutoRefreshTime"] != null)
            {
                lastMatchTime = TimeUtil.ToServerLocalDateTime(result.Data["AutoRefreshTime"].AsLong());
            }
        }

        /// <summary>
        /// Ascending by arenaPlayerInfo.rank, so rank 3 comes before rank 7. Equal ranks compare as
        /// 0, and List.Sort may leave them in any order.
        /// </summary>
        private int SortTarget(ThronePlayerInfo x, ThronePlayerInfo y)
        {
            if (x.arenaPlayerInfo.rank < y.arenaPlayerInfo.rank)
            {
                return -1;
            }

            if (x.arenaPlayerInfo.rank > y.arenaPlayerInfo.rank)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Builds the scene info from FightManager.tempFightParam and starts a fresh resultTemp
        /// holding the outcome flags. It has to run before SetSelfAndDropInfo.
        /// </summary>
        protected SceneFightInfo GetFightSceneInfo(bool isSkipFight, bool isWin)
        {
            SceneFightInfo sceneFightInfo = new SceneFightInfo();
            sceneFightInfo.sceneDef = FightManager.tempFightParam.sceneDef;
            resultTemp = new BattleResultInfo();
            resultTemp.isWin = isWin;
            resultTemp.isSkipFight = isSkipFight;
            return sceneFightInfo;
        }


        // 解析擂台荣誉记录协议
        protected void ParseAllHistoryByProto(SpRpcResult result)
        {
            // The history is rebuilt from scratch on each reply.
            hisotroyList.Clear();

            SpObject[] spObjs = result.Data.ToArray();
            // lastTime tracks the MatchStartTime of the current group. A change in value starts a
            // new ThroneHistoryData block.
            long lastTime = 0;
            ThroneHistoryData fdata = null;
   
            if (spObjs != null && spObjs.Length != 0)
            {
                for (int i = 0; i < spObjs.Length; i++)
                {
                    SpObject spObj = spObjs[i];

                    SingleThroneHistroyData data = new SingleThroneHistroyData();
                    if (spObj["Id"] != null)
                    {
                        uint id = spObj["Id"].AsUint();
                        data.id = id;
                    }

                    if (spObj["MatchStartTime"] != null)
                    {
                        long matchsTimeStatr = spObj["MatchStartTime"].AsLong();
                        data.startTime = matchsTimeStatr;
                        // Grouping depends on order: times of A, A, B, A give three blocks (A, B,
                        // A), not two.
                        if (lastTime != matchsTimeStatr)
                        {
                            fdata = new ThroneHistoryData();
                            fdata.startTime = matchsTimeStatr;
                            hisotroyList.Add(fdata);
                            lastTime = matchsTimeStatr;
                        }
                        // Only records with a MatchStartTime are added to a block; the rest are
                        // parsed and then dropped.
                        fdata.datas.Add(data);
                    }

                    if (spObj["Pos"] != null)
                    {
                        uint pos = spObj["Pos"].AsUint();
                        data.type = pos;
                    }
                    if (spObj["Like"] != null)
                    {
                        uint like = spObj["Like"].AsUint();
                        data.like = like;
                    }
                    // Each history record carries a full role display built by PraseRoleShow.
                    ThronePlayerShowInfo user = new ThronePlayerShowInfo();
                    PraseRoleShow(spObj, user);
                    data.role = user;

                }
            }
        }

        /// <summary>
        /// Copies the role display fields that are present onto info and leaves the others
        /// untouched. A head image, head border or title that ends up 0 is replaced with the
        /// project default.
        /// </summary>
        protected void PraseRoleShow(SpObject spObj, ThronePlayerShowInfo info)
        {
            if (spObj["Nickname"] != null)
            {
                string nickName = spObj["Nickname"].AsString();
                info.nickName = nickName;
            }

            if (spObj["HeadImgId"] != null)
            {
                uint headImg = spObj["HeadImgId"].AsUint();
                info.headImg = headImg;
            }

            // The default applies both when the field is absent and when the server sent 0.
            if(info.headImg==0)
            {
                info.headImg = ProjectDefined.GetInstance().headImgId;
            }

            if (spObj["HeadBorder"] != null)
            {
                uint headBorder = spObj["HeadBorder"].AsUint();
                info.headBorder = headBorder;
            }

            if (info.headBorder == 0)
            {
                info.headBorder = ProjectDefined.GetInstance().headBorderId;
            }

            if (spObj["HeadPath"] != null)
            {
                string headPath = spObj["HeadPath"].AsString();
                info.headPath = headPath;
            }
            if (spObj["TitleId"] != null)
            {
                uint titleId = spObj["TitleId"].AsUint();
                info.titleId = titleId;
            }
            if(info.titleId==0)
            {
                info.titleId = ProjectDefined.GetInstance().titleId;
            }
            if (spObj["HonorId"] != null)
            {
                uint honorId = spObj["HonorId"].AsUint();
                info.honorId = honorId;
            }

            if (spObj["Level"] != null)
            {
                uint level = spObj["Level"].AsUint();
                info.level = level;
            }
        }

        /// <summary>
        /// Rebuilds the area board. Existing area objects are kept with their infos emptied, each
        /// entry is routed to its area list, and the player's own server is recorded in
        /// selfServerData and selfServerList.
        /// </summary>
        protected void PraseServerList(SpRpcResult result)
        {
            SpObject[] serverLists = result.Data.ToArray();

            Throne_ServerListInfo areaList = null;
            // Area objects keep their identity across refreshes; only their contents are replaced.
            foreach (var item in throne_ServerListInfos)
            {
                item.infos.Clear();
            }
            for (int i = 0; i < serverLists.Length; i++)
            {
                SpObject spObj = serverLists[i];
                Throne_ServerInfo serverInfo = new Throne_ServerInfo();
                if (spObj["Area"] != null)
                {
                    uint area = spObj["Area"].AsUint();
                    // areaList is looked up again only when the area changes from the previous
                    // entry; runs of entries from the same area reuse it.
                    if (areaList == null || areaList.Area != area)
                    {
                        areaList = GetServerList(area);
                    }

                    // An entry without Area is added to no list, although areaList may still point at
                    // the area used before.
                    areaList.infos.Add(serverInfo);
                }

                if (spObj["Server"] != null)
                {
                    uint server = spObj["Server"].AsUint();
                    serverInfo.server = server;
                    // selfServerList is whatever areaList holds at this point, so an entry without
                    // an Area field can pair with the previous entry's area.
                    if (serverInfo.server == UserManager.serverId)
                    {
                        selfServerData = serverInfo;
                        selfServerList = areaList;
                    }
                }

                if (spObj["RoleId"] != null)
                {
                    uint roleId = spObj["RoleId"].AsUint();
                    serverInfo.roleId = roleId;
                }

                // IsDraw is stored as true only for the value 1; missing or any other value gives
                // false.
                bool isDraw = false;

                if (spObj["IsDraw"] != null)
                {
                    isDraw = spObj["IsDraw"].AsUint() == 1;
                }
                serverInfo._isDraw = isDraw;
            }
        }

        //解析某个死亡岛的荣耀记录
        protected void ParseThroneHistoryByProto(uint throneId, SpRpcResult result)
        {
            // Appends records to Thronedic[throneId], creating the list on first use. A record
            // whose id is already in that list is skipped, so repeated or overlapping pages do not
            // duplicate entries.
            SpObject[] spObjs = result.Data.ToArray();

            if (spObjs != null)
            {
                foreach (var spObj in spObjs)
                {
                    ThroneLogData data = new ThroneLogData();

                    if (spObj["Id"] != null)
                    {
                        uint id = spObj["Id"].AsUint();
                        data.id = id;
                    }

                    if (spObj["StartTime"] != null)
                    {
                        long startTime = spObj["StartTime"].AsLong();
                        data.startTime = startTime;
                    }

                    if (spObj["EndTime"] != null)
                    {
                        long endTime = spObj["EndTime"].AsLong();
                        data.endTime = endTime;
                    }

                    if (spObj["Like"] != null)
                    {
                        uint like = spObj["Like"].AsUint();
                        data.like = like;
                    }

                    ThronePlayerShowInfo user = new ThronePlayerShowInfo();
                    data.user = user;

                    PraseRoleShow(spObj, user);
                    List<ThroneLogData> list;
                    // Duplicates are matched by id only. Records without an Id all carry the
                    // default id and collapse into one.
                    if (Thronedic.TryGetValue(throneId, out list))
                    {
                        if (list.FindIndex((p) => { return p.id == data.id; }) == -1)
                        {
                            list.Add(data);
                        }
                    }
                    else
                    {
                        list = new List<ThroneLogData>();
                        Thronedic[throneId] = list;
                        if (list.FindIndex((p) => { return p.id == data.id; }) == -1)
                        {
                            list.Add(data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends one ThroneFightLogData per entry to the given logs list, tagged with pos. Robot
        /// opponents get their display fields from the robot table.
        /// </summary>
        protected void ParseFightLogByProto(uint pos, SpRpcResult result, List<ThroneFightLogData> logs)
        {
            SpObject[] spObjs = result.Data.ToArray();

            if (spObjs != null)
            {
                foreach (var spObj in spObjs)
                {
                    ThroneFightLogData data = new ThroneFightLogData();

                    if (spObj["Time"] != null)
                    {
                        long time = spObj["Time"].AsLong();
                        data.time = time;
                    }

                    // IsWin is 1 for a win; a missing or other value counts as a loss.
                    bool isWin = false;
                    if (spObj["IsWin"] != null)
                    {
                        isWin = spObj["IsWin"].AsUint() == 1;
                    }

                    data.ThroneType = pos;
                    data.isWin = isWin;


                    data.user = new ThronePlayerShowInfo();

                    PraseRoleShow(spObj, data.user);

                    if (spObj["VcrId"] != null)
                    {
                        // VcrId arrives as a comma-separated string and is split into ids.
                        uint[] vcrs = spObj["VcrId"].AsString().ToUintArray(',');
                        data.vcrId = vcrs;
                    }

                    if (spObj["To"] != null)
                    {
                        uint id = spObj["To"].AsUint();

                        // For a robot opponent, the display data parsed just above is overwritten
                        // with the robot definition for this pos.
                        if (ProjectSetting.IsRobot(id))
                        {
                            ThroneRobotDefintion robot = GetRobotInfo(pos, id);
                            data.user.nickName = robot.name;
                            data.user.headImg = robot.headImg;
                            data.user.headBorder = robot.headBorder;
                            data.user.level = robot.level;
                            data.user.titleId = robot.title;
                            data.user.honorId = robot.honor;
                        }
                    }

                    logs.Add(data);
                    // Raised once per parsed entry, inside the loop, so listeners may run several
                    // times per reply and never for an empty one.
                    DispatchReqFightLog();
                }
            }
        }


        #endregion

        /// <summary>
        /// Linear search by Area. When none matches, a new area list is appended to
        /// throne_ServerListInfos and returned, so each area value maps to a single object.
        /// </summary>
        public Throne_ServerListInfo GetServerList(uint area)
        {
            foreach (var item in throne_ServerListInfos)
            {
                if (item.Area == area)
                {
                    return item;
                }
            }
            var info = new Throne_ServerListInfo();
            info.Area = area;
            throne_ServerListInfos.Add(info);

            return info;
        }

        /// <summary>
        /// Stored attempts plus whole cooldowns elapsed since _lastFightTime, capped at
        /// maxFightTime. Example: fightCd 600, fightTime 2, max 5, 1500 s elapsed → 1500/600 = 2.5,
        /// floored to 2, so min(4, 5) = 4.
        /// </summary>
        public int GetLeftFightTime()
        {
            double totalSeconds = (TimeManager.GetServerLocalDateTime() - _lastFightTime).TotalSeconds;

            double temp = totalSeconds / fightCd;

            // With _lastFightTime at MinValue the elapsed time is huge and the cap returns
            // maxFightTime.
            int fightTimeCount = Math.Min(fightTime + (int)Math.Floor(temp), (int)maxFightTime);

            return fightTimeCount;
        }

        /// <summary>
        /// Seconds until the next attempt is regained, or 0 once enough time has passed to refill
        /// up to maxFightTime.
        /// </summary>
        public long GetCdShow()
        {
            double totalSeconds = ((TimeManager.GetServerLocalDateTime()) - _lastFightTime).TotalSeconds;

            // Full refill takes (max − stored) × fightCd seconds. Example: max 5, stored 2,
            // fightCd 600 → 1800 s; at 1500 s elapsed the cooldown is still running.
            if (totalSeconds > ((maxFightTime - fightTime) * fightCd))
            {
                return 0;
            }

            // Remaining part of the current cooldown. Continuing the example: 600 − (1500 mod 600
            // = 300) = 300 s.
            return (long)fightCd - ((long)Math.Floor(totalSeconds) % (long)fightCd);
        }

        /// <summary>
        /// Returns a localized countdown: the off-season text before today's start or after today's
        /// end, otherwise the fight-period text until today's end.
        /// </summary>
        public string GetRestTimeShow()
        {
            DateTime now = TimeManager.GetServerLocalDateTime();
            int[] startTime = dailyStartTime;
            int[] endTime = dailyEndTime;
            DateTime start = new DateTime(now.Year, now.Month, now.Day, startTime[0], startTime[1], startTime[2]);
            DateTime end = new DateTime(now.Year, now.Month, now.Day, endTime[0], endTime[1], endTime[2]);

            // 开始活动时间之前
            if (now < start)
            {
                return string.Format(LangDefined.GetText("休赛期:{0}"), TimeUtil.GetShortDesOffsetString((int)(start - now).TotalSeconds));
            }

            // 结束活动时间之后
            if (now > end)
            {
                // After closing, the countdown runs to tomorrow's opening, at the same clock time
                // one day later.
                start = start.AddDays(1f);
                return string.Format(LangDefined.GetText("休赛期:{0}"), TimeUtil.GetShortDesOffsetString((int)(start - now).TotalSeconds));
            }

            return string.Format(LangDefined.GetText("战斗期:{0}"), TimeUtil.GetShortDesOffsetString((int)(end - now).TotalSeconds));
        }

        /// <summary>
        /// Same three cases as GetRestTimeShow, but without the label. Off-season waits use
        /// TimeUtil.Format, and the open period uses the short offset string.
        /// </summary>
        public string GetRestTimeShow2()
        {
            DateTime now = TimeManager.GetServerLocalDateTime();
            int[] startTime = dailyStartTime;
            int[] endTime = dailyEndTime;
            DateTime start = new DateTime(now.Year, now.Month, now.Day, startTime[0], startTime[1], startTime[2]);
            DateTime end = new DateTime(now.Year, now.Month, now.Day, endTime[0], endTime[1], endTime[2]);

            // 开始活动时间之前
            if (now < start)
            {
                return TimeUtil.Format((uint)(start - now).TotalSeconds, false, true);
            }

            // 结束活动时间之后
            if (now > end)
            {
                start = start.AddDays(1f);
                return TimeUtil.Format((uint)(start - now).TotalSeconds, false, true);
            }

            return TimeUtil.GetShortDesOffsetString((int)(end - now).TotalSeconds);
        }

        #region 派发事件回调
        /// <summary>
        /// Each Dispatch method invokes its ThroneNewManager event only when this handler is the
        /// current one. A handler that is not current still updates its data but notifies no one.
        /// </summary>
        public void DispatchOnInitDataBack()
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.OnCurInitBack?.Invoke();
            }
        }

        public void DispatchOnSaveFormation()
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.CurSaveFormationBack?.Invoke();
            }
        }

        public void DispatchListBack()
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.CurServerListBack?.Invoke();
            }
        }

        public void DispatchDrawComplete()
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.CurDrawBack?.Invoke();
            }
        }

        public void DispatchRankChangePush()
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.CurRankChangePush?.Invoke();
            }
        }

        public void DispatchRankChange()
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.CurRankChange?.Invoke();
            }
        }

        public void DispatchReqFightLog()
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.OnCurFightLogBack?.Invoke();
            }
        }
        public void DispatchReqHistoryBack()
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.CurThroneHistoryBack?.Invoke();
            }
        }

        public void DispatchReqAllHistoryBack()
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.CurAllHistoryBack?.Invoke();
            }
        }

        /// <summary>
        /// Passes the opponent id and the result to OnEnterFightBack; DispatchEnterFightErro passes
        /// only the id to OnEnterFightErro.
        /// </summary>
        public void DispatchEnterFight(int roleId, bool isWin)
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.OnEnterFightBack?.Invoke(roleId, isWin);
            }
        }

        public void DispatchEnterFightErro(int roleId)
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.OnEnterFightErro?.Invoke(roleId);
            }
        }

        public void DispatchMatchPlayer()
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.CurMatchBack?.Invoke();
            }
        }

        /// <summary>
        /// Forwards the count given by the caller to OnRefreshCd.
        /// </summary>
        public void DispatchRefreshCd(int count)
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.OnRefreshCd?.Invoke(count);
            }
        }

        public void DispatchReqSelfFightLogBack()
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.OnReqSelfFightLogBack?.Invoke();
            }
        }
        /// <summary>
        /// Passes the liked position to OnGoodThrone.
        /// </summary>
        public void DispatchReqGoodBack(uint pos)
        {
            if (ThroneNewManager.curHandler == this)
            {
                ThroneNewManager.OnGoodThrone?.Invoke(pos);
            }
        }
        #endregion
    }
}
