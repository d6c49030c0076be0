/*
 * Keeps the client-side state for a weekly team arena and talks to the server about it. It caches
 * the player's rank, score, daily challenge count, sign-up flag and the attack and defence order
 * of team members in a private data object, which server replies and pushes fill. It also works
 * out the week-based windows that gate fighting and sign-up. Initianize must run first: it either
 * requests data at once or waits for a level-up, and it subscribes the three push handlers, while
 * Reset clears the cache and unsubscribes them. Each request sends a command whose callback
 * updates the cache and then invokes the public Action fields the UI assigns.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Net;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using SceneFightInfo = Dalnoro.App.Scene.SceneFightInfo;
using UnitInfo = Dalnoro.App.Property.UnitInfo;
using UserInfo = Dalnoro.App.User.UserInfo;
using Hotfix.src.ScriptAssets.Defined;

namespace Dalnoro.App.Arena
{
    /// <summary>
    /// Pairs a defence snapshot with a float time value.
    /// </summary>
    public class ArenaDefenceInfoTemp
    {
        public float                 time;
        public ArenaDefenceInfo      ArenaDefenceInfo;
    }


    /// <summary>
    /// 新组队竞技场
    /// </summary>
    public class NewTeamArenaHandler
    {
        /// <summary>
        /// 每日有挑战次数
        /// </summary>
        public int MaxFightTimes { get { return HotProjectDefined.teamArenaActionTimes; } }

        /// <summary>
        /// 剩余挑战次数
        /// </summary>
        public int LeftFightTimes
        {
            get
            {
                var times = 0;
                // All five gates must pass, otherwise the result is 0; for example, with a daily
                // limit of 5 and 2 fights already counted in Data.FightTimes, the getter returns
                // 3.
                if (IsOpen(false) && IsGameTime() && FriendTeamManager.HasTeam() && FriendTeamManager.IsFull() && IsSigned(false))
                {
                    times = MaxFightTimes - Data.FightTimes;
                }

                return times;
            }
        }

        /// <summary>
        /// 下一轮开始时间
        /// </summary>
        public DateTime nextStartTime
        {
            get
            {
                // Takes the Sunday that TopArenaUtil.GetDayOfWeek yields for the current server
                // time and moves it one day later.
                return TopArenaUtil.GetDayOfWeek(TimeManager.GetServerLocalDateTime(), DayOfWeek.Sunday).AddDays(1);
            }
        }

        /// <summary>
        /// 当前轮结束时间
        /// </summary>
        public DateTime endTime
        {
            get
            {
                // Adds 23:59:59 to the Friday value, so if GetDayOfWeek returns a midnight, the
                // round ends on Friday's last second.
                DateTime time = TopArenaUtil.GetDayOfWeek(TimeManager.GetServerLocalDateTime(), DayOfWeek.Friday);
                time = time.AddHours(23);
                time = time.AddMinutes(59);
                time = time.AddSeconds(59);
                return time;
            }
        }

        /// <summary>
        /// Private cache of server data; ReqData's callback and Reset both clear it, and the push
        /// handlers update parts of it in place.
        /// </summary>
        private NewTeamArenaData Data = new NewTeamArenaData();

        /// <summary>
        /// ReqFight sets this before sending, and TeamArenaEnterResult reads it to find the
        /// opponent captain.
        /// </summary>
        public NewTeamArenaTeamInfo fightTeamInfo;      //设置界面要用的参数
        public SceneFightDefinition sceneDef;
        public BattleResultInfo     battleResultInfo;
        public NewTeamArenaRecordInfo recordInfo;       //查看录像用的
        public int                  recordIndex;        //当前录像的index

        public SceneFightDefinition SceneDef
        {
            get
            {
                // Chooses a random scene on first use and keeps returning it until Reset sets
                // sceneDef to null, so later fights reuse the same scene.
                if (sceneDef != null) { return sceneDef; }                
                return sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
            }
        }

		public List<NewTeamArenaTeamInfo> fightList = new List<NewTeamArenaTeamInfo>();     //当前挑战列表中的小队列表
        public List<NewTeamArenaRecordInfo> recordList = new List<NewTeamArenaRecordInfo>();//记录列表

        public Action OnDataBack;                       //竞技场数据
        public Action OnFightSuccess;                   //挑战成功的回调
        public Action<IList<NewTeamArenaTeamInfo>> OnFightListBack;     //挑战列表数据
        public Action<bool> OnSignSuccess;              //报名成功的回调
        public Action OnChangeDefendOrderSuccess;       //修改防守成功
        public Action<List<NewTeamArenaRecordInfo>> OnRecordDataBack;   //记录返回
        public Action OnDefendOrderChangePush;
        public Action OnScoreChangePush;
        public Action<bool> OnSignPush;
        /// <summary>
        /// Memoises robot defence formations by user id; Reset does not clear it, so entries
        /// persist for the handler's lifetime.
        /// </summary>
        private Dictionary<uint, ArenaDefenceInfo> robotFormationDic = new Dictionary<uint, ArenaDefenceInfo>();



        /// <summary>
        /// 初始化
        /// </summary>
        public void Initianize()
        {
            // Dropped first so the zero-time reset is only listened to after Init runs; if the
            // feature is not open yet, it stays off until a level-up opens it.
            TimeManager.RemoveTimeResetListener(OnTime);

            if (IsOpen(false))
            {
                Init();
            }
            else
            {
                // The subscription stays in place after the feature opens, so each later level-up
                // runs Init again and re-requests data, until Reset removes it.
                UserManager.OnLevelUpgrade += this.UserManager_OnLevelUpgrade;
            }

            // Removing before adding means repeated Initianize calls never register a push handler
            // twice.
            SocketConnection.RemoveCommandListener("c2232", DefendOrderChangePush);
            SocketConnection.RemoveCommandListener("c2233", ScoreChangePush);
            SocketConnection.RemoveCommandListener("c2234", SignPush);
            SocketConnection.AddCommandListener("c2232", DefendOrderChangePush);
            SocketConnection.AddCommandListener("c2233", ScoreChangePush);
            SocketConnection.AddCommandListener("c2234", SignPush);
        }

        /// <summary>
        /// 初始化分支
        /// </summary>
        private void Init()
        {
            // Data is requested before the daily listener is re-armed; the remove-then-add keeps
            // OnTime registered only once however often Init runs.
            ReqData();

            TimeManager.RemoveTimeResetListener(OnTime);
            TimeManager.AddTimeResetListener(OnTime);
        }

        private void UserManager_OnLevelUpgrade(UInt32 arg1, UInt32 arg2)
        {
            if (IsOpen(false))
            {
                Init();
            }
        }

        /// <summary>
        /// 零点刷新
        /// </summary>
        /// <param name="type"></param>
        private void OnTime(TimeResetType type)
        {
            // Only the zero-o'clock reset clears the local challenge count; the server count is
            // not fetched again here.
            if (TimeResetType.Zero == type)
            {
                Data.FightTimes = 0;
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Clears every cached value and selection so the next Initianize starts from an empty
            // state.
            Data.Clear();
            fightList.Clear();
            recordList.Clear();
            fightTeamInfo = null;
            sceneDef = null;
            battleResultInfo = null;
            recordInfo = null;
            recordIndex = 0;

            // The push listeners are removed here, but the OnTime time-reset listener is not.
            UserManager.OnLevelUpgrade -= this.UserManager_OnLevelUpgrade;

            SocketConnection.RemoveCommandListener("c2232", DefendOrderChangePush);
            SocketConnection.RemoveCommandListener("c2233", ScoreChangePush);
            SocketConnection.RemoveCommandListener("c2234", SignPush);
        }

        /// <summary>
        /// 是否开启
        /// </summary>
        /// <returns></returns>
        public bool IsOpen2(bool showtips =false)
        {
            
            // The feature counts as open once the server's local time reaches a fixed opening
            // moment built into the code.
            DateTime openTime = new DateTime(2021, 8, 14, 0, 0, 0);
            DateTime time = TimeManager.GetServerLocalDateTime();
            bool bo = time >= openTime;
            
            if(!bo && showtips){
                DateTime nextTime = HotfixArenaManager.newTeamArenaHandler.nextStartTime;
                // Seconds left until endTime; at or above one day, they split into whole days and
                // a remainder, e.g. 90061 seconds gives 1 day and 3661 seconds for
                // TimeUtil.Format.
                var leftTime = (long)(HotfixArenaManager.newTeamArenaHandler.endTime - time).TotalSeconds;
                string timestr;
                if (leftTime >= 86400L)
                {
                    long day = leftTime / 86400L;
                    long endtime = leftTime % 86400L;

                    timestr = string.Format(LangDefined.GetText("{0}天{1}"), day, TimeUtil.Format((uint)endtime, true, true));
                }
                else
                {
                    // Less than a day is formatted as a single time span.
                    timestr = TimeUtil.Format((uint)leftTime, true, true);
                }
                
                UIManager.ShowFloatTips(LangDefined.GetText("下轮开始时间:")+timestr);
            }

            return bo;
        }

        public bool IsOpen(bool showtips = false)
        {
            bool timebo = IsOpen2(showtips);
            // The time gate is evaluated first; && short-circuits, so when it fails, the level
            // check and its tip are skipped and only the time tip can appear.
            return timebo && LevelOpenVerify.IsOpen(FuncFixedId.NEW_TEAM_ARENA, showtips);
        }
        /// <summary>
        /// 是否游戏时间
        /// </summary>
        /// <returns></returns>
        public bool IsGameTime()
        {
            DateTime time = TimeManager.GetServerLocalDateTime();
            var timeStart = TopArenaUtil.GetDayOfWeek(time, DayOfWeek.Monday);
            var timeStop = TopArenaUtil.GetDayOfWeek(time, DayOfWeek.Saturday);
            // Play runs in the half-open span from the Monday value up to, but not including, the
            // Saturday value of the current week.
            return time >= timeStart && time < timeStop;
        }

        /// <summary>
        /// 是否报名时间
        /// </summary>
        /// <returns></returns>
        public bool IsSignTime()
        {
            DateTime time = TimeManager.GetServerLocalDateTime();
            var timeStart = TopArenaUtil.GetDayOfWeek(time, DayOfWeek.Saturday);
            DateTime temp = TopArenaUtil.GetDayOfWeek(time, DayOfWeek.Sunday);
            temp = temp.AddHours(23);
            temp = temp.AddMinutes(59);
            var timeStop = temp.AddSeconds(59);
            // Sign-up runs in the closed span from the Saturday value through the Sunday value
            // plus 23:59:59.
            return time >= timeStart && time <= timeStop;
        }

        /// <summary>
        /// 是否可报名
        /// </summary>
        /// <returns></returns>
        public bool CanSign(bool showTips = false)
        {
            // The checks run in order (team full, not yet signed, inside the sign-up window); the
            // first one that fails decides the result and shows only its own tip.
            if (!FriendTeamManager.IsFull())
            {
                if (showTips) { UIManager.ShowFloatTips(LangDefined.GetText("小队人员未满")); }

                return false;
            }

            // Called without tips, so the "cannot enter" tip from IsSigned never shows during the
            // sign-up check.
            if (IsSigned())
            {
                if (showTips) { UIManager.ShowFloatTips(LangDefined.GetText("小队已报名")); }

                return false;
            }

            if (!IsSignTime())
            {
                if (showTips) { UIManager.ShowFloatTips(LangDefined.GetText("不在报名期内")); }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 是否已报名
        /// </summary>
        /// <returns></returns>
        public bool IsSigned(bool isShowTips = false)
        {
            // ReqData and SignPush set this flag; it stays false until the first reply arrives.
            var bo = Data.isSigned;
            if (!bo && isShowTips)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未加入小队或未报名不能进入"));
            }

            return bo;
        }

        /// <summary>
        /// 是否有数据
        /// </summary>
        /// <returns></returns>
        public bool HasFightList()
        {
            // Empty until ReqFightList's callback fills the list.
            return fightList != null && fightList.Count > 0;
        }

        /// <summary>
        /// 获取名次
        /// </summary>
        /// <returns></returns>
        public uint GetRank()
        {
            return Data.rank;
        }

        /// <summary>
        /// 获取积分
        /// </summary>
        /// <returns></returns>
        public int GetScore()
        {
            return Data.score;
        }


        public List<NewTeamArenaOrderInfo> GetDefPos()
        {
            // Returns the cached list itself, so MoveForwardPos and MoveBackPos reorder exactly
            // what this returns.
            return Data.DefPosDic;
        }

        #region 机器人
        public bool IsRobotTeam(UInt32 teamId)
        {
            // Team ids below 10000 are treated as robot teams.
            return teamId < 10000u;
        }
        /// <summary>
        /// 获取机器人个人信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public UserInfo GetRobotUserInfo(uint userId)
        {
            // Returns null unless ProjectSetting reports a robot id and a robot definition exists
            // for it; fight power comes from a robot player record built for that id.
            if (ProjectSetting.IsRobot(userId))
            {
                NewTeamArenaRobotDefinition def = NewTeamArenaDefined.GetInstance().GetRobotDefById(userId);
                if (def != null)
                {
                    UserInfo userInfo = new UserInfo();
                    userInfo.userId = userId;
                    userInfo.nickName = def.name;
                    userInfo.level = def.level;
                    userInfo.headId = def.headImgId;
                    userInfo.headBorderId = def.headBorder;
                    userInfo.headPath = string.Empty;
                    ArenaPlayerInfo playerInfo = CreateRobotArenaPlayerInfo(userId);
                    if (playerInfo != null)
                    {
                        userInfo.fightPower = (uint)playerInfo.fightPower;
                    }
                    return userInfo;
                }
            }
            return null;
        }
        public bool TryToGetDefendTemp(uint userId, out ArenaDefenceInfo temp)
        {
            // A formation that was built once comes from the cache; a failed build is not cached,
            // so it is tried again on the next call.
            if (robotFormationDic.TryGetValue(userId, out temp))
            {
                return true;
            }
            else
            {
                temp = CreateRobotFormationInfo(userId);
                if (temp != null)
                {
                    robotFormationDic.Add(userId, temp);
                }
            }
            return temp != null;
        }
        private ArenaDefenceInfo CreateRobotFormationInfo(uint userId)
        {
            ArenaPlayerInfo playerInfo = this.CreateRobotArenaPlayerInfo(userId);
            // defenceInfo is only created when a robot definition exists, so an unknown id yields
            // null here.
            ArenaDefenceInfo formationInfo = playerInfo.defenceInfo;
            if (formationInfo == null) { return null; }
            formationInfo.fightPower = (uint)playerInfo.fightPower;
            // Tags the formation with fight type 60, the same value this handler uses for
            // formations, scenes and results.
            formationInfo.fightWayType = 60;
            return formationInfo;
        }

        /// <summary>
        /// Builds a player record from the robot definition table; without a definition, only
        /// userId is set.
        /// </summary>
        private ArenaPlayerInfo CreateRobotArenaPlayerInfo(uint userId)
        {
            //把机器人初始化成玩家数据
            ArenaPlayerInfo playerInfo = new ArenaPlayerInfo();
            playerInfo.userId = userId;
            NewTeamArenaRobotDefinition robotDef = NewTeamArenaDefined.GetInstance().GetRobotDefById(userId);
            if (robotDef != null)
            {
                playerInfo.name = robotDef.name;
                playerInfo.level = robotDef.level;
                playerInfo.headImgId = robotDef.headImgId;
                playerInfo.headBorder = robotDef.headBorder;
                playerInfo.defenceInfo = new ArenaDefenceInfo();
                playerInfo.defenceInfo.heros = robotDef.HeroList;
                playerInfo.fightPower = robotDef.FightPower;
                if (playerInfo.defenceInfo.heros != null && playerInfo.defenceInfo.heros.Count > 0)
                {
                    // The first hero in the defence list becomes the hero shown for the robot.
                    playerInfo.showHeroUnitId = playerInfo.defenceInfo.heros[0].unitId;
                }
            }
            return playerInfo;
        }
        #endregion

        #region 协议请求方法

        /// <summary>
        /// 移动到前面
        /// </summary>
        /// <param name="index"></param>
        public bool MoveForwardPos(int index, bool defend = true)
        {
            // Swaps the entry at index with the one before it; at index 0 the target is -1, so
            // Swap refuses and returns false.
            var posDic = defend ? Data.DefPosDic : Data.AtkPosDic;
            return Swap(posDic, index, index - 1);
        }

        public void DelTeam()
        {
            // Reloads arena data only when the feature is open and the team is still signed up.
            if (IsOpen(false) && IsSigned(false))
            {
                Init();
            }
        }


        /// <summary>
        /// 移动到后面
        /// </summary>
        /// <param name="index"></param>
        public bool MoveBackPos(int index, bool defend = true)
        {
            var posDic = defend ? Data.DefPosDic : Data.AtkPosDic;
            // Swaps with the next entry; at the last index the target is out of range and nothing
            // changes.
            return Swap(posDic, index, index + 1);
        }

        /// <summary>
        /// 交换位置
        /// </summary>
        /// <param name="i1"></param>
        /// <param name="i2"></param>
        private bool Swap(List<NewTeamArenaOrderInfo> list, int i1, int i2)
        {
            // Both indices must lie inside the list, otherwise the list is left untouched and
            // false tells the caller nothing moved.
            if (list != null && i1 >= 0 && i2 >= 0 && i1 < list.Count && i2 < list.Count)
            {
                NewTeamArenaOrderInfo temp = list[i1];
                list[i1] = list[i2];
                list[i2] = temp;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 选取一个阵容
        /// </summary>
        /// <returns></returns>
        public FightSettingInfo GetFormation()
        {
            // Prefers the formation saved under type 60; if none exists but type 59 has one, its
            // heroes, pets and tech are copied into a new type 60 formation and saved, so the copy
            // happens only once.
            var formation = FightManager.formationHandler.GetFormation(60);
            var fallback = FightManager.formationHandler.GetFormation(59);
            if (formation == null && fallback != null)
            {
                formation = new FightSettingInfo();
                formation.list = fallback.list;
                formation.petList = fallback.petList;
                formation.fightWayType = 60;
                formation.techId = fallback.techId;
                FightManager.formationHandler.SaveFormation(formation);
            }
            // Null when neither formation exists.
            return formation;
        }

        /// <summary>
        /// 设置挑战次数
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="times"></param>
        public void SetFightTimes(UInt32 userid, int times)
        {
            // Overwrites the stored count for that user, adding the user if absent.
            Data.FightTimesDic[userid] = times;
        }

        /// <summary>
        /// 获取挑战次数
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public int GetFightTimes(UInt32 userid)
        {
            int times = 0;
            // A user with no stored count reports 0.
            Data.FightTimesDic.TryGetValue(userid,out times);
            return times;
        }

        /// <summary>
        /// 获取记录数据
        /// </summary>
        /// <returns></returns>
        public List<NewTeamArenaRecordInfo> GetRecordInfos()
        {
            return this.recordList;
        }

        /// <summary>
        /// 获取成员列表
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<FriendTeamMemberInfo> GetMembers(NewTeamArenaSortType type = NewTeamArenaSortType.Default)
        {
            // Sorts the list FriendTeamManager returns in place; Def and Atk first write each
            // member's pos_t from the matching order list.
            var members = FriendTeamManager.GetMembers();
            if (members != null)
            {
                switch (type)
                {
                    case NewTeamArenaSortType.Default:
                        members.Sort(NewTeamArenaTeamInfo.DefaultSort);
                        break;
                    case NewTeamArenaSortType.Def:
                        // Members then sort by the positions just written from the defence order.
                        SetFightPos(members, Data.DefPosDic);
                        members.Sort(NewTeamArenaTeamInfo.SortByPos);
                        break;
                    case NewTeamArenaSortType.Atk:
                        SetFightPos(members, Data.AtkPosDic);
                        members.Sort(NewTeamArenaTeamInfo.SortByPos);
                        break;
                    default:
                        break;
                }
            }

            return members;
        }

        /// <summary>
        /// 设置上阵顺序
        /// </summary>
        /// <param name="members"></param>
        /// <param name="posList"></param>
        private void SetFightPos(List<FriendTeamMemberInfo> members, List<NewTeamArenaOrderInfo> posList)
        {
            if (members == null || posList == null) { return; }
            for (int i = 0; i < members.Count; i++)
            {
                // Positions are 1-based: a member third in posList gets 3, and a member not in the
                // list gets 0.
                int pos = GetPos(posList, members[i].userId);
                members[i].pos_t = pos;
            }
        }

        /// <summary>
        /// 获取到真实顺序
        /// </summary>
        /// <param name="posList"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        private int GetPos(List<NewTeamArenaOrderInfo> posList, UInt32 userid)
        {
            int pos = 0;
            if (posList != null)
            {
                for (int i = 0; i < posList.Count; i++)
                {
                    if (posList[i].userId == userid)
                    {
                        pos = i + 1;
                        break;
                    }
                }
            }
            return pos;
        }

        /// <summary>
        /// 得到小队队长信息
        /// </summary>
        /// <returns></returns>
        public static FriendTeamMemberInfo GetCaptainInfo(NewTeamArenaTeamInfo info)
        {
            if (info != null)
            {
                // Returns the first member flagged as leader, or null when info is null or no
                // member leads.
                for (int i = 0; i < info.members.Count; i++)
                {
                    if (info.members[i].isLeader)
                    {
                        return info.members[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 得到自己队长信息
        /// </summary>
        /// <returns></returns>
        public FriendTeamMemberInfo GetMyCaptainInfo()
        {
            // Uses the default sort, then copies the leader's id, head image, border and nickname
            // into a new object with Role 0.
            List<FriendTeamMemberInfo> members = GetMembers();
            if (members != null)
            {
                for (int i = 0; i < members.Count; i++)
                {
                    if (members[i].isLeader)
                    {
                        //转换成需要的数据结构
                        return new FriendTeamMemberInfo()
                        {
                            userId = members[i].userId,
                            HeadImgId = members[i].HeadImgId,
                            HeadBorder = members[i].HeadBorder, 
                            Nickname = members[i].Nickname, 
                            Role = 0,
                        };
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 得到新组队竞技场结果数据
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public BattleResultInfo TeamArenaEnterResult(SpRpcResult result)
        {
            BattleResultInfo battleresultinfo = null;
            // A null result or result data gives no result info.
            if (result == null || result.Data == null) { return null; }

            // A missing IsWin field counts as a loss.
            bool win = result.Data["IsWin"] != null ? result.Data["IsWin"].AsBoolean() : false;
            FriendTeamMemberInfo captainInfo = GetCaptainInfo(fightTeamInfo);
            FriendTeamMemberInfo mycaptainInfo = this.GetMyCaptainInfo();
            // Both new scores and both captains are required; if any is missing, the method
            // returns null.
            if (result.Data["MyScore"] != null && result.Data["OtherScore"] != null && mycaptainInfo != null && captainInfo != null)
            {
                battleresultinfo = new BattleResultInfo();
                battleresultinfo.isWin = win;
                battleresultinfo.sceneType = 60;

                // Each offset is new score minus old score: OtherScore 980 with OtherOldScore 1000
                // gives -20, and a missing old score counts as 0, so the offset equals the full
                // score.
                var otherscore = result.Data["OtherScore"].AsInt();
                var myscore = result.Data["MyScore"].AsInt();
                var oldMyScore = 0;
                if (result.Data["MyOldScore"] != null)
                {
                    oldMyScore = result.Data["MyOldScore"].AsInt();
                }
                var oldOtherScore = 0;
                if (result.Data["OtherOldScore"] != null)
                {
                    oldOtherScore = result.Data["OtherOldScore"].AsInt();
                }

                battleresultinfo.otherInfo = new  ArenaRecordInfo
                {
                    nickName = captainInfo.Nickname,
                    headImgId = captainInfo.HeadImgId,
                    headBorder = captainInfo.HeadBorder,
                    score = otherscore,
                    offsetScore = (otherscore - oldOtherScore),
                };
                battleresultinfo.myInfo = new ArenaRecordInfo
                {
                    nickName = mycaptainInfo.Nickname,
                    headImgId = mycaptainInfo.HeadImgId,
                    headBorder = mycaptainInfo.HeadBorder,
                    score = myscore,
                    offsetScore = (myscore - oldMyScore),
                };
            }
            else
            {   //只要有异常就返回null
                return null;
            }

            return battleresultinfo;
        }

        #endregion

        #region 协议

        /// <summary>
        /// 获取主面板信息
        /// </summary>
        public void ReqData()
        {
            Action<SpRpcResult> callFunc = delegate (SpRpcResult sp)
            {
                // Clears the cache first so the position lists are rebuilt rather than appended
                // to.
                Data.Clear();
                if (sp.Data["Rank"] != null)
                {
                    Data.rank = sp.Data["Rank"].AsUint();
                }

                if (sp.Data["Score"] != null)
                {
                    Data.score = sp.Data["Score"].AsInt();
                }

                if (sp.Data["FightTimes"] != null)
                {
                    Data.FightTimes = sp.Data["FightTimes"].AsInt();
                }

                if (sp.Data["Sign"] != null)
                {
                    // Only the value 1 marks the team as signed.
                    Data.isSigned = (sp.Data["Sign"].AsInt() == 1) ? true : false; ;
                }
                
                if (sp.Data["PosList"] != null)
                {
                    // Each entry goes into both the defence and the attack list, so both start in
                    // the same order, and each member's challenge count is stored as well.
                    var dic = sp.Data["PosList"].AsTable().Pairs;
                    foreach (var pair in dic)
                    {
                        UInt32 userid = 0;
                        int posid = 0;
                        int times = 0;
                        if (pair.Value["UserId"] != null)
                        {
                            userid = pair.Value["UserId"].AsUint(); ;
                        }

                        if (pair.Value["PosId"] != null)
                        {
                            posid = pair.Value["PosId"].AsInt();
                        }

                        if (pair.Value["Times"]!= null)
                        {
                            times = pair.Value["Times"].AsInt();
                        }

                        Data.DefPosDic.Add(new NewTeamArenaOrderInfo(userid, posid));
                        Data.AtkPosDic.Add(new NewTeamArenaOrderInfo(userid, posid));

                        this.SetFightTimes(userid,times);
                    }

                    // Both lists are sorted by NewTeamArenaOrderInfo.Sort after loading so their
                    // order follows that comparer.
                    Data.DefPosDic.Sort(NewTeamArenaOrderInfo.Sort);
                    Data.AtkPosDic.Sort(NewTeamArenaOrderInfo.Sort);
                }

                if (OnDataBack != null)
                {
                    // Fires after all fields are updated, so listeners read the fresh cache.
                    OnDataBack();
                }
            };

            // This command is sent with no arguments; the reply fills the cache through the
            // callback above.
            SocketConnection.SendAsyncDiscRetry("c4252", null, callFunc);
        }

        /// <summary>
        /// 发销挑战请求
        /// </summary>
        /// <param name="info"></param>
        /// <param name="isSkipFight"></param>
        public void ReqFight(NewTeamArenaTeamInfo info, bool isSkipFight)
        {
            Action<SpRpcResult> callFunc = delegate(SpRpcResult sp)
            {               
                // Result parsing needs fightTeamInfo, which is set before the request goes out.
                battleResultInfo = TeamArenaEnterResult(sp);

                if (isSkipFight)
                {
                    // When the fight is skipped, the result panel opens directly and the
                    // fight-watch state is removed; otherwise the fight plays through LookFight
                    // with the cached scene.
                    HotAdventureResultPanel.SetTempAnnulus(60, 3);
                    FightManager.RemoveLookFight();
                    UIManager.ShowModule("AdventureResultPanel", battleResultInfo);
                    UIManager.HideModule("FightSettingPanel2");
                }
                else
                {
                    FightManager.LookFight(new SceneFightInfo
                    {
                        fightWayType = 60,
                        sceneDef = this.SceneDef,
                        annulus = 3,
                    });
                }
                
                HotFightBaseDecode.fightWayType = 60;

                // The local count rises at once, and the challenge list is requested again so the
                // UI shows the new opponents.
                Data.FightTimes++;
                
                if (OnFightSuccess != null)
                {
                    OnFightSuccess();
                }
                
                this.ReqFightList();
            };
            // Fight watching is registered before the request; only the skip path removes it in
            // the callback.
            FightManager.AddLookFight();
            fightTeamInfo = info;  //记录当前挑战的队伍信息
            var members = this.GetMembers(NewTeamArenaSortType.Atk); 
            // The request is only sent when the attack order has at least one member.
            if (members!=null&& members.Count>0)
            {
                SpTable posList = new SpTable();
                for (int i = 0; i < members.Count; i++)
                {
                    // Each entry carries a member's id and the 1-based attack position that
                    // GetMembers wrote into pos_t.
                    posList.Insert(i, new SpTable("UserId", members[i].userId, "PosId", members[i].pos_t));                    
                }
                // The request carries the opponent team id, the cached scene id and the attack
                // order.
                SocketConnection.SendAsyncDiscRetry("c4257", new SpTable("TeamId", info.id, "SceneId", SceneDef.id, "PosList", posList), callFunc);
            }
        }

        /// <summary>
        /// 挑战列表请求
        /// </summary>
        public void ReqFightList()
        {
            Action<SpRpcResult> callFunc = delegate (SpRpcResult sp)
            {
                // If the reply has no array, the old list is kept and the callback still receives
                // it.
                SpObject[] data = sp.Data.ToArray();

                if (data != null)
                {
                    fightList.Clear();
                    for (int i = 0; i < data.Length; i++)
                    {
                        fightList.Add(NewTeamArenaTeamInfo.Parse(data[i]));
                    }
                }

                if (OnFightListBack != null)
                {
                    OnFightListBack(fightList);
                }
            };

            SocketConnection.SendAsyncDiscRetry("c4258", null, callFunc);
        }

        /// <summary>
        /// 报名
        /// </summary>
        /// <param name="sign">true表示报名,false表示取消</param>
        public void ReqSign(bool sign)
        {
            Action<SpRpcResult> callFunc = delegate (SpRpcResult sp)
            {
                if (OnSignSuccess != null)
                {
                    // Reports the requested sign value back to listeners; the cached flag is only
                    // changed by ReqData or SignPush.
                    OnSignSuccess(sign);
                }
            };

            SocketConnection.SendAsyncDiscRetry("c4259", new SpTable("Sign", sign), callFunc);
        }

        /// <summary>
        /// 上传防守队列
        /// </summary>
        public void ReqDefPos()
        {
            Action<SpRpcResult> callFunc = delegate (SpRpcResult sp)
            {
                Debugger.LogWarning("修改防守顺序成功");
                if (OnChangeDefendOrderSuccess != null)
                {
                    OnChangeDefendOrderSuccess();
                }
            };
            // Sends the current defence order, including any MoveForwardPos or MoveBackPos swaps,
            // as 1-based positions.
            List<FriendTeamMemberInfo> members = GetMembers(NewTeamArenaSortType.Def);
            SpTable posList = new SpTable();
            for (int i = 0; i < members.Count; i++)
            {
                posList.Insert(i, new SpTable("UserId", members[i].userId, "PosId", members[i].pos_t));
            }
            SocketConnection.SendAsyncDiscRetry("c4260", new SpTable("PosList", posList), callFunc);
        }

        /// <summary>
        /// 请求记录数据
        /// </summary>
        public void ReqRecordData()
        {
            Action<SpRpcResult> callFunc = delegate (SpRpcResult sp)
            {
                SpObject[] data = sp.Data.ToArray();
                // Unlike the challenge list, the record list is emptied even when the reply has no
                // array.
                recordList.Clear();
                if (data != null)
                {                    

                    for (int i = 0; i < data.Length; i++)
                    {
                        // Records are parsed with a null second argument.
                        recordList.Add(NewTeamArenaRecordInfo.Parse(data[i],null));
                    }

                }

                if (OnRecordDataBack != null)
                {
                    OnRecordDataBack(recordList);
                }
            };

            SocketConnection.SendAsyncDiscRetry("c4261", null, callFunc);
        }

        #endregion

        #region 推送

        /// <summary>
        /// 防守顺序改变
        /// </summary>
        /// <param name="sp"></param>
        public void DefendOrderChangePush(SpRpcResult sp)
        {
            // Replaces only the defence order, then sorts it; the attack order stays as it was,
            // and the callback fires even when PosList is missing.
            if (sp.Data["PosList"] != null)
            {
                SpObject[] posArray = SpUtil.ToSpObjectArray(sp.Data["PosList"]);
                if (posArray != null)
                {
                    Data.DefPosDic.Clear();
                    for (int i = 0; i < posArray.Length; i++)
                    {
                        UInt32 userid = 0;
                        int posid = 0;
                        if (posArray[i]["UserId"] != null)
                        {
                            userid = posArray[i]["UserId"].AsUint(); ;
                        }

                        if (posArray[i]["PosId"] != null)
                        {
                            posid = posArray[i]["PosId"].AsInt();
                        }
                        Data.DefPosDic.Add(new NewTeamArenaOrderInfo(userid, posid));
                    }

                    Data.DefPosDic.Sort(NewTeamArenaOrderInfo.Sort);
                }
            }

            if (OnDefendOrderChangePush != null)
            {
                OnDefendOrderChangePush();
            }
        }

        /// <summary>
        /// 积分改变的事件
        /// </summary>
        /// <param name="sp"></param>
        public void ScoreChangePush(SpRpcResult sp)
        {
            if (sp.Data["Id"] != null)
            {
                int id = sp.Data["Id"].AsInt();
            }

            // Rank and score change only when the push includes them.
            if (sp.Data["Rank"] != null)
            {
                Data.rank = sp.Data["Rank"].AsUint();
            }

            if (sp.Data["Score"] != null)
            {
                Data.score = sp.Data["Score"].AsInt();
            }

            UInt32 userid = 0;
            if (sp.Data["UserId"] != null)
            {
                userid = sp.Data["UserId"].AsUint(); ;
            }

            int times = 0;
            if (sp.Data["Times"] != null)
            {
                times = sp.Data["Times"].AsInt();
            }

            // The per-user count is only written when a user id is present, and a missing Times
            // field sets that user's count to 0.
            if(userid> 0)
            {
                SetFightTimes(userid, times);
            }

            if (OnScoreChangePush != null)
            {
                OnScoreChangePush();
            }
        }

        /// <summary>
        /// 推送修改签到状态
        /// </summary>
        /// <param name="sp"></param>
        public void SignPush(SpRpcResult sp)
        {
            // A push without Sign keeps the previous flag, and listeners receive whatever flag is
            // cached.
            if (sp.Data["Sign"] != null)
            {
                this.Data.isSigned = sp.Data["Sign"].AsBoolean();
            }

            if (this.OnSignPush != null)
            {
                OnSignPush(Data.isSigned);
            }
        }
        #endregion
    }
}
