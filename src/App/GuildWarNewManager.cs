/*
 * Client-side state and request layer for a two-guild fort battle. It keeps both guilds' forts,
 * the own guild's signed-in members, cached formation mirrors, fight status and the attack rank
 * list in static fields shared by every caller. Each request method sends a socket message, and
 * its reply callback rewrites those collections and then fires a matching static Action so UI code
 * can redraw. The phase is computed locally from server time on a 14-day cycle of 3, 2, 2 and 7
 * days. Initialize must run first because every fort lookup depends on the dictionaries it builds.
 * Member replies queue mirror ids, which are fetched in batches of nine and written back into the
 * mirror cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Award;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Guild;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App;
using wxb;

namespace Dalnoro.App
{
    /// <summary>
    /// All members are static, so state persists between Initialize and Release; Initialize
    /// rebuilds the fort objects and hooks events, and Release unhooks them.
    /// </summary>
    [AutoInitAndRelease]
    public static class GuildWarNewManager
    {
        // 界面按阶段比较 GetStatus()：报名期选据点，布阵期指派镇守，会战期
        public static class GuildWarNewStatus
        {
            /// <summary>
            /// These constants alias GuildWarNewStatusType values so UI code can compare them
            /// directly with GetStatus(): AssignPos equals Sign and AssignRole equals FormationOn.
            /// </summary>
            public const int AssignPos = (int)GuildWarNewStatusType.Sign;
            public const int AssignRole = (int)GuildWarNewStatusType.FormationOn;
            public const int Fight = (int)GuildWarNewStatusType.Fight;
        }

        /// <summary>
        /// HasRequestInfo treats any non-zero value as present, and OnTimeReset sets it back to 0
        /// at the zero-hour reset.
        /// </summary>
        public static uint guildId;
        public static string guildName;
        /// <summary>
        /// Position key of the local player's entry in myForts. The ChangeLine and CancelSignIn
        /// reply handlers index myForts with it, so it must stay a valid key; CancelSignIn resets
        /// it to 0.
        /// </summary>
        public static int currentPos;

        /// <summary>
        /// Both are rebuilt by OnFightStatusBack. RequestMember(false, …) reads
        /// otherFightStatus.guildId, so opponent requests need a fight status reply that contained
        /// an opponent entry.
        /// </summary>
        public static GuildWarNewStatusInfo myFightStatus;
        public static GuildWarNewStatusInfo otherFightStatus;

        /// <summary>
        /// Initialize sums this from the configured robot heroes, and CopyRobotInfo gives it to
        /// every robot member entry.
        /// </summary>
        public static int guildWarRobotFightPower;
        /// <summary>
        /// CopyRobotInfo assigns this single object to every robot entry, so all robot members
        /// share one mirror instance.
        /// </summary>
        public static FightMirrorInfo guildWarRobotMirrorInfo;

        /// <summary>
        /// EnterFight's reply handler replaces this value; the result panel receives it when the
        /// fight is skipped.
        /// </summary>
        public static BattleResultInfo battleResInfo;
        /// <summary>
        /// Holds the local player's tentative placement made by TempSignIn before the server
        /// confirms it. RequestMember puts it back into its fort after each own-guild refresh, a
        /// saved defence formation refreshes its mirror, and the SignIn reply clears it.
        /// </summary>
        private static GuildWarNewUserInfo _tempSignInMyUserInfo;
        private static int _currentStatus = 0;

        /// <summary>
        /// Keyed by fort position. Initialize fills it from the defence definitions and adds key 0,
        /// which HasEmpty treats as having unlimited room.
        /// </summary>
        public static Dictionary<int, GuildWarNewFortInfo> myForts = new Dictionary<int, GuildWarNewFortInfo>();
        /// <summary>
        /// Same position keys as myForts, except that key 0 is not added here.
        /// </summary>
        public static Dictionary<int, GuildWarNewFortInfo> otherForts = new Dictionary<int, GuildWarNewFortInfo>();
        /// <summary>
        /// Own-guild members from the latest RequestMember reply, kept sorted by fight power in
        /// descending order; GetMyUserInfo and IsSignIn search this list first.
        /// </summary>
        public static List<GuildWarNewUserInfo> signInUsers = new List<GuildWarNewUserInfo>();
        /// <summary>
        /// Holds the guild-wide log that RequestLog fills when pos is -1; per-fort logs are stored
        /// on each fort instead.
        /// </summary>
        public static List<GuildWarNewLogInfo> logList = new List<GuildWarNewLogInfo>();
        /// <summary>
        /// Maps a fort position to its display number. Numbering runs down each column across the
        /// three lines: 10→1, 20→2, 30→3, then 11→4, and so on up to 32→9.
        /// </summary>
        private static Dictionary<int, int> _posMap = new Dictionary<int, int>();

        /// <summary>
        /// Mirror cache keyed by mirror id. Entries outlive member refreshes, so RequestMember
        /// compares their signInTime to decide whether to fetch the mirror again.
        /// </summary>
        private static Dictionary<uint, GuildWarNewMirrorInfo> _mirrorInfoDic = new Dictionary<uint, GuildWarNewMirrorInfo>();

        /// <summary>
        /// Set from the own entry's "togid" field in the fight status reply, or to NoUser when the
        /// reply is empty or fails; Initialize skips the member request when it is NoUser.
        /// </summary>
        public static int currentMatchType = (int) GuildWarNewOpponentType.Empty;

        //候补ID
        private static int waitPos = 1 * 100;
        /// <summary>
        /// These record the arguments of the last MirrorFormationReq call. The batched path in
        /// OnMirrorCallback reads lastReqParm2 and lastReqParm3 when it applies the combined
        /// results.
        /// </summary>
        public static List<uint> lastReqParm;
        public static bool lastReqParm2;
        public static int lastReqParm3;

        /// <summary>
        /// Builds all fort and robot state and hooks events. It returns before touching anything
        /// when the player has no guild, which leaves the fort dictionaries as they were.
        /// </summary>
        public static void Initialize()
        {
            if (GuildManager.currentGuildInfo == null)
            {
                return;
            }
            // The robot mirror is rebuilt on every call so that repeated initialization does not
            // append heroes to an old list.
            currentMatchType = (int) GuildWarNewOpponentType.Empty;
            guildWarRobotFightPower = 0;
            guildWarRobotMirrorInfo = new FightMirrorInfo();
            guildWarRobotMirrorInfo.mirrorId = 0;
            guildWarRobotMirrorInfo.userId = 0;
            guildWarRobotMirrorInfo.formationType = (int) FightWayType.GuildWarDefend;
            // The rank, level and advanced arrays are read with the same index as the unit list,
            // so each must be at least as long as guildWarRobotUnitList.
            if (HotProjectDefined.guildWarRobotUnitList != null)
            {
                for (int i = 0; i < HotProjectDefined.guildWarRobotUnitList.Length; i++)
                {
                    HeroPathHeroInfo heroPathHeroInfo = new HeroPathHeroInfo();
                    heroPathHeroInfo.info = new HeroInfo();
                    heroPathHeroInfo.info.unitId = HotProjectDefined.guildWarRobotUnitList[i];
                    heroPathHeroInfo.info.rank = HotProjectDefined.guildWarRobotHeroRank[i];
                    heroPathHeroInfo.info.level = HotProjectDefined.guildWarRobotHeroLevel[i];
                    heroPathHeroInfo.info.advanced = HotProjectDefined.guildWarRobotHeroAdvanced[i];
                    heroPathHeroInfo.cellIndex = HotfixUIUtil.GetCellIndexByUIIndex(i);
                    guildWarRobotMirrorInfo.heroList.Add(heroPathHeroInfo);
                    MonsterDefinition definition = new MonsterDefinition();
                    definition.level = heroPathHeroInfo.info.level;
                    definition.rank = heroPathHeroInfo.info.rank;
                    definition.unitId = heroPathHeroInfo.info.unitId;
                    definition.advanced = heroPathHeroInfo.info.advanced;
                    // Each robot hero's power is computed from a MonsterDefinition built with the
                    // same stats and added to the running total.
                    guildWarRobotFightPower += UnitCalculateUtil.GetFightPower(definition, definition.level);
                }
            }

            // The map is only filled while empty. The dictionary survives re-initialization, and
            // calling Add again with the same key would throw.
            if (_posMap.Count == 0)
            {
                _posMap.Add(10, 1);
                _posMap.Add(11, 4);
                _posMap.Add(12, 7);

                _posMap.Add(20, 2);
                _posMap.Add(21, 5);
                _posMap.Add(22, 8);

                _posMap.Add(30, 3);
                _posMap.Add(31, 6);
                _posMap.Add(32, 9);
            }

            // Creates one fort per defence definition for each side. Own forts start at the
            // definition's full hp, while opponent blood keeps its default until RequestFort.
            // Assigning through the indexer replaces the fort objects, so any fort references
            // taken earlier are no longer in these dictionaries.
            foreach (KeyValuePair<uint, GuildWarDefenseDefinion> item in GuildWarDefenseDefined.GetInstance().dict)
            {
                GuildWarNewFortInfo info = new GuildWarNewFortInfo();
                info.isMy = true;
                info.pos = (int)item.Value.id;
                info.blood = info.defintion.hp;
                myForts[info.pos] = info;

                GuildWarNewFortInfo otherFortInfo = new GuildWarNewFortInfo();
                otherFortInfo.isMy = false;
                otherFortInfo.pos = (int)item.Value.id;
                otherForts[otherFortInfo.pos] = otherFortInfo;
            }

            {
                GuildWarNewFortInfo myFort = new GuildWarNewFortInfo();
                myFort.isMy = true;
                myFort.pos = 0;
                myForts[0] = myFort;
                // The handler is removed and then added so that calling Initialize more than once
                // does not subscribe it twice.
                FightManager.formationHandler.OnFormationSave -= FormationHandler_OnFormationSave;
                FightManager.formationHandler.OnFormationSave += FormationHandler_OnFormationSave;
                TimeManager.AddTimeResetListener(OnTimeReset);
                int status = GetStatus();
                // Status and members are requested only when the guild level has reached the open
                // level and the phase is neither NotOpen nor WaitingOpen.
                if (GuildManager.currentGuildInfo.level >= HotProjectDefined.guildWarOpenLevel && status != (int)GuildWarNewStatusType.NotOpen && status != (int)GuildWarNewStatusType.WaitingOpen)
                {
                    // This is a one-shot listener: it fires on the next DispatchFightStatus, which
                    // runs on both the success and the error path, and it unsubscribes itself.
                    // Unless no opponent exists, it then loads all own members with
                    // isRequestMirror false, which stores the arguments for DelayRequestMirror
                    // instead of fetching mirrors.
                    Action callBack = null;
                    callBack = () =>
                    {
                        OnFightStatus -= callBack;
                        if (currentMatchType != (int)GuildWarNewOpponentType.NoUser)
                        {
                            RequestMember(true, -1, false);
                        }
                    };
                    OnFightStatus += callBack;
                    RequestFightStatus();
                }
            }
        }

        /// <summary>
        /// Adds bossAtkScoreAdd for every opponent fort marked isPass. For example, two passed
        /// forts configured with 0.1 and 0.2 give 0.3.
        /// </summary>
        public static float CaculateFightAdd()
        {
            float fightAdd = 0;
            if (otherForts != null)
            {
                foreach (var item in otherForts)
                {
                    if (item.Value != null && item.Value.isPass)
                    {
                        fightAdd += item.Value.defintion.bossAtkScoreAdd;
                    }
                }
            }
            return fightAdd;
        }

        /// <summary>
        /// Only saves of the GuildWarDefend formation matter here. The tentative placement gets a
        /// freshly built mirror, so its pending entry shows the new formation.
        /// </summary>
        private static void FormationHandler_OnFormationSave(FightSettingInfo info)
        {
            if (info.fightWayType == (int)FightWayType.GuildWarDefend)
            {
                if (_tempSignInMyUserInfo != null)
                {
                    _tempSignInMyUserInfo.mirrorInfo.mirrorInfo = CreateFightMirrorFromMy();
                }
            }
        }

        /// <summary>
        /// Removing OnMirrorCallback stops an in-flight batch chain from continuing. Clearing
        /// isContinueReqing makes sure the next MirrorFormationReq is not rejected as a duplicate.
        /// </summary>
        public static void Release()
        {
            TimeManager.RemoveTimeResetListener(OnTimeReset);
            FightManager.formationHandler.OnFormationSave -= FormationHandler_OnFormationSave;
            FightManager.formationHandler.OnRequestFormationMirror -= OnMirrorCallback;
            isContinueReqing = false;
        }

        /// <summary>
        /// Moves or creates the local player's entry in a fort without contacting the server. An
        /// existing entry's pos must be a key of myForts. The entry is not added to signInUsers, so
        /// IsSignIn stays false until SignIn succeeds.
        /// </summary>
        public static void TempSignIn(GuildWarNewFortInfo info)
        {
            GuildWarNewUserInfo myUserInfo = GetMyUserInfo();
            if (myUserInfo != null)
            {
                // When the chosen fort is the one the entry already sits in, a tip is shown and
                // nothing changes; otherwise the entry is taken out of its old fort list before it
                // moves.
                GuildWarNewFortInfo nowFortInfo = myForts[myUserInfo.pos];
                if (nowFortInfo.pos == info.pos)
                {
                    //临时报名需要监测是否报名
                    UIManager.ShowFloatTips("已经布置在该据点上了", 1f);
                    return;
                }
                nowFortInfo.userlist.Remove(myUserInfo);
            }
            else
            {
                myUserInfo = CreateUserFromMyInfo();
            }
            myUserInfo.pos = info.pos;
            info.userlist.Add(myUserInfo);
            currentPos = myUserInfo.pos;
            _tempSignInMyUserInfo = myUserInfo;
            DispatchFortMyUserChanged(info.pos);
        }

        /// <summary>
        /// Ids that are not cached are ignored, because removal only happens after TryGetValue
        /// finds an entry.
        /// </summary>
        private static void DeleteMirror(uint mirror)
        {
            GuildWarNewMirrorInfo info;
            _mirrorInfoDic.TryGetValue(mirror, out info);
            if (info != null)
            {
                _mirrorInfoDic.Remove(mirror);
            }
        }

        /// <summary>
        /// Returns null when the id has no cached entry; RequestMember relies on this to detect
        /// mirrors it has not seen yet.
        /// </summary>
        public static GuildWarNewMirrorInfo GetMirrorInfo(uint id)
        {
            GuildWarNewMirrorInfo info;
            _mirrorInfoDic.TryGetValue(id, out info);

            if (info != null)
            {
                return info;
            }
            return null;
        }

        /// <summary>
        /// Overwrites any existing entry for the id and returns the same object, so callers can
        /// chain on it.
        /// </summary>
        public static GuildWarNewMirrorInfo AddMirrorInfo(uint id, GuildWarNewMirrorInfo info)
        {
            _mirrorInfoDic[id] = info;
            return info;
        }

        /// <summary>
        /// Only the Zero reset is handled. It clears guildId, and when the local member is leader
        /// or vice leader it also asks for icon expiry.
        /// </summary>
        private static void OnTimeReset(TimeResetType type)
        {
            if (type == TimeResetType.Zero)
            {
                guildId = 0;

                if (GuildManager.currentGuildInfo != null)
                {
                    if (GuildManager.currentGuildInfo.me.Role == GuildRole.ViceLeader || GuildManager.currentGuildInfo.me.Role == GuildRole.Leader)
                    {
                        HotfixGuildManager.RequestIconExpire();
                    }
                }
            }
        }

        public static bool HasRequestInfo()
        {
            return guildId != 0;
        }


        /// <summary>
        /// Robot members get a fixed name, head image, border and level 50, plus the shared robot
        /// mirror and the summed robot power instead of server data.
        /// </summary>
        private static void CopyRobotInfo(GuildWarNewUserInfo info)
        {
            info.userInfo.nickName = HotProjectDefined.guildWarRobotName;
            info.userInfo.headId = HotProjectDefined.guildWarRobotHeadImg;
            info.userInfo.level = 50;
            info.userInfo.headBorderId = HotProjectDefined.guildWarRobotHeadBorder;
            info.mirrorInfo = new GuildWarNewMirrorInfo();
            info.mirrorInfo.mirrorInfo = guildWarRobotMirrorInfo;
            info.fightPower = (uint) guildWarRobotFightPower;
        }

        public static void RequestMirror()
        {
        }

        /// <summary>
        /// Sends the mirror ids collected by the latest RequestMember reply, using the isMy and pos
        /// values saved when that call passed isRequestMirror false. It does nothing when the reply
        /// queued no ids.
        /// </summary>
        public static void DelayRequestMirror()
        {
            if (mirrorList.Count > 0)
            {
                MirrorFormationReq(mirrorList, isMytemp, posTemp);
            }
        }

        private static bool isMytemp;
        private static int posTemp;

        /// <summary>
        /// Loads one side's members, either for all forts (pos -1) or for a single fort, through
        /// c4219. The reply clears the matching lists, rebuilds them from the data, resolves each
        /// member's mirror from the robot data or the cache, queues uncached or changed mirror ids,
        /// optionally fetches them, restores the tentative placement and fires OnRequestMember.
        /// </summary>
        public static void RequestMember(bool isMy, int pos = -1, bool isRequestMirror = true)
        {
            // When mirrors are deferred, the side and position are kept for a later
            // DelayRequestMirror call.
            if (!isRequestMirror)
            {
                isMytemp = isMy;
                posTemp = pos;
            }
            Action<SpRpcResult> callBack = (result) =>
            {
                if (isMy)
                {
                    // A full own refresh empties signInUsers and every own fort. A single-fort
                    // refresh empties that fort and drops only the signInUsers entries with that
                    // pos, stepping the index back after each RemoveAt so that no element is
                    // skipped.
                    if (pos == -1)
                    {
                        signInUsers.Clear();
                        foreach (KeyValuePair<int, GuildWarNewFortInfo> item in myForts)
                        {
                            item.Value.userlist.Clear();
                        }
                    }
                    else
                    {
                        myForts[pos].userlist.Clear();
                        for (int i = 0; i < signInUsers.Count; i++)
                        {
                            if (signInUsers[i].pos == pos)
                            {
                                signInUsers.RemoveAt(i);
                                i--;
                            }
                        }
                    }
                }
                else
                {
                    if (pos == -1)
                    {
                        foreach (KeyValuePair<int, GuildWarNewFortInfo> item in otherForts)
                        {
                            item.Value.userlist.Clear();
                        }
                    }
                    else
                    {
                        otherForts[pos].userlist.Clear();
                    }
                }

                // The shared mirrorList is cleared for each reply, so it only holds ids from the
                // most recent member reply.
                mirrorList.Clear();
                SpObject[] objs = result.Data.ToArray();
                if (objs != null)
                {
                    for (int i = 0; i < objs.Length; i++)
                    {
                        SpObject userObj = objs[i];
                        if (userObj != null)
                        {
                            GuildWarNewUserInfo userInfo = GuildWarNewUserInfo.ToFromProto(userObj);

                            // Robot ids get the configured robot data and shared mirror. Other
                            // members look up the cache, which yields null when their mirror has
                            // not been seen.
                            if (ProjectSetting.IsRobot(userInfo.userInfo.userId))
                            {
                                CopyRobotInfo(userInfo);
                            }
                            else
                            {
                                userInfo.mirrorInfo = GetMirrorInfo(userInfo.mirrorId);
                            }
                            userInfo.isOurGuild = isMy;

                            if (isMy)
                            {
                                // The position in the reply must be a key of the chosen side's
                                // dictionary, or this indexer throws.
                                myForts[userInfo.pos].userlist.Add(userInfo);
                                signInUsers.Add(userInfo);
                            }
                            else
                            {
                                otherForts[userInfo.pos].userlist.Add(userInfo);
                            }

                            //本地数据和协议判断
                            if (userInfo.mirrorInfo == null)
                            {
                                userInfo.mirrorInfo = new GuildWarNewMirrorInfo();
                                userInfo.mirrorInfo.signInTime = userInfo.signInTime;
                                AddMirrorInfo(userInfo.mirrorId, userInfo.mirrorInfo);
                                if (userInfo.mirrorId != 0)
                                {
                                    mirrorList.Add(userInfo.mirrorId);
                                }
                            }
                            else
                            {
                                if (userInfo.mirrorInfo.signInTime != userInfo.signInTime)
                                {
                                    if (userInfo.mirrorId != 0)
                                    {
                                        mirrorList.Add(userInfo.mirrorId);
                                    }
                                    userInfo.mirrorInfo.signInTime = userInfo.signInTime;
                                }

                            }
                        }
                    }
                }

                // Mirror fetching starts here only when the caller asked for it and the reply
                // queued at least one id.
                if (isRequestMirror)
                {
                    if (mirrorList.Count > 0)
                    {
                        MirrorFormationReq(mirrorList, isMy, pos);
                    }
                }

                // After an own refresh, the tentative placement is put back into its fort unless
                // that fort is already full after the refresh, in which case it is discarded. An
                // existing entry with the player's id blocks a second copy. For example, with a
                // limit of 3 and 3 server entries, the placement is dropped.
                if (isMy)
                {
                    if (_tempSignInMyUserInfo != null)
                    {
                        if (_tempSignInMyUserInfo.pos != -1)
                        {
                            GuildWarNewFortInfo fortInfo = myForts[_tempSignInMyUserInfo.pos];
                            if (fortInfo.userlist.Count >= HotProjectDefined.guildWarDefenceNum)
                            {
                                //如果该据点人数已经满了,那么就下场
                                _tempSignInMyUserInfo = null;
                            }
                            else
                            {
                                if (fortInfo.userlist.Find((p) => p.userInfo.userId == UserManager.roleId) == null)
                                {
                                    fortInfo.userlist.Add(_tempSignInMyUserInfo);
                                }
                            }
                        }

                    }
                    GuildWarNewUserInfo myUserInfo = GetMyUserInfo();
                    if (myUserInfo != null)
                    {
                        currentPos = myUserInfo.pos;
                    }
                }
                // The sort runs for both sides, but only own-guild refreshes change signInUsers.
                signInUsers.Sort(OnSortGuildWarUser);
                DispatchRequestMember(isMy, pos);
            };

            // The opponent's guild id comes from otherFightStatus, so an opponent request needs an
            // earlier fight status reply that contained the opponent.
            if (pos == -1)
            {
                SocketConnection.SendAsync("c4219", new SpTable("GuildId", isMy ? GuildManager.currentGuildInfo.id : otherFightStatus.guildId), callBack);
            }
            else
            {
                SocketConnection.SendAsync("c4219", new SpTable("GuildId", isMy ? GuildManager.currentGuildInfo.id : otherFightStatus.guildId, "Pos", pos), callBack);
            }
        }

        /// <summary>
        /// Rebuilds AttackRankList from c4312. Ranks follow reply order starting at 1, missing
        /// fields keep their defaults, and a zero head image, border or title is replaced by the
        /// ProjectDefined default. The event fires even when the reply is empty.
        /// </summary>
        public static void ReqAttackRankList()
        {
            Action<SpRpcResult> callBack = null;

            callBack = (result) =>
            {
                AttackRankList.Clear();
                if (result.Data != null)
                {
                    SpObject[] objs = result.Data.ToArray();

                    if (objs != null && objs.Length > 0)
                    {
                        int rank = 1;
                        foreach (SpObject i in objs)
                        {
                            GuildWarNewAttackRankInfo info = new GuildWarNewAttackRankInfo();

                            if (i["UserId"] != null)
                            {
                                info.userId = i["UserId"].AsUint();
                            }

                            if (i["Level"] != null)
                            {
                                info.level = i["Level"].AsUint();
                            }

                            if (i["Nickname"] != null)
                            {
                                info.nickName = i["Nickname"].AsString();
                            }

                            if (i["HeadImgId"] != null)
                            {
                                info.headImg = i["HeadImgId"].AsUint();
                            }

                            if (info.headImg == 0)
                            {
                                info.headImg = ProjectDefined.GetInstance().headImgId;
                            }

                            if (i["HeadBorder"] != null)
                            {
                                info.HeadBorder = i["HeadBorder"].AsUint();
                            }

                            if (info.HeadBorder == 0)
                            {
                                info.HeadBorder = ProjectDefined.GetInstance().headBorderId;
                            }

                            if (i["ServerId"] != null)
                            {
                                info.serverId = i["ServerId"].AsUint();
                            }

                            if (i["Score"] != null)
                            {
                                info.score = i["Score"].AsUint();
                            }

                            if (i["TitleId"] != null)
                            {
                                info.titleId = i["TitleId"].AsUint();
                            }

                            if (info.titleId == 0)
                            {
                                info.titleId = ProjectDefined.GetInstance().titleId;
                            }

                            info.rank = rank;
                            AttackRankList.Add(info);
                            rank++;
                        }
                    }
                }
                DispatchAttackRankListBack();
            };

            SocketConnection.SendAsync("c4312", null, callBack);
        }

        /// <summary>
        /// Remaining action points are the award limit minus uses, clamped at zero. A limit of 5
        /// with 7 uses returns 0 rather than -2.
        /// </summary>
        public static int GetLeftActionPoint()
        {
            int totalNum = AwardManager.GetAwardLimit(HotProjectDefined.guildWarFightActionAwardId);
            int useNum = AwardManager.GetTimes(HotProjectDefined.guildWarFightActionAwardId);
            int leftNum = totalNum - useNum;
            if (leftNum < 0)
            {
                return 0;
            }
            return leftNum;
        }

        /// <summary>
        /// Shared queue of mirror ids filled by RequestMember and sent by MirrorFormationReq or
        /// DelayRequestMirror.
        /// </summary>
        private static List<uint> mirrorList = new List<uint>();


        /// <summary>
        /// Continues a batched mirror fetch. It unsubscribes itself, keeps the batch results, and
        /// either sends the next batch of up to step ids and subscribes again, or clears the
        /// in-progress flag and applies every collected result. For example, 20 ids are fetched as
        /// 9, 9 and 2, and then applied once.
        /// </summary>
        public static void OnMirrorCallback(List<FightMirrorInfo> result1)
        {
            FightManager.formationHandler.OnRequestFormationMirror -= OnMirrorCallback;
            resultTemp.AddRange(result1);
            if (needReqList.Count > 0)
            {
                int cutCount = Mathf.Min(needReqList.Count, step);
                List<uint> tmpArray = new List<uint>();
                tmpArray.AddRange(needReqList.GetRange(0, cutCount));
                needReqList.RemoveRange(0, cutCount);
                FightManager.formationHandler.OnRequestFormationMirror += OnMirrorCallback;
                FightManager.formationHandler.RequestFormationMirror(tmpArray);
            }
            else
            {
                isContinueReqing = false;
                FormationHandler_OnRequestFormationMirror(resultTemp, lastReqParm2, lastReqParm3);
            }
        }

        /// <summary>
        /// Writes each returned mirror into its cached entry, skips results that have no cache
        /// entry, then fires OnMirrorRes with the side and position the request was made for.
        /// </summary>
        private static void FormationHandler_OnRequestFormationMirror(List<FightMirrorInfo> obj, bool isMy, int pos)
        {
            for (int i = 0; i < obj.Count; i++)
            {
                GuildWarNewMirrorInfo info = GetMirrorInfo(obj[i].mirrorId);
                if (info != null)//都会不为空的
                {
                    info.mirrorInfo = obj[i];
                }
            }

            DispatchMirrorRes(isMy, pos);
        }

        /// <summary>
        /// Maximum number of mirror ids sent per formation request; larger sets take the batched
        /// path.
        /// </summary>
        private static int step = 9;
        //获取当前周期的开始时间
        public static DateTime GetStartTime()
        {
            // The cycle start is the open time plus whole 14-day blocks elapsed. For example, 30.5
            // days after opening gives floor(30.5 / 14) = 2, so the start is 28 days after
            // opening. Before the open time, the open time itself is returned.
            double days = (TimeManager.GetServerLocalDateTime() - HotProjectDefined.guildWarOpenTime).TotalDays;
            if (days < 0)
            {
                return HotProjectDefined.guildWarOpenTime;
            }
            else
            {
                int cz = Mathf.FloorToInt((float)days / 14f);
                return HotProjectDefined.guildWarOpenTime.AddDays(cz * 14);
            }
        }

        public static int GetTurn()
        {
            // The round number is 0 before opening and otherwise the count of whole 14-day blocks
            // plus one. For example, 30.5 days after opening gives round 3.
            double days = (TimeManager.GetServerLocalDateTime() - HotProjectDefined.guildWarOpenTime).TotalDays;
            if (days < 0)
            {
                return 0;
            }
            return Mathf.FloorToInt((float)days / 14f) + 1;
        }

        public static DateTime GetEndTime()
        {
            // The phase lengths of 3, 2, 2 and 7 days add up to 14 days, so this returns the cycle
            // start plus 14 days, which is also the next cycle's start.
            DateTime startTime = GetStartTime();
            DateTime signInStateTime = startTime.AddDays(3);
            DateTime signInEndEndTime = signInStateTime.AddDays(2);
            DateTime fightStateTime = signInEndEndTime.AddDays(2);
            return fightStateTime.AddDays(7);
        }

        //现在的情况就是需要知道当前周期现在是什么状态
        //1 休赛期
        //2 报名期
        //3 布阵期
        //4 会战期
        public static int GetStatus()
        {
            // The phase windows are half-open, measured from the cycle start: [0,3) days
            // WaitingOpen, [3,5) Sign, [5,7) FormationOn and [7,14) Fight. Six days in gives
            // FormationOn. Before the open time, GetStartTime returns the open time, so now <
            // start yields NotOpen. Ending is returned only when now lies at or beyond the start
            // plus 14 days.
            DateTime startTime = GetStartTime();
            DateTime signInStateTime = startTime.AddDays(3);
            DateTime signInEndEndTime = signInStateTime.AddDays(2);
            DateTime fightStateTime = signInEndEndTime.AddDays(2);
            DateTime fightEndTime = fightStateTime.AddDays(7);
            DateTime now = TimeManager.GetServerLocalDateTime();

            if (now >= startTime && now < signInStateTime)
            {
                //休赛期
                return (int)GuildWarNewStatusType.WaitingOpen;
            }
            if (now >= signInStateTime && now < signInEndEndTime)
            {
                //报名期
                return (int)GuildWarNewStatusType.Sign;
            }
            if (now >= signInEndEndTime && now < fightStateTime)
            {
                //布阵期
                return (int)GuildWarNewStatusType.FormationOn;
            }
            if (now >= fightStateTime && now < fightEndTime)
            {
                //会战期
                return (int)GuildWarNewStatusType.Fight;
            }
            if (now < startTime)
            {
                //未开放
                return (int)GuildWarNewStatusType.NotOpen;
            }
            //结束期
            return (int)GuildWarNewStatusType.Ending;
        }

        //获取所有据点的状态
        public static void RequestFort()
        {
            // Reads every fort's blood from c4220. Both sides' forts are reset first, then each
            // entry is stored under its position on the side chosen by guild id, with any guild
            // other than ours going to otherForts. When BloodMax is absent, the fort definition's
            // hp is used as the maximum. Active forts are recomputed before OnFortList fires.
            Action<SpRpcResult> callBack = (result) =>
            {
                foreach (KeyValuePair<int, GuildWarNewFortInfo> item in myForts)
                {
                    item.Value.Reset();
                }
                foreach (KeyValuePair<int, GuildWarNewFortInfo> item in otherForts)
                {
                    item.Value.Reset();
                }
                SpObject[] objs = result.Data.ToArray();
                if (objs != null)
                {
                    for (int i = 0; i < objs.Length; i++)
                    {
                        SpObject fortObj = objs[i];
                        if (fortObj != null)
                        {
                            // The position from the reply must be a key of the chosen dictionary.
                            int pos = fortObj["Pos"].AsInt();
                            uint guildID = fortObj["GuildId"].AsUint();
                            long blood = fortObj["Blood"].AsLong();
                            //这里的maxBlood当我们的minAttackBlood配置为0的时候
                            //blood可能为-1 也可能是据点总血量,这个时候如果再use它的话
                            //就有问题了
                            long maxBlood = 0;
                            if (fortObj["BloodMax"] != null)
                            {
                                maxBlood = fortObj["BloodMax"].AsLong();
                            }
                            else
                            {
                                if (guildID == GuildManager.currentGuildInfo.id)
                                {
                                    maxBlood = myForts[pos].defintion.hp;
                                }
                                else
                                {
                                    maxBlood = otherForts[pos].defintion.hp;
                                }
                            }

                            if (guildID == GuildManager.currentGuildInfo.id)
                            {
                                myForts[pos].blood = blood;
                                myForts[pos].bloodMax = maxBlood;
                            }
                            else
                            {
                                otherForts[pos].blood = blood;
                                otherForts[pos].bloodMax = maxBlood;
                            }
                        }
                    }
                }
                CheckFortFightStatus();
                DispatchFortList();
            };

            SocketConnection.SendAsync("c4220", null, callBack);
        }

        private static void CheckFortFightStatus()
        {
            if (GetStatus() == (int)GuildWarNewStatusType.Fight)
            {
                for (int i = 1; i <= 3; i++)
                {
                    bool isFindCurrentMyFight = false;
                    bool isFindCurrentOtherFight = false;
                    for (int j = 0; j < 3; j++)
                    {
                        int key = i * 10 + j;
                        if (myForts.ContainsKey(key))
                        {
                            GuildWarNewFortInfo fort = myForts[key];
                            if (!isFindCurrentMyFight && fort.blood > 0)
                            {
                                fort.isFight = true;
                                isFindCurrentMyFight = true;
                            }
                            else
                            {
                                fort.isFight = false;
                            }

                            // This reads the opponent fort whenever the own fort exists, which
                            // relies on both dictionaries being built from the same definitions.
                            GuildWarNewFortInfo otherfort = otherForts[key];
                            if (!isFindCurrentOtherFight && otherfort.blood > 0)
                            {
                                otherfort.isFight = true;
                                isFindCurrentOtherFight = true;
                            }
                            else
                            {
                                otherfort.isFight = false;
                            }
                        }

                    }
                }
            }
            else
            {
                foreach (var item in myForts)
                {
                    item.Value.isFight = false;
                }
                foreach (var item in otherForts)
                {
                    item.Value.isFight = false;
                }
            }
        }

        /// <summary>
        /// The error path clears the ignored error code, records that there is no opponent, and
        /// still fires OnFightStatus so that waiting listeners, such as the one-shot listener in
        /// Initialize, run.
        /// </summary>
        private static void OnFightStatusError(SpRpcResult obj)
        {
            SocketConnection.RemoveIgnoreError(2292);
            currentMatchType = (int)GuildWarNewOpponentType.NoUser;
            DispatchFightStatus();
        }

        //请求双方对战情况
        public static void RequestFightStatus()
        {
            // The error code is registered before sending, and both the success and error handlers
            // remove it again.
            SocketConnection.AddIgnoreError(2292);
            SocketConnection.SendAsync("c4221", null, OnFightStatusBack, OnFightStatusError);
        }

        /// <summary>
        /// Status objects are reset and then reassigned by guild id. The match type is read only
        /// from our own entry, and if several other entries arrive the last one wins. An empty
        /// reply means no opponent.
        /// </summary>
        private static void OnFightStatusBack(SpRpcResult result)
        {
            SocketConnection.RemoveIgnoreError(2292);
            myFightStatus = null;
            otherFightStatus = null;
            currentMatchType = (int)GuildWarNewOpponentType.Empty;
            SpObject[] objs = result.Data.ToArray();
            if (objs != null && objs.Length > 0)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    SpObject statusObj = objs[i];
                    if (statusObj != null)
                    {
                        if (statusObj["GuildId"].AsUint() == GuildManager.currentGuildInfo.id)
                        {
                            myFightStatus = GuildWarNewStatusInfo.ToFromProto(statusObj);
                            if (statusObj["togid"] != null)
                            {
                                currentMatchType = statusObj["togid"].AsInt();
                            }
                        }
                        else
                        {
                            otherFightStatus = GuildWarNewStatusInfo.ToFromProto(statusObj);
                        }
                    }
                }
            }
            else
            {
                currentMatchType = (int) GuildWarNewOpponentType.NoUser;
            }
            DispatchFightStatus();
        }

        /// <summary>
        /// The target log list is cleared before sending, so the UI sees an empty list until the
        /// reply arrives. pos -1 fills the guild-wide logList, and any other position fills that
        /// fort's log on the side matching guildId.
        /// </summary>
        public static void RequestLog(uint guildId, int pos)
        {
            if (pos == -1)
            {
                logList.Clear();
            }
            else
            {
                if (guildId == GuildManager.currentGuildInfo.id)
                {
                    myForts[pos].logList.Clear();
                }
                else
                {
                    otherForts[pos].logList.Clear();
                }
            }

            Action<SpRpcResult> callBack = (result) =>
            {
                SpObject[] objs = result.Data.ToArray();
                if (objs != null)
                {
                    for (int i = 0; i < objs.Length; i++)
                    {
                        SpObject logObj = objs[i];
                        if (logObj != null)
                        {
                            GuildWarNewLogInfo logInfo = GuildWarNewLogInfo.ToFromProto(logObj);
                            if (pos == -1)
                            {
                                logList.Add(logInfo);
                            }
                            else
                            {
                                if (guildId == GuildManager.currentGuildInfo.id)
                                {
                                    myForts[pos].logList.Add(logInfo);
                                }
                                else
                                {
                                    //其他人我们这里是为了兼容日志内容
                                    logInfo.type = logInfo.type - 1;
                                    otherForts[pos].logList.Add(logInfo);
                                }
                            }
                        }
                    }
                }
                DispatchLog(guildId, pos);
            };

            if (pos == -1)
            {
                SocketConnection.SendAsync("c4222", new SpTable("GuildId", guildId), callBack);
            }
            else
            {
                SocketConnection.SendAsync("c4222", new SpTable("GuildId", guildId, "Pos", pos), callBack);
            }
        }

        /// <summary>
        /// Returns the own entry's line, or 0 when the player has no entry. IsCanChange and
        /// CanAttackBoss treat 0 as unable to act on a line.
        /// </summary>
        public static int GetCurrentLine()
        {
            GuildWarNewUserInfo myUserInfo = GetMyUserInfo();
            if (myUserInfo != null)
            {
                return myUserInfo.line;
            }
            return 0;
        }

        public static bool IsCanChange(int line, bool needShowTips)
        {
            if (GetMyUserInfo() == null)
            {
                if (needShowTips)
                {
                    UIManager.ShowFloatTips("您尚未进行报名", 1f);
                }
                return false;
            }
            if (GetStatus() != (int)GuildWarNewStatusType.Fight)
            {
                if (needShowTips)
                {
                    UIManager.ShowFloatTips("只有会战期可以切换自己的路线", 1f);
                }
                return false;
            }
            if (GetLeftActionPoint() < HotProjectDefined.guildWarChangeRoadCost)
            {
                if (needShowTips)
                {
                    UIManager.ShowFloatTips("行动点不足，无法切换路线", 1f);
                }
                return false;
            }
            if (GetCurrentLine() == 0)
            {
                if (needShowTips)
                {
                    UIManager.ShowFloatTips("候补角色，无法切换", 1f);
                }
                return false;
            }
            if (GetCurrentLine() - line == 0)
            {
                if (needShowTips)
                {
                    UIManager.ShowFloatTips("已经在这条线了，无法切换", 1f);
                }
                return false;
            }
            if (Math.Abs(GetCurrentLine() - line) >= 2)
            {
                if (needShowTips)
                {
                    UIManager.ShowFloatTips("只能切换到邻近线路的据点", 1f);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// After confirmation, c4223 is sent, and the reply updates the own entry in
        /// myForts[currentPos]. That entry must be found there, because its line is read without a
        /// null check.
        /// </summary>
        public static void ChangeLine(int line)
        {
            if (!IsCanChange(line,true))
            {
                return;
            }

            UIManager.ShowAlert("DefaultConfirmAlertPanel",
                string.Format("切换线路需要消耗{0}点行动点数，是否确认？", HotProjectDefined.guildWarChangeRoadCost),
                 (q)=>{
                    Action<SpRpcResult> callBack = (result) =>
                    {
                        GuildWarNewUserInfo info = myForts[currentPos].userlist.Find((p) => p.userInfo.userId == UserManager.roleId);
                        int oldLine = info.line;
                        info.line = line;
                        DispatchChangeLine(oldLine, info.line);
                    };

                    SocketConnection.SendAsync("c4223", new SpTable("Line", line), callBack);
                });
        }

        /// <summary>
        /// Allowed only in the FormationOn phase. The local lists change only on the server reply:
        /// without a target the source moves to pos, and with a target the two members swap forts
        /// and positions. A missing target is sent as id 0.
        /// </summary>
        public static void ChangeFort(GuildWarNewUserInfo sourceUser, int pos, GuildWarNewUserInfo targetInfo = null)
        {
            if (GetStatus() != (int)GuildWarNewStatusType.FormationOn)
            {
                UIManager.ShowFloatTips("只有布阵期可以切换路线", 1f);
                return;
            }
            Action<SpRpcResult> callBack = (result) =>
            {
                int oldPos = sourceUser.pos;
                GuildWarNewFortInfo oldFortInfo = myForts[oldPos];
                GuildWarNewFortInfo newFortInfo = myForts[pos];
                if (targetInfo == null)
                {
                    oldFortInfo.userlist.Remove(sourceUser);
                    newFortInfo.userlist.Add(sourceUser);
                    sourceUser.pos = newFortInfo.pos;
                }
                else
                {
                    oldFortInfo.userlist.Remove(sourceUser);
                    oldFortInfo.userlist.Add(targetInfo);
                    targetInfo.pos = oldFortInfo.pos;
                    newFortInfo.userlist.Remove(targetInfo);
                    newFortInfo.userlist.Add(sourceUser);
                    sourceUser.pos = newFortInfo.pos;
                }
                DispatchChangeFort(oldPos, sourceUser.pos);
            };

            SocketConnection.SendAsync("c4224", new SpTable("SourceId", sourceUser.userInfo.userId, "Pos", pos, "TargetId", targetInfo == null ? 0 : targetInfo.userInfo.userId), callBack);
        }

        /// <summary>
        /// The reply handler writes to myFightStatus, so a fight status reply must have set it
        /// before this answer arrives.
        /// </summary>
        public static void ChooseBoss(uint bossId)
        {
            Action<SpRpcResult> cb = (result) =>
            {
                myFightStatus.bossId = bossId;
                DispatchChooseBoss();
            };
            SocketConnection.SendAsync("c4225", new SpTable("Id", bossId), cb);
        }

        /// <summary>
        /// Checks capacity on the client before sending c4226. If the player is not signed in yet
        /// but already sits in the target fort, for example as a tentative placement, the player
        /// counts toward the occupancy: with a limit of 5, a count of 5 passes and 6 is refused,
        /// and position 0 is never refused. In every other case HasEmpty decides. If these checks
        /// throw, the catch falls back to HasEmpty alone.
        /// </summary>
        public static void SignIn(int pos)
        {
            try
            {
                if (!IsSignIn())
                {
                    if (myForts[pos].userlist.Find((p) => p.userInfo != null && p.userInfo.userId == UserManager.roleId) != null)
                    {
                        if (myForts[pos].userlist.Count > HotProjectDefined.guildWarDefenceNum && pos != 0)
                        {
                            UIManager.ShowFloatTips("当前据点已经没有空位了", 1f);
                            return;
                        }
                    }
                    else if (!HasEmpty(pos))
                    {
                        UIManager.ShowFloatTips("当前据点已经没有空位了", 1f);
                        return;
                    }
                }
                else
                {
                    if (!HasEmpty(pos))
                    {
                        UIManager.ShowFloatTips("当前据点已经没有空位了", 1f);
                        return;
                    }
                }
            }
            catch
            {


                if (!HasEmpty(pos))
                {
                    UIManager.ShowFloatTips("当前据点已经没有空位了", 1f);
                    return;
                }

            }
            // The reply reuses the player's existing entry or creates one in the target fort, then
            // sets the position, adds the entry to signInUsers, drops the tentative placement and
            // sorts. It finally reloads that fort from the server so its list matches the server
            // state.
            Action<SpRpcResult> cb = (result) =>
            {
                GuildWarNewUserInfo myInfo = GetMyUserInfo();
                if (myInfo == null)
                {
                    myInfo = CreateUserFromMyInfo();
                    myForts[pos].userlist.Add(myInfo);
                    Debugger.Log("兼容处理，走到这里可能有bug+++++++++++++++++++++++");
                }
                myInfo.pos = pos;
                currentPos = pos;

                signInUsers.Add(myInfo);
                _tempSignInMyUserInfo = null;
                signInUsers.Sort(OnSortGuildWarUser);

                DispatchSignIn(pos);
                RequestMember(true, currentPos);
            };
            SocketConnection.SendAsync("c4226", new SpTable("Pos", pos), cb);
        }

        /// <summary>
        /// Orders members by fight power, highest first: 9000 comes before 7000. Equal values
        /// return 0, and List.Sort does not keep their original order.
        /// </summary>
        public static int OnSortGuildWarUser(GuildWarNewUserInfo x, GuildWarNewUserInfo y)
        {
            if (x.fightPower > y.fightPower)
            {
                return -1;
            }
            else if (x.fightPower < y.fightPower)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Only signInUsers is searched, so a tentative placement that exists only in a fort list
        /// does not count as signed in.
        /// </summary>
        public static bool IsSignIn()
        {
            GuildWarNewUserInfo info = signInUsers.Find((p) => p.userInfo.userId == UserManager.roleId);
            if (info != null && info.pos != -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches signInUsers first, then each own fort list, which also finds a tentative
        /// placement. Returns null when neither holds the local player's id.
        /// </summary>
        public static GuildWarNewUserInfo GetMyUserInfo()
        {
            GuildWarNewUserInfo info = signInUsers.Find((p) => p.userInfo.userId == UserManager.roleId);
            if (info == null)
            {
                foreach (var item in myForts)
                {
                    info = item.Value.userlist.Find((p) => p.userInfo.userId == UserManager.roleId);
                    if (info != null)
                    {
                        return info;
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// Builds an unplaced entry from the current profile. Its power comes from the
        /// GuildWarDefend formation and its mirror is built locally with id 0. The caller decides
        /// which fort list receives it.
        /// </summary>
        public static GuildWarNewUserInfo CreateUserFromMyInfo()
        {
            GuildWarNewUserInfo info = new GuildWarNewUserInfo();
            info.userInfo = new BaseUserInfo();
            info.userInfo.userId = UserManager.roleId;
            info.userInfo.nickName = UserManager.nickname;
            info.userInfo.headId = UserManager.HeadImgId;
            info.userInfo.headBorderId = UserManager.HeadBorderId;
            info.userInfo.level = UserManager.level;
            info.fightPower = (uint)FightManager.formationHandler.GetFightPower(FightWayType.GuildWarDefend);
            info.titleId = HotfixUserManager.titleId;
            info.serverId = UserManager.serverId;
            info.physical = 0;
            info.attackTime = 0;
            info.mirrorInfo = new GuildWarNewMirrorInfo();
            info.mirrorInfo.mirrorInfo = CreateFightMirrorFromMy();
            return info;
        }

        /// <summary>
        /// Converts the saved GuildWarDefend formation into a mirror with id 0, with one hero per
        /// formation slot looked up by uid. The hero list stays empty when no formation is saved.
        /// </summary>
        public static FightMirrorInfo CreateFightMirrorFromMy()
        {
            FightSettingInfo settingInfo = FightManager.formationHandler.GetFormation(FightWayType.GuildWarDefend);
            FightMirrorInfo mirrorInfo = new FightMirrorInfo();
            mirrorInfo.mirrorId = 0;
            mirrorInfo.userId = UserManager.roleId;
            mirrorInfo.formationType = (int) FightWayType.GuildWarDefend;

            if (settingInfo != null)
            {
                for (int i = 0; i < settingInfo.list.Count; i++)
                {
                    var cInfo = settingInfo.list[i];
                    HeroPathHeroInfo heroPathInfo = new HeroPathHeroInfo();
                    heroPathInfo.info = HeroManager.GetInfoByUid(cInfo.uid);
                    heroPathInfo.cellIndex = cInfo.cellIndex;
                    mirrorInfo.heroList.Add(heroPathInfo);
                }
            }
            return mirrorInfo;
        }

        /// <summary>
        /// Ending and NotOpen both fall through to the last label.
        /// </summary>
        public static string GetCurrentStatusName()
        {
            int status = GetStatus();
            if (status == (int) GuildWarNewStatusType.WaitingOpen)
            {
                return "休赛期";
            }
            if (status == (int)GuildWarNewStatusType.Sign)
            {
                return "报名期";
            }
            if (status == (int)GuildWarNewStatusType.FormationOn)
            {
                return "布阵期";
            }
            if (status == (int)GuildWarNewStatusType.Fight)
            {
                return "会战期";
            }
            return "未开放";
        }

        public static string GetLineName(int line)
        {
            if (line == 1)
            {
                return "上界";
            }
            else if (line == 2)
            {
                return "中界";
            }
            else if (line == 3)
            {
                return "下界";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The reply removes the own entry found in myForts[currentPos] from that fort and from
        /// signInUsers, resets currentPos to 0, and reports the old position.
        /// </summary>
        public static void CancelSignIn()
        {
            Action<SpRpcResult> callBack = (result) =>
            {
                int oldPos = currentPos;
                GuildWarNewUserInfo myUserInfo = myForts[currentPos].userlist.Find((p) => p.userInfo.userId == UserManager.roleId);
                myForts[currentPos].userlist.Remove(myUserInfo);
                signInUsers.Remove(myUserInfo);
                currentPos = 0;
                DispatchCancelSignIn(oldPos);
            };

            SocketConnection.SendAsync("c4227", null, callBack);
        }

        /// <summary>
        /// Look-fight state is added before sending with the disconnect-retry variant. The reply
        /// reads IsWin and Score. The score is capped at int.MaxValue, so 3,000,000,000 becomes
        /// 2,147,483,647. A skipped fight shows the result panel and refreshes status and forts,
        /// while a played fight opens the boss section's scene.
        /// </summary>
        public static void EnterFight(uint userId, bool isSkip)
        {
            Action<SpRpcResult> callBack = (result) =>
            {
                bool isWin = false;
                long offsetScore = 0;
                if (result.Data != null)
                {
                    Debugger.Log("EnterFight++++++++:"+result.Data["IsWin"]);
                    if (result.Data["IsWin"] != null)
                    {
                        Debugger.Log("EnterFight2++++++++:" + result.Data["IsWin"].AsInt());
                        isWin = result.Data["IsWin"].AsInt() == 1;
                    }

                    if (result.Data["AttackScore"] != null)
                    {
                        long tempAttackScore = result.Data["AttackScore"].AsLong();
                    }

                    if (result.Data["Score"] != null)
                    {
                        offsetScore = result.Data["Score"].AsLong();
                    }

                }

                battleResInfo = new BattleResultInfo();
                // Target id 0 is always shown as a win, but OnFightOver still receives the
                // server's IsWin value.
                if (userId == 0)    //打aj
                {
                    battleResInfo.isWin = true;
                }
                else
                {
                    battleResInfo.isWin = isWin;
                }

                battleResInfo.sceneType = (int)FightWayType.GuildWarOpen;
                battleResInfo.isSkipFight = isSkip;

                int offset = 0;
                if (offsetScore > int.MaxValue)
                {
                    offset = int.MaxValue;
                }
                else
                {
                    offset = (int)offsetScore;
                }

                battleResInfo.myInfo = new ArenaRecordInfo()
                {
                    nickName = UserManager.nickname,
                    headImgId = UserManager.HeadImgId,
                    headBorder = UserManager.HeadBorderId,
                    headPath = UserManager.headPath,
                    offsetScore = offset
                };

                if (isSkip)
                {
                    FightManager.RemoveLookFight();
                    UIManager.ShowModule("AdventureResultPanel", battleResInfo);
                    UIManager.HideModule("FightSettingPanel2", true);
                    UIManager.HideModule(HotfixUIModuleName.GuildWarNewAttackEnemyPanel, true);
                    RequestFightStatus();
                    RequestFort();
                }
                else
                {
                    SceneFightInfo info = new SceneFightInfo();
                    info.fightWayType = (int)FightWayType.GuildWarOpen;
                    SectionDefinition defintion = DuplicateDefined.GetInstance().GetSectionDefinition(HotProjectDefined.guildWarBossSectionId);
                    if (defintion != null)
                    {
                        info.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(defintion.bgPreview);
                    }
                    FightManager.LookFight(info);
                }

                HotFightBaseDecode.fightWayType = (int) FightWayType.GuildWarOpen;
                DispatchFightOver(isWin);
            };

            FightManager.AddLookFight();
            SocketConnection.SendAsyncDiscRetry("c4228", new SpTable("UserId", userId), callBack);
        }

        /// <summary>
        /// Position 0 always has room. Any other fort has room while its member count is below
        /// guildWarDefenceNum; with a limit of 3, two members gives true.
        /// </summary>
        public static bool HasEmpty(int pos)
        {
            if (pos == 0)
            {
                return true;
            }
            return myForts[pos].userlist.Count < HotProjectDefined.guildWarDefenceNum;
        }

        /// <summary>
        /// Returns the first member of the fort with user id 0 whose physical value is at most
        /// guildWarStrength, or null when none matches.
        /// </summary>
        public static GuildWarNewUserInfo GetEmptyRobot(int pos)
        {
            GuildWarNewFortInfo fortInfo = myForts[pos];
            for (int i = 0; i < fortInfo.userlist.Count; i++)
            {
                GuildWarNewUserInfo userInfo = fortInfo.userlist[i];
                if (userInfo.userInfo.userId == 0 && userInfo.physical <= HotProjectDefined.guildWarStrength)
                {
                    return userInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Integer division gives the line: 21 gives 2, and 0 gives 0.
        /// </summary>
        public static int GetLine(int pos)
        {
            return pos / 10;
        }

        /// <summary>
        /// An opponent fort can be attacked only with action points left, on the player's own line,
        /// when that fort is not passed and every lower-index fort on the line is passed. For
        /// example, attacking 22 needs 20 and 21 to be passed.
        /// </summary>
        public static bool CanAttackPos(int pos)
        {
            if (GetLeftActionPoint() == 0)
            {
                return false;
            }
            int line = GetCurrentLine();
            if (line == GetLine(pos))
            {
                GuildWarNewFortInfo fort = otherForts[pos];
                if (fort != null && fort.isPass)
                {
                    return false;
                }
                int index = pos % 10;
                for (int i = 0; i < index; i++)
                {
                    int key = line * 10 + i;
                    GuildWarNewFortInfo frontFort = otherForts[key];
                    if (frontFort != null && !frontFort.isPass)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The boss opens only when the player is on a line and all three opponent forts on that
        /// line, indices 0 to 2, are passed.
        /// </summary>
        public static bool CanAttackBoss()
        {
            int line = GetCurrentLine();
            if (line != 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    int key = line * 10 + i;
                    GuildWarNewFortInfo fort = otherForts[key];
                    if (fort != null && !fort.isPass)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the mapped display number, or the localized reserve label for any unmapped
        /// position, including 0.
        /// </summary>
        public static string GetPosName(int pos)
        {
            int index = 0;
            if (_posMap.TryGetValue(pos, out index))
            {
                return index.ToString();
            }
            return LangDefined.GetText("候补");
        }

        /// <summary>
        /// Fetches formations for the given mirror ids. A call is rejected while a batched chain is
        /// in progress, which only the batched path marks. Up to step ids go out in one request
        /// with a one-shot handler. Larger sets are split: 12 ids send 9 now and leave 3 in
        /// needReqList for OnMirrorCallback to finish.
        /// </summary>
        private static void MirrorFormationReq(List<uint> mirrorList, bool isMy, int pos = 0)
        {
            if (isContinueReqing)
            {
                Debug.LogError("重复调用 公会战 请求镜像");
                return;
            }
            lastReqParm = mirrorList;
            lastReqParm2 = isMy;
            lastReqParm3 = pos;
            needReqList.Clear();
            resultTemp.Clear();


            Action<List<FightMirrorInfo>> resultHandler = null;
            resultHandler = (result) =>
            {
                FightManager.formationHandler.OnRequestFormationMirror -= resultHandler;
                FormationHandler_OnRequestFormationMirror(result, isMy, pos);
            };

            ArrayUtil.Distinct<uint>(mirrorList);

            if (mirrorList.Count > 0)
            {
                if (mirrorList.Count <= step)
                {
                    FightManager.formationHandler.OnRequestFormationMirror -= resultHandler;
                    FightManager.formationHandler.OnRequestFormationMirror += resultHandler;
                    FightManager.formationHandler.RequestFormationMirror(mirrorList);
                }
                else
                {
                    needReqList.AddRange(mirrorList);
                    List<uint> tmpArray = mirrorList.GetRange(0, step);
                    needReqList.RemoveRange(0, Mathf.Min(step, needReqList.Count));
                    FightManager.formationHandler.OnRequestFormationMirror -= OnMirrorCallback;
                    FightManager.formationHandler.OnRequestFormationMirror += OnMirrorCallback;
                    isContinueReqing = true;
                    FightManager.formationHandler.RequestFormationMirror(tmpArray);
                }
            }

        }

        /// <summary>
        /// Set while a batched mirror chain is running; OnMirrorCallback and Release clear it.
        /// </summary>
        public static bool isContinueReqing = false;
        /// <summary>
        /// needReqList holds ids still waiting to be sent, and resultTemp collects the results of
        /// the batches already answered.
        /// </summary>
        private static List<uint> needReqList = new List<uint>();
        private static List<FightMirrorInfo> resultTemp = new List<FightMirrorInfo>();

        /// <summary>
        /// Each Dispatch helper invokes its event only when it has subscribers. Handlers run
        /// synchronously inside the reply callback, after the shared state has been updated.
        /// </summary>
        private static void DispatchFightOver(bool isWin)
        {
            if (OnFightOver != null)
            {
                OnFightOver.Invoke(isWin);
            }
        }

        /// <summary>
        /// Receives the server's IsWin value, even for a target id of 0.
        /// </summary>
        public static Action<bool> OnFightOver;

        private static void DispatchSignIn(int pos)
        {
            if (OnSignIn != null)
            {
                OnSignIn.Invoke(pos);
            }
        }
        public static Action<int> OnSignIn;

        private static void DispatchCancelSignIn(int pos)
        {
            if (OnCancelSignIn != null)
            {
                OnCancelSignIn.Invoke(pos);
            }
        }
        public static Action<int> OnCancelSignIn;

        private static void DispatchFightStatus()
        {
            if (OnFightStatus != null)
            {
                OnFightStatus.Invoke();
            }
        }
        /// <summary>
        /// Fires on both the success and the error path of RequestFightStatus.
        /// </summary>
        public static Action OnFightStatus;

        private static void DispatchChooseBoss()
        {
            if (OnChooseBoss != null)
            {
                OnChooseBoss.Invoke();
            }
        }
        public static Action OnChooseBoss;

        private static void DispatchRequestInfo()
        {
            if (OnRequestInfo != null)
            {
                OnRequestInfo.Invoke();
            }
        }
        public static Action OnRequestInfo;

        private static void DispatchRequestMember(bool isMy, int pos)
        {
            if (OnRequestMember != null)
            {
                OnRequestMember.Invoke(isMy, pos);
            }
        }
        /// <summary>
        /// Arguments are the side and the position requested, with -1 for the whole side.
        /// </summary>
        public static Action<bool, int> OnRequestMember;

        private static void DispatchMirrorRes(bool isMy, int pos)
        {
            if (OnMirrorRes != null)
            {
                OnMirrorRes.Invoke(isMy, pos);
            }
        }
        /// <summary>
        /// Fires after fetched mirrors are written into the cache, with the side and position of
        /// the member request that queued them.
        /// </summary>
        public static Action<bool, int> OnMirrorRes;

        private static void DispatchChangeLine(int oldLine, int newLine)
        {
            if (OnChangeLine != null)
            {
                OnChangeLine.Invoke(oldLine, newLine);
            }
        }

        private static void DispatchChangeFort(int oldPos, int newPos)
        {
            if (OnChangeFort != null)
            {
                OnChangeFort.Invoke(oldPos, newPos);
            }
        }

        private static void DispatchLog(uint guildId, int pos)
        {
            if (OnLog != null)
            {
                OnLog.Invoke(guildId, pos);
            }
        }

        /// <summary>
        /// OnChangeLine receives the old and new line numbers, and OnChangeFort receives the source
        /// member's old and new positions.
        /// </summary>
        public static Action<int, int> OnChangeLine;
        public static Action<int, int> OnChangeFort;
        /// <summary>
        /// Receives the same guild id and position that were passed to RequestLog.
        /// </summary>
        public static Action<uint, int> OnLog;

        public static Action OnFortList;

        private static void DispatchFortList()
        {
            if (OnFortList != null)
            {
                OnFortList.Invoke();
            }
        }

        /// <summary>
        /// TempSignIn fires this with the fort that received the local tentative placement.
        /// </summary>
        public static Action<int> OnFortMyUserChanged;

        public static void DispatchFortMyUserChanged(int pos)
        {
            if (OnFortMyUserChanged != null)
            {
                OnFortMyUserChanged.Invoke(pos);
            }
        }

        public static Action<GuildWarNewFortInfo> OnShowFortFormation;

        public static void DispatchShowFortFormation(GuildWarNewFortInfo info)
        {
            if (OnShowFortFormation != null)
            {
                OnShowFortFormation.Invoke(info);
            }
        }

        /// <summary>
        /// Rebuilt by ReqAttackRankList; each entry's rank follows the reply order, starting at 1.
        /// </summary>
        public static List<GuildWarNewAttackRankInfo> AttackRankList = new List<GuildWarNewAttackRankInfo>();

        public static Action OnReqAttacRankListBack = null;

        public static void DispatchAttackRankListBack()
        {
            if (OnReqAttacRankListBack != null)
            {
                OnReqAttacRankListBack.Invoke();
            }
        }
    }
}
