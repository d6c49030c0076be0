/*
 * Keeps the client-side state of a timed, room-based map event and moves it between server
 * replies, server pushes and UI listeners, all through static members shared by every caller. Init
 * clears the state, gates on the current event definition and the feature's level check, then asks
 * the server for the player's state ("c4476") and fills posDict, roomInfo, counters and tower
 * levels from the reply. ServerPosPush applies other players' room updates as they arrive, and the
 * Req methods send player actions and patch the same fields when they succeed. Each change ends in
 * one of the Dispatch methods, which raises the matching public event. The lazy position caches
 * and lockList are rebuilt only after Clear sets them back to null.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Version;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Sproto;

namespace Dalnoro.App.OtherWorld
{
    public static class OtherWorldManager
    {
        /// <summary> 是否扫荡塔中-缓存，为了避免提前弹出扫荡界面，挡住扫荡音效 </summary>
        public static bool pagodaMopup=false;
        /// <summary>  boss榜 </summary>
        public static List<OtherWorldBossRankInfo> rankList = new List<OtherWorldBossRankInfo>();
        /// <summary>
        /// Every known map position keyed by boxId, filled from the BoxList of the Init reply. It
        /// is the source of boxDict, ordinaryDict, eliteDict and lockList.
        /// </summary>
        public static Dictionary<uint, OtherWorldPosInfo> posDict = new Dictionary<uint, OtherWorldPosInfo>();
        /// <summary>
        /// Lazy cache of the posDict entries whose posDef.type is 4, the type SetBattleResultInfo
        /// labels as a box.
        /// </summary>
        private static Dictionary<uint, OtherWorldPosInfo> _boxDict = null;
        private static Dictionary<uint, OtherWorldPosInfo> _ordinaryDict = null;
        private static Dictionary<uint, OtherWorldPosInfo> _eliteDict = null;
        /// <summary>
        /// The yield value this player has accepted. ReqStepUpdate copies coinYield into it, and
        /// pushes overwrite it only through CurrCoinYield.
        /// </summary>
        public static long currCoinYield = 0L;
        /// <summary>
        /// The latest shared yield reported by the server, from the Init reply or from CoinYield in
        /// a push.
        /// </summary>
        public static long coinYield = 0L;
        public static List<uint> boxGetList = new List<uint>();
        /// <summary>
        /// The player's room. Its dict maps a role id to an OtherWorldUserInfo, and it is set to
        /// null when the player has no assigned room.
        /// </summary>
        public static OtherWorldRoomInfo roomInfo = null;
        /// <summary>
        /// Set from TowerUid. Zero means no tower owner is set. A nonzero value that is not this
        /// role counts as another player's tower in IsPagodaMopuped and in the isStepUpdate checks.
        /// </summary>
        public static uint pagodaUserId;
        /// <summary>
        /// Read only by ServerPosPush in this class, where it decides whether another player's
        /// change sets isStepUpdate. ReLogining resets it.
        /// </summary>
        public static bool isPalying;
        /// <summary>
        /// Set by ServerPosPush when another player's action changes what this player sees.
        /// ReqStepUpdate clears it before it sends its request.
        /// </summary>
        public static bool isStepUpdate;
        /// <summary>
        /// Becomes true once the Init reply has been applied, and Clear sets it back to false.
        /// </summary>
        public static bool isGetInfo;
        /// <summary>
        /// True when the player signed up but has no room after assignment. IsOpen then refuses
        /// access with the too-few-sign-ups tip.
        /// </summary>
        public static bool isNotStart;
        /// <summary>
        /// Result of the most recent fight started from ReqMove, which the result panel shows when
        /// the fight is skipped.
        /// </summary>
        public static BattleResultInfo battleResInfo;
        /// <summary>
        /// Highest tower level reached, from TowerTopLevel and raised by tower wins in ReqMove.
        /// pagodaMopupLevel uses it as a lower bound.
        /// </summary>
        public static uint historyPagodaId;
        public static int uiIsSgin = 0;
        /// <summary> 聊天界面是否加到组里 </summary>
        public static bool isGetChat = false;

        /// <summary>
        /// Sign-up flag from IsSignUp. ReqSignUp sets it, and once it is true ReqSignUp sends
        /// nothing.
        /// </summary>
        public static bool isSign;
        /// <summary>
        /// Chooses the difficulty definition used for prizes, the tower and the mop-up floor. Clear
        /// does not reset it, so it keeps its value until a reply carries DifficultyId.
        /// </summary>
        public static uint difficultyId;
        /// <summary>
        /// Current tower level. It is compared with the level list count in pagodaOver, and is used
        /// as the prize key for tower wins.
        /// </summary>
        public static uint pagodaId;
        /// <summary>
        /// Position the player stands on. Zero means the player is not yet on the map, so ReqMove
        /// and ReqMopup put the map start in front of the path.
        /// </summary>
        public static uint currBoxId;
        /// <summary>
        /// Destination of the last ReqMove reply. IsNextPagoda uses it, and Clear leaves it as it
        /// is.
        /// </summary>
        public static OtherWorldMapPosDefinition lastDef;
        public static long allBossHurt;
        /// <summary>
        /// Actions used today. It is zeroed by the daily reset and raised locally on wins at type
        /// 2, 3 and 4 positions.
        /// </summary>
        public static uint actionTimes;
        public static uint bossTimes;
        /// <summary>
        /// Lazy list of positions that are not yet won and whose posDef.isAction is set.
        /// ServerPosPush removes entries from it as they are won.
        /// </summary>
        private static List<OtherWorldPosInfo> _lockList;
        /// <summary>
        /// Time of the last rank request. Clear sets it to DateTime.MinValue so that isNeedGetRank
        /// is true at once.
        /// </summary>
        private static DateTime _rankTime;
        public static bool isCanMoveBoss;
        public static bool isCanMovePagoda;
        public static int lastUsedTimes;
        public static int allBossTimes;
        public static int lastUsedBossTimes;
        /// <summary>
        /// Extra action allowance from ExTimes, added to the base allowance in actionLeftTimes.
        /// </summary>
        public static uint exTimes;
        /// <summary>
        /// Server flag IsUpdate (true when it equals 1). ReqStepUpdate clears it.
        /// </summary>
        public static bool isUpdate;
        /// <summary>
        /// False when the server sent fewer positions than the map needs. Init can set it back to
        /// true once the fight has run more than 9 seconds.
        /// </summary>
        public static bool boxDataEnough;

        /// <summary> 检测是否正在扫荡玩家的塔 </summary>
        public static bool IsPagodaMopuped()
        {
            // All three conditions must hold: a tower owner is set, that owner is not this role,
            // and the difficulty gives a nonzero mop-up level.
            return (pagodaUserId != 0 && pagodaUserId != UserManager.roleId && pagodaMopupLevel != 0);
        }

        /// <summary> 当前塔是否通关了 </summary>
        public static bool pagodaOver
        {
            get
            {
                // The tower counts as finished when there is no difficulty definition or no level
                // list, or when pagodaId has reached the list length.
                OtherWorldDifficultyDefinition def = OtherWorldDefined.GetInstance().GetDifficultyDef(difficultyId);
                if (def != null)
                {
                    List<LevelDefinition> defs = DuplicateDefined.GetInstance().GetLevelDefinitionList(def.tower, 1);
                    // For example, a tower with 10 levels is still open at pagodaId 9 and is over
                    // at pagodaId 10. The int count and the uint level are compared as long
                    // values.
                    if (defs != null && defs.Count > pagodaId)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary> 塔可扫荡等级 </summary>
        public static uint pagodaMopupLevel
        {
            get
            {
                // Zero when difficultyId resolves to no definition, which keeps IsPagodaMopuped
                // false.
                OtherWorldDifficultyDefinition def = OtherWorldDefined.GetInstance().GetDifficultyDef(difficultyId);
                if (def != null)
                {
                    // Takes the larger of the difficulty's fast-fight floor and the best level
                    // reached. With fastFightFloor 5 and historyPagodaId 8 the result is 8.
                    return System.Math.Max(def.fastFightFloor, historyPagodaId);
                }
                return 0;
            }
        }

        /// <summary>
        /// True only when the tower is not finished and the last move reply landed on the current
        /// position, and that position is of type 5, the tower.
        /// </summary>
        public static bool IsNextPagoda()
        {
            if (pagodaOver)
            {
                return false;
            }
            if (lastDef != null && lastDef.boxId == currBoxId)
            {
                if (lastDef.type == 5)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This role's own accumulated boss damage from its room entry. It is 0 when there is no
        /// room or no entry for the role.
        /// </summary>
        public static long myBossHurt
        {
            get
            {
                if (roomInfo != null)
                {
                    OtherWorldUserInfo info;
                    roomInfo.dict.TryGetValue(UserManager.roleId, out info);
                    if (info != null)
                    {
                        return info.bossHurt;
                    }
                }
                return 0;
            }
        }

        public static uint actionLeftTimes
        {
            get
            {
                // The comparison comes first so that the uint subtraction cannot wrap below zero.
                // With a base of 10, exTimes 2 and actionTimes 5 the result is 7, and with
                // actionTimes 13 it is 0.
                if (actionTimes < HotProjectDefined.otherWorldActionTimes + exTimes)
                {
                    return HotProjectDefined.otherWorldActionTimes + exTimes - actionTimes;
                }
                return 0;
            }
        }
        public static uint bossLeftTimes
        {
            get
            {
                // Same guard as actionLeftTimes, but with no extra allowance added.
                if (bossTimes < HotProjectDefined.otherWorldBossFightTimes)
                {
                    return HotProjectDefined.otherWorldBossFightTimes - bossTimes;
                }
                return 0;
            }
        }
        public static List<OtherWorldPosInfo> lockList
        {
            get
            {
                // Built once from posDict and kept until Clear sets it to null. Entries added to
                // posDict after the first read are not picked up.
                if (_lockList == null)
                {
                    _lockList = new List<OtherWorldPosInfo>();
                    foreach (var item in posDict)
                    {
                        if (!item.Value.isWin
                            && item.Value.posDef.isAction
                            )
                        {
                            _lockList.Add(item.Value);
                        }
                    }
                }
                return _lockList;
            }
        }

        public static Dictionary<uint, OtherWorldPosInfo> boxDict
        {
            get
            {
                if (_boxDict == null)
                {
                    _boxDict = new Dictionary<uint, OtherWorldPosInfo>();
                    foreach (var item in posDict)
                    {
                        // Like lockList, this cache is filled on first read and only reset by
                        // Clear. Read it after the Init reply has filled posDict.
                        if (item.Value.posDef.type == 4)
                        {
                            _boxDict[item.Key] = item.Value;
                        }
                    }
                }
                return _boxDict;
            }
        }

        public static Dictionary<uint, OtherWorldPosInfo> ordinaryDict
        {
            get
            {
                if (_ordinaryDict == null)
                {
                    _ordinaryDict = new Dictionary<uint, OtherWorldPosInfo>();
                    foreach (var item in posDict)
                    {
                        // Type 2 is labeled as the ordinary stage in SetBattleResultInfo.
                        if (item.Value.posDef.type == 2)
                        {
                            _ordinaryDict[item.Key] = item.Value;
                        }
                    }
                }
                return _ordinaryDict;
            }
        }
        public static Dictionary<uint, OtherWorldPosInfo> eliteDict
        {
            get
            {
                if (_eliteDict == null)
                {
                    _eliteDict = new Dictionary<uint, OtherWorldPosInfo>();
                    foreach (var item in posDict)
                    {
                        // Type 3 is labeled as the elite stage in SetBattleResultInfo.
                        if (item.Value.posDef.type == 3)
                        {
                            _eliteDict[item.Key] = item.Value;
                        }
                    }
                }
                return _eliteDict;
            }
        }

        /// <summary> 收益产出加成 </summary>
        public static double profitAddition
        {
            get
            {
                if (roomInfo != null)
                {
                    // The multiplier comes from the number of members in the room. Without a room
                    // it is 1, so prize text shows the plain coin value.
                    return HotProjectDefined.GetOtherWorldProfitAddition((uint)roomInfo.dict.Count);
                }
                return 1d;
            }
        }

        /// <summary>
        /// Both bounds are exclusive: the window is open strictly after fightStartTime and strictly
        /// before hideTime of the current definition.
        /// </summary>
        public static bool IsGetTime()
        {
            OtherWorldDefinition def = GetNowDef();
            if (def == null)
            {
                return false;
            }
            DateTime now = TimeManager.GetServerLocalDateTime();
            if (now > def.fightStartTime && now < def.hideTime)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both bounds are exclusive. At exactly fightEndTime this and IsShowTime are both false.
        /// </summary>
        public static bool IsFightTime()
        {
            OtherWorldDefinition def = GetNowDef();
            if (def == null)
            {
                return false;
            }
            DateTime now = TimeManager.GetServerLocalDateTime();
            if (now > def.fightStartTime && now < def.fightEndTime)
            {
                return true;
            }
            return false;
        }
        public static bool IsShowTime()
        {
            OtherWorldDefinition def = GetNowDef();
            if (def == null)
            {
                return false;
            }
            DateTime now = TimeManager.GetServerLocalDateTime();
            // The lower bound is exclusive and hideTime is inclusive, so this phase directly
            // follows the fight phase.
            if (now > def.fightEndTime && now <= def.hideTime)
            {
                return true;
            }
            return false;
        }

        public static bool isNeedGetRank
        {
            get
            {
                // Throttles rank requests to one per second. ReqGetCoinGetRank stamps _rankTime
                // when it sends, not when the reply arrives.
                return (TimeManager.GetServerLocalDateTime() - _rankTime).TotalSeconds >= 1;
            }
        }

        /// <summary>
        /// Resets everything Clear covers and also the login-wide flags that Clear keeps. It
        /// removes the push and daily-reset listeners, which Init adds back.
        /// </summary>
        public static void ReLogining()
        {
            Clear();
            isPalying = false;
            isStepUpdate = false;
            SocketConnection.RemoveCommandListener("c2260", ServerPosPush);
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            uiIsSgin = 0;
            isGetChat = false;
            pagodaMopup = false;
            allBossHurt = 0;
        }

        /// <summary>
        /// Resets per-event state. Listeners, isPalying, isGetChat, pagodaMopup, allBossHurt,
        /// difficultyId and lastDef are left as they are.
        /// </summary>
        public static void Clear()
        {
            isCanMoveBoss = false;
            isCanMovePagoda = false;
            isSign = false;
            actionTimes = 0;
            bossTimes = 0;
            pagodaId = 0;
            currBoxId = 0;
            currCoinYield = 0;
            coinYield = 0;
            roomInfo = null;
            rankList.Clear();
            // With MinValue, isNeedGetRank becomes true at once, so the next check triggers a rank
            // request.
            _rankTime = DateTime.MinValue;
            posDict.Clear();
            _lockList = null;
            _boxDict = null;
            _eliteDict = null;
            _ordinaryDict = null;
            isGetInfo = false;
            isNotStart = false;
            lastUsedTimes = 0;
            allBossTimes = 0;
            lastUsedBossTimes = 0;
            pagodaUserId = 0;
            exTimes = 0;
            isUpdate = false;
            // Starts as true so that the position check only fails once a reply proves that data
            // is missing.
            boxDataEnough = true;
            historyPagodaId = 0;
        }

        /// <summary>
        /// Steps run in a fixed order: clear the state, check the current definition, check the
        /// level gate, register the push listener, then request the player's state. Any early
        /// return leaves the state cleared and sends no request.
        /// </summary>
        public static void Init()
        {
            Clear();
            // Init is reached again from OnLevelExpUpdate and from the daily reset, so the level
            // handler is removed first and is only added back while the feature is still locked.
            UserManager.OnLevelExpUpdate -= OnLevelExpUpdate;
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            // The daily-reset listener is registered even when no event is running, so that a
            // later reset can start Init once an event begins.
            TimeManager.AddTimeResetListener(TimeResetListener);
            OtherWorldDefinition def = GetNowDef();
            if (def == null)
            {
                return;
            }
            // While the feature is locked by level, Init waits for a level or experience update
            // instead of contacting the server.
            if (!LevelOpenVerify.IsOpen(FuncFixedId.OtherWorld, false))
            {
                UserManager.OnLevelExpUpdate += OnLevelExpUpdate;
                return;
            }
            // The push handler for "c2260" is removed and added again so that repeated Init calls
            // do not register it twice.
            SocketConnection.RemoveCommandListener("c2260", ServerPosPush);
            SocketConnection.AddCommandListener("c2260", ServerPosPush);
            Action<SpRpcResult> onGetPlayerInfo = delegate (SpRpcResult result)
            {
                // The map definition is looked up from the def captured when Init ran, not from
                // the time when the reply arrives.
                OtherWorldMapDefinition mapdef = null;
                if (def != null)
                {
                    mapdef = OtherWorldDefined.GetInstance().GetMapById(def.mapId);
                }
                boxDataEnough = true;
                isGetInfo = true;
                // Each field is copied only when the reply carries it. Absent fields keep the
                // values Clear gave them, and difficultyId keeps its previous value.
                if (result.Data["IsSignUp"] != null)
                {
                    isSign = result.Data["IsSignUp"].AsBoolean();
                }
                if (result.Data["ActionTimes"] != null)
                {
                    actionTimes = result.Data["ActionTimes"].AsUint();
                }
                if (result.Data["BossTimes"] != null)
                {
                    bossTimes = result.Data["BossTimes"].AsUint();
                }
                if (result.Data["DifficultyId"] != null)
                {
                    difficultyId = result.Data["DifficultyId"].AsUint();
                }
                if (result.Data["TowerLevel"] != null)
                {
                    pagodaId = result.Data["TowerLevel"].AsUint();
                }
                if (result.Data["CurrBoxId"] != null)
                {
                    currBoxId = result.Data["CurrBoxId"].AsUint();
                }
                if (result.Data["CurrCoinYield"] != null)
                {
                    currCoinYield = result.Data["CurrCoinYield"].AsLong();
                }
                if (result.Data["CoinYield"] != null)
                {
                    coinYield = result.Data["CoinYield"].AsLong();
                }
                if (result.Data["BoxList"] != null)
                {
                    List<SpObject> boxList = SpUtil.ToSpObjectList(result.Data["BoxList"]);
                    if (boxList != null)
                    {
                        bool isHaveGetBox = false;
                        // Boxes are only stored when the map definition resolved, because each
                        // entry needs both def and mapDef set. The shouldLockCount line below
                        // counts 0 when mapdef is missing.
                        if (mapdef != null)
                        {
                            for (int i = 0; i < boxList.Count; i++)
                            {
                                OtherWorldPosInfo info = OtherWorldPosInfo.Create(boxList[i]);
                                // Keyed by boxId, so a duplicate id in the list replaces the
                                // earlier entry.
                                posDict[info.boxId] = info;
                                info.def = def;
                                info.mapDef = mapdef;
                                if (info.isWin)
                                {
                                    isHaveGetBox = true;
                                }
                            }
                        }
                        //地图数据中未开启的格子数量
                        int shouldLockCount = mapdef == null ? 0 : mapdef.data.posList.Count - mapdef.data.bossList.Count - mapdef.data.startList.Count - mapdef.data.pagodaList.Count;
                        // Example: a map with 30 positions, 1 boss, 1 start and 1 tower expects 27
                        // positions. If no position is won and fewer than 27 arrived,
                        // boxDataEnough turns false.
                        if (!isHaveGetBox && posDict.Count < shouldLockCount)
                        {
                            //未配置地图格子数据
                            boxDataEnough = false;
                        }
                    }
                }
                // The room is built with the resolved map definition. RoomId is applied only when
                // a room list exists, so a reply without RoomList leaves roomInfo null.
                if (result.Data["RoomList"] != null)
                {
                    roomInfo = OtherWorldRoomInfo.Create(result.Data["RoomList"], mapdef);
                    if (result.Data["RoomId"] != null)
                    {
                        roomInfo.roomId = result.Data["RoomId"].AsUint();
                    }
                }
                // After assignment, a missing room or a room id of 0 means the player was not
                // placed. roomInfo is dropped and IsOpen will refuse access.
                if (result.Data["IsAssign"] != null && result.Data["IsAssign"].AsUint() == 1)
                {
                    if (roomInfo == null || roomInfo.roomId == 0)
                    {
                        roomInfo = null;
                        isNotStart = true;
                    }
                    else
                    {
                        // The player is placed in a room but has no position data, so the map
                        // cannot be drawn yet.
                        if (posDict.Count <= 0)
                        {
                            boxDataEnough = false;
                        }
                    }
                }
                // Reset first and set again only when TowerUid names an owner, so a reply without
                // an owner clears the delay flag described above.
                pagodaMopup = false;
                if (result.Data["ExTimes"] != null)
                {
                    exTimes = result.Data["ExTimes"].AsUint();
                }
                if (result.Data["LastTimes"] != null)
                {
                    lastUsedTimes = result.Data["LastTimes"].AsInt();
                }
                if (result.Data["AllBossTimes"] != null)
                {
                    allBossTimes = result.Data["AllBossTimes"].AsInt();
                }
                if (result.Data["LastBossTimes"] != null)
                {
                    lastUsedBossTimes = result.Data["LastBossTimes"].AsInt();
                }
                if (result.Data["TowerUid"] != null)
                {
                    pagodaUserId = result.Data["TowerUid"].AsUint();
                    if (pagodaUserId != 0)
                    {
                        pagodaMopup = true;
                    }
                }
                if (result.Data["IsUpdate"] != null)
                {
                    isUpdate = result.Data["IsUpdate"].AsInt() == 1;
                }
                if (result.Data["AllBossHurt"] != null)
                {
                    allBossHurt = result.Data["AllBossHurt"].AsLong();
                }
                if (result.Data["TowerTopLevel"] != null)
                {
                    historyPagodaId = result.Data["TowerTopLevel"].AsUint();
                }
                double diffTime = HotfixTimeManager.GetServerSyncTime().TotalSeconds;
                if (diffTime < 4)
                {
                    if (diffTime < 0)
                    {
                        diffTime = 0;
                    }
                    diffTime += 5;
                }
                else
                {
                    diffTime = 9;
                }
                // Example: fightStartTime 20:00:00 and reply time 20:00:10 gives 10 seconds, which
                // is more than 9, so the branch runs.
                if ((TimeManager.GetServerLocalDateTime() - def.fightStartTime).TotalSeconds > 9)
                {
                    // The block is skipped only on debug builds with serverId below 3000. In that
                    // case the position check result and a missing room are kept as they are.
                    if (!VersionManager.isDebug || UserManager.serverId >= 3000)
                    {
                        //无地图数据并且到时间了
                        boxDataEnough = true;
                        if (roomInfo == null || roomInfo.roomId == 0)
                        {
                            roomInfo = null;
                            isNotStart = true;
                        }
                    }
                }
                // isGetChat is not reset by Clear, so this chat call runs once per login, the
                // first time a reply carries a nonzero room id.
                if (!isGetChat && roomInfo != null && roomInfo.roomId != 0)
                {
                    HotChatManager.HotfixLastInfo(5002, 0);
                    isGetChat = true;
                }
                // Raised after every field above has been applied, so listeners see a complete
                // state.
                DispatchInitBack();
            };
            // No error callback is passed, so a failed request leaves the cleared state and
            // isGetInfo stays false.
            SocketConnection.SendAsyncDiscRetry("c4476", null, onGetPlayerInfo, null);
        }

        /// <summary>
        /// Applies a room push from the server. Pushes with no RoomId, a zero RoomId or a RoomId
        /// other than the current room are ignored.
        /// </summary>
        static void ServerPosPush(SpRpcResult result)
        {
            if (result != null && result.Data != null && result.Data["RoomId"] != null)
            {
                uint roomId = result.Data["RoomId"].AsUint();
                if (roomId != 0 && roomInfo != null && roomInfo.roomId == roomId)
                {
                    // A push with UserId reports one player's action. A push without it carries
                    // only room-wide boss damage or tower changes.
                    if (result.Data["UserId"] != null)
                    {
                        uint userId = result.Data["UserId"].AsUint();
                        bool isGetBox = false;
                        bool isRole = false;
                        // The tag is stored only for members already in roomInfo.dict, and the tag
                        // push event fires only in that case.
                        if (result.Data["TagBoxId"] != null)
                        {
                            if (roomInfo != null)
                            {
                                OtherWorldUserInfo userInfo;
                                if (roomInfo.dict.TryGetValue(userId, out userInfo))
                                {
                                    userInfo.tagBoxId = result.Data["TagBoxId"].AsUint();
                                    DispatchSetTipsPush();
                                }
                            }
                        }
                        // Saved before TowerUid is applied, because the isStepUpdate check at the
                        // end needs to know whether an owner existed before this push.
                        bool isNoPagoda = (pagodaUserId == 0);
                        // A tower owner change raises pagodaId to the mop-up level, but never
                        // lowers it.
                        if (result.Data["TowerUid"] != null)
                        {
                            pagodaUserId = result.Data["TowerUid"].AsUint();
                            if (pagodaId < pagodaMopupLevel)
                            {
                                pagodaId = pagodaMopupLevel;
                            }
                        }
                        if (result.Data["BoxId"] != null)
                        {
                            uint boxid = result.Data["BoxId"].AsUint();
                            // A BoxId without IsWin counts as a win. This only moves the player's
                            // room entry, because posInfo is updated only when IsWin is present.
                            bool isWin = true;
                            if (result.Data["IsWin"] != null)
                            {
                                isWin = (result.Data["IsWin"].AsInt() == 1);

                                OtherWorldPosInfo posInfo;
                                posDict.TryGetValue(boxid, out posInfo);
                                if (posInfo != null && isWin)
                                {
                                    // The first winner stays recorded. A later win push for the
                                    // same position does not replace userId.
                                    if (!posInfo.isWin)
                                    {
                                        posInfo.userId = userId;
                                    }
                                    posInfo.isWin = isWin;
                                    // The cached lockList drops the won position at once. If the
                                    // cache has not been built, it will leave the position out
                                    // when it is built.
                                    if (_lockList != null)
                                    {
                                        _lockList.Remove(posInfo);
                                    }
                                    // Only box positions keep a list of players who collected
                                    // them, and isGetBox steers the isStepUpdate check below.
                                    if (posInfo.posDef.type == 4)
                                    {
                                        posInfo.AddGetBox(userId);
                                        isGetBox = true;
                                    }
                                    DispatchStatusPush(posInfo);
                                }

                            }
                            // On a win or a missing IsWin the acting player is moved to that
                            // position, and isRole reports the move to OnPush.
                            if (isWin)
                            {
                                OtherWorldUserInfo userInfo;
                                roomInfo.dict.TryGetValue(userId, out userInfo);
                                if (userInfo != null)
                                {
                                    userInfo.boxId = boxid;
                                    isRole = true;
                                }
                            }
                        }
                        // The room-wide total is replaced by the server's value, while BossHurt
                        // below is added to the acting player's own running total.
                        if (result.Data["AllBossHurt"] != null)
                        {
                            allBossHurt = result.Data["AllBossHurt"].AsLong();
                        }
                        if (result.Data["BossHurt"] != null)
                        {
                            if (roomInfo != null)
                            {
                                OtherWorldUserInfo userInfo;
                                if (roomInfo.dict.TryGetValue(userId, out userInfo))
                                {
                                    long hurt = result.Data["BossHurt"].AsLong();
                                    // BossHurt is a per-push increment. Two pushes of 500 give the
                                    // player 1000 on top of the earlier value.
                                    userInfo.bossHurt += hurt;
                                    DispatchBossPush();
                                }
                            }
                        }
                        // isStepUpdate is set when another player changes state while isPalying is
                        // true. The triggers are a new yield, a collected box, or a tower owner
                        // that was already set and still belongs to someone else.
                        if (result.Data["CoinYield"] != null)
                        {
                            coinYield = result.Data["CoinYield"].AsLong();
                            if (userId != UserManager.roleId && isPalying)
                            {
                                isStepUpdate = true;
                            }
                        }
                        else
                        {
                            if (isGetBox)
                            {
                                if (userId != UserManager.roleId && isPalying)
                                {
                                    isStepUpdate = true;
                                }
                            }
                            else
                            {
                                if (!isNoPagoda && pagodaUserId != 0 && pagodaUserId != UserManager.roleId && isPalying)
                                {
                                    isStepUpdate = true;
                                }
                            }
                        }

                        // Applied whoever acted, so this player's accepted yield can also move
                        // through a push.
                        if (result.Data["CurrCoinYield"] != null)
                        {
                            currCoinYield = result.Data["CurrCoinYield"].AsLong();
                        }
                        // The second argument is isRole, which is true only when this push moved
                        // the acting player.
                        DispatchPush(userId, isRole);
                    }
                    else
                    {
                        // Room-wide update: boss total and tower owner, with the owner id used as
                        // the user for OnPush.
                        if (result.Data["AllBossHurt"] != null)
                        {
                            allBossHurt = result.Data["AllBossHurt"].AsLong();
                            DispatchBossPush();
                        }
                        if (result.Data["TowerUid"] != null)
                        {
                            pagodaUserId = result.Data["TowerUid"].AsUint();
                            if (pagodaId < pagodaMopupLevel)
                            {
                                pagodaId = pagodaMopupLevel;
                            }

                            if (result.Data["CoinYield"] != null)
                            {
                                coinYield = result.Data["CoinYield"].AsLong();
                                // The accepted yield changes only when this role is the tower
                                // owner. Other players' tower yields update coinYield alone.
                                if (pagodaUserId == UserManager.roleId)
                                {
                                    if (result.Data["CurrCoinYield"] != null)
                                    {
                                        currCoinYield = result.Data["CurrCoinYield"].AsLong();
                                    }
                                }
                            }
                            if (pagodaUserId != UserManager.roleId && pagodaUserId != 0 && isPalying)
                            {
                                isStepUpdate = true;
                            }
                            // Sent with false because no player moved in this kind of push.
                            DispatchPush(pagodaUserId, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when any won box has not been collected by this role. It relies on the boxDict
        /// cache.
        /// </summary>
        public static bool IsHaveGetBox()
        {
            foreach (var item in boxDict)
            {
                if (item.Value.isWin && !item.Value.IsGetBox(UserManager.roleId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs on level or experience changes while the feature is locked. Once the feature opens
        /// it unsubscribes and starts Init.
        /// </summary>
        private static void OnLevelExpUpdate()
        {
            if (LevelOpenVerify.IsOpen(FuncFixedId.OtherWorld, false))
            {
                UserManager.OnLevelExpUpdate -= OnLevelExpUpdate;
                Init();
            }
        }

        /// <summary>
        /// On the zero-hour reset the daily counters are cleared. Init runs again only if an event
        /// covers the time one hour ahead, and OnTimeRefresh is raised either way.
        /// </summary>
        static void TimeResetListener(TimeResetType type)
        {
            if (type == TimeResetType.Zero)
            {
                bossTimes = 0;
                actionTimes = 0;
                // Example: a reset at 00:00 checks 01:00, so an event whose sign-up opens by then
                // is loaded at once.
                if (GetNowDef(TimeManager.GetServerLocalDateTime().AddHours(1)) != null)
                {
                    Init();
                }
                DispatchTimeRefresh();
            }
        }

        /// <summary>
        /// Start position of the current event's map, or null when there is no event or no map
        /// definition.
        /// </summary>
        public static OtherWorldMapPosDefinition GetNowDefStartId()
        {
            OtherWorldDefinition def = GetNowDef();
            if (def != null)
            {
                OtherWorldMapDefinition mapdef = OtherWorldDefined.GetInstance().GetMapById(def.mapId);
                if (mapdef != null)
                {
                    return mapdef.data.start;
                }
            }
            return null;
        }

        /// <summary>
        /// True only for a known position that is won. An unknown boxId gives false.
        /// </summary>
        public static bool IsOpenBox(uint boxId)
        {
            OtherWorldPosInfo posInfo;
            posDict.TryGetValue(boxId, out posInfo);
            if (posInfo != null && posInfo.isWin)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same test as IsOpenBox: the position must be known and won.
        /// </summary>
        public static bool IsCanFightBox(uint boxId)
        {
            OtherWorldPosInfo posInfo;
            posDict.TryGetValue(boxId, out posInfo);
            if (posInfo != null && posInfo.isWin)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first definition in list order whose sign-up-to-hide window, with both ends
        /// inclusive, contains time. It returns null between events.
        /// </summary>
        public static OtherWorldDefinition GetNowDef(DateTime time)
        {
            List<OtherWorldDefinition> worldDefs = OtherWorldDefined.GetInstance().list;
            for (int i = 0; i < worldDefs.Count; i++)
            {
                OtherWorldDefinition def = worldDefs[i];
                if (def.signUpStartTime <= time && time <= def.hideTime)
                {
                    return def;
                }
            }
            return null;
        }

        public static OtherWorldDefinition GetNowDef()
        {
            return GetNowDef(TimeManager.GetServerLocalDateTime());
        }

        /// <summary>
        /// Mops up along path to its last entry. The caller's list is changed in place when the
        /// start position is added.
        /// </summary>
        public static void ReqMopup(List<OtherWorldMapPosDefinition> path)
        {
            if (path == null || path.Count == 0)
            {
                return;
            }
            // A player not yet on the map starts from the map start, so the start position is put
            // at the front of the path.
            if (currBoxId == 0)
            {
                OtherWorldMapPosDefinition posDef = GetNowDefStartId();
                if (posDef != null)
                {
                    path.Insert(0, posDef);
                }
            }
            Action<SpRpcResult> onMopup = delegate (SpRpcResult result)
            {
                // The last path entry is the destination. The reply is not read, and the tower
                // level is set to the mop-up level.
                OtherWorldMapPosDefinition def = path[path.Count - 1];
                pagodaId = pagodaMopupLevel;
                currBoxId = def.boxId;
                OtherWorldUserInfo userInfo;
                if (roomInfo != null)
                {
                    if (roomInfo.dict.TryGetValue(UserManager.roleId, out userInfo))
                    {
                        userInfo.boxId = currBoxId;
                    }
                }
                DispatchMopUp(def);
                // The alert shows the new tower level. When it is confirmed, the item panel lists
                // what PropertyManager gathered since OpenGet was called before the request.
                string tip = string.Format(LangDefined.GetText("已为您自动扫荡至{0}层"), pagodaId);
                List<ItemGetInfo> prizelist = PropertyManager.GetAllList();
                UIManager.ShowAlert("DefaultAlertPanel", tip, delegate (object o)
                {
                    if (prizelist != null && prizelist.Count > 0)
                    {
                        UIManager.ShowModule("ItemGetPanel", "", prizelist, (byte)1);
                    }
                }, null, null, null, null);
            };
            // The current position is left out of the request. If that leaves no ids, no request
            // is sent and onMopup never runs.
            List<uint> boxIds = new List<uint>();
            for (int i = 0; i < path.Count; i++)
            {
                if (path[i].boxId != currBoxId)
                {
                    boxIds.Add(path[i].boxId);
                }
            }
            PropertyManager.OpenGet();
            if (boxIds.Count > 0)
            {
                Action<SpRpcResult> onError = delegate (SpRpcResult result)
                {
                    // On that error code the alert is closed, state is resynced through
                    // ReqStepUpdate, and a retry tip is shown. Other errors are not handled here.
                    if (result.Error == 447804)
                    {
                        UIManager.HideModule("DefaultAlertPanel", true);
                        ReqStepUpdate();
                        UIManager.ShowFloatTips(LangDefined.GetText("网络错误请重新尝试"), 1);
                    }
                };
                SocketConnection.SendAsyncDiscRetry("c4485", new SpTable("BoxId", new SpList<uint>(boxIds)), onMopup, onError);
            }
        }

        /// <summary>
        /// Sends a move along path. With isFight the last entry is fought, and with isSkipFight the
        /// result panel opens without the fight replay. levelId is sent only when it is nonzero.
        /// </summary>
        public static void ReqMove(bool isTween, List<OtherWorldMapPosDefinition> path, bool isFight, bool isSkipFight = false, uint levelId = 0)
        {
            if (path == null || path.Count == 0)
            {
                return;
            }
            // As in ReqMopup, a player not yet on the map starts at the map start. Here the start
            // is added only if path does not already contain it.
            if (currBoxId == 0)
            {
                OtherWorldMapPosDefinition posDef = GetNowDefStartId();
                if (posDef != null)
                {
                    if (!path.Contains(posDef))
                    {
                        path.Insert(0, posDef);
                    }
                }
            }
            Action<SpRpcResult> onmove = delegate (SpRpcResult result)
            {
                // The last path entry is the destination, and storing it as lastDef makes it the
                // position IsNextPagoda checks.
                OtherWorldMapPosDefinition def = path[path.Count - 1];
                lastDef = def;
                bool isMove = true;
                bool isWin = false;
                // A reply without IsWin to a fight request at a type 2, 3 or 4 position means the
                // position is already taken. The fight view and panel close, and isFight is
                // cleared so that the player still moves there.
                if (result.Data["IsWin"] != null)
                {
                    isWin = result.Data["IsWin"].AsBoolean();
                }
                else
                {
                    if (isFight)
                    {
                        if (def.type == 2)
                        {
                            isFight = false;
                            FightManager.RemoveLookFight();
                            UIManager.HideModule(HotfixUIModuleName.OtherWorldOrdinaryGridPanel, true);
                            UIManager.ShowFloatTips(LangDefined.GetText("该关卡已被其他玩家攻克"), 1);
                        }
                        else if (def.type == 3)
                        {
                            isFight = false;
                            FightManager.RemoveLookFight();
                            UIManager.HideModule(HotfixUIModuleName.OtherWorldElitePanel, true);
                            UIManager.ShowFloatTips(LangDefined.GetText("该关卡已被其他玩家攻克"), 1);
                        }
                        else if (def.type == 4)
                        {
                            isFight = false;
                            FightManager.RemoveLookFight();
                            UIManager.HideModule(HotfixUIModuleName.OtherWorldBoxPanel, true);
                            UIManager.ShowFloatTips(LangDefined.GetText("该关卡已被其他玩家攻克"), 1);
                        }
                        else if (def.type == 6)
                        {
                            if(FightManager.fightLogHandler.logList.Count < 0)
                            {
                                FightManager.RemoveLookFight();
                                isFight = false;
                            }
                        }
                    }
                }
                // Types 2, 3 and 4 share one flow. A loss keeps the player in place, and a win
                // counts an action, closes the panel and raises OnFightWin.
                if (isFight)
                {
                    switch (def.type)
                    {
                        case 2:
                            battleResInfo = new BattleResultInfo();
                            battleResInfo.isWin = isWin;
                            battleResInfo.sceneType = 118;
                            SetBattleResultInfo(battleResInfo, isWin, def);
                            // The player only advances when the fight was won.
                            isMove = isWin;
                            if (isWin)
                            {
                                // The local count is raised at once, so actionLeftTimes drops
                                // before the next Init.
                                actionTimes++;
                                if (def.type == 2)
                                {
                                    UIManager.HideModule(HotfixUIModuleName.OtherWorldOrdinaryGridPanel, true);
                                }
                                else if (def.type == 3)
                                {
                                    UIManager.HideModule(HotfixUIModuleName.OtherWorldElitePanel, true);
                                }
                                else if (def.type == 4)
                                {
                                    UIManager.HideModule(HotfixUIModuleName.OtherWorldBoxPanel, true);
                                }
                                DispatchFightWin(def);

                            }
                            // Skipping goes straight to the result panel. Otherwise a fight replay
                            // with a random scene is shown, marked with the same fight way 118 as
                            // the result.
                            if (isSkipFight)
                            {
                                FightManager.RemoveLookFight();
                                UIManager.ShowModule("AdventureResultPanel", battleResInfo);
                            }
                            else
                            {
                                FightManager.LookFight(new SceneFightInfo(){ fightWayType = 118,sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition()});
                            }
                            break;
                        // Same flow as case 2, for the elite type.
                        case 3:
                            battleResInfo = new BattleResultInfo();
                            battleResInfo.isWin = isWin;
                            battleResInfo.sceneType = 118;
                            SetBattleResultInfo(battleResInfo, isWin, def);
                            isMove = isWin;
                            if (isWin)
                            {
                                actionTimes++;
                                if (def.type == 2)
                                {
                                    UIManager.HideModule(HotfixUIModuleName.OtherWorldOrdinaryGridPanel, true);
                                }
                                else if (def.type == 3)
                                {
                                    UIManager.HideModule(HotfixUIModuleName.OtherWorldElitePanel, true);
                                }
                                else if (def.type == 4)
                                {
                                    UIManager.HideModule(HotfixUIModuleName.OtherWorldBoxPanel, true);
                                }
                                DispatchFightWin(def);
                            }
                            if (isSkipFight)
                            {
                                FightManager.RemoveLookFight();
                                UIManager.ShowModule("AdventureResultPanel", battleResInfo);
                            }
                            else
                            {
                                FightManager.LookFight(new SceneFightInfo(){ fightWayType = 118,sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition()});
                            }
                            break;
                        // Same flow as case 2, for the box type. The box prize list is filled by
                        // SetBattleResultInfo.
                        case 4:
                            battleResInfo = new BattleResultInfo();
                            battleResInfo.isWin = isWin;
                            battleResInfo.sceneType = 118;
                            SetBattleResultInfo(battleResInfo, isWin, def);
                            isMove = isWin;
                            if (isWin)
                            {
                                actionTimes++;
                                if (def.type == 2)
                                {
                                    UIManager.HideModule(HotfixUIModuleName.OtherWorldOrdinaryGridPanel, true);
                                }
                                else if (def.type == 3)
                                {
                                    UIManager.HideModule(HotfixUIModuleName.OtherWorldElitePanel, true);
                                }
                                else if (def.type == 4)
                                {
                                    UIManager.HideModule(HotfixUIModuleName.OtherWorldBoxPanel, true);
                                }
                                DispatchFightWin(def);
                            }
                            if (isSkipFight)
                            {
                                FightManager.RemoveLookFight();
                                UIManager.ShowModule("AdventureResultPanel", battleResInfo);
                            }
                            else
                            {
                                FightManager.LookFight(new SceneFightInfo(){ fightWayType = 118,sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition()});
                            }
                            break;
                        case 5:
                            battleResInfo = new BattleResultInfo();
                            battleResInfo.isWin = isWin;
                            battleResInfo.sceneType = 118;
                            // The prize is looked up with the level before the increment. Winning
                            // at pagodaId 3 shows the level 3 prize, then pagodaId becomes 4.
                            SetBattleResultInfo(battleResInfo, isWin, def, pagodaId);
                            // The tower position is entered whether the fight is won or lost.
                            isMove = true;
                            if (isWin)
                            {
                                // A win raises the current level and, when it goes higher, the
                                // best level as well, which in turn raises pagodaMopupLevel.
                                pagodaId++;
                                if (pagodaId > historyPagodaId)
                                {
                                    historyPagodaId = pagodaId;
                                }
                                DispatchFightWin(def);
                            }
                            if (isSkipFight)
                            {
                                FightManager.RemoveLookFight();
                                UIManager.ShowModule("AdventureResultPanel", battleResInfo);
                            }
                            else
                            {
                                FightManager.LookFight(new SceneFightInfo(){ fightWayType = 118,sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition()});
                            }
                            break;
                        case 6:
                            battleResInfo = new BattleResultInfo();
                            // A boss fight is always shown as won. It uses one boss attempt and
                            // adds no prize text.
                            battleResInfo.isWin = true;
                            battleResInfo.sceneType = 118;
                            isMove = true;
                            bossTimes++;
                            DispatchFightWin(def);
                            if (isSkipFight)
                            {
                                FightManager.RemoveLookFight();
                                UIManager.ShowModule("AdventureResultPanel", battleResInfo);
                            }
                            else
                            {
                                FightManager.LookFight(new SceneFightInfo(){ fightWayType = 118,sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition()});
                            }
                            break;
                    }
                }

                // isMove is still true here when isFight was false or the type is not handled
                // above. It updates currBoxId, this role's room entry and the OnMove listeners.
                if (isMove)
                {
                    currBoxId = def.boxId;
                    OtherWorldUserInfo userInfo;
                    if (roomInfo != null)
                    {
                        if (roomInfo.dict.TryGetValue(UserManager.roleId, out userInfo))
                        {
                            userInfo.boxId = currBoxId;
                        }
                    }
                    DispatchMove(def.boxId, isTween);
                }
            };
            // The current position is left out. Unlike ReqMopup, the request is sent even when no
            // ids remain.
            List<uint> boxIds = new List<uint>();
            for (int i = 0; i < path.Count; i++)
            {
                if (path[i].boxId != currBoxId)
                {
                    boxIds.Add(path[i].boxId);
                }
            }
            // The fight view is opened before sending. The reply closes it when it skips or
            // cancels the fight.
            if (isFight)
            {
                FightManager.AddLookFight();
            }
            SpTable table = new SpTable();
            if (boxIds.Count > 0)
            {
                table.Insert("BoxId", new SpList<uint>(boxIds));
            }
            if (levelId > 0)
            {
                table.Insert("LevelId", levelId);
            }
            // OnlyMove tells the server that no fight is requested.
            if (!isFight)
            {
                table.Insert("OnlyMove", true);
            }
            Action<SpRpcResult> onError = delegate (SpRpcResult result)
            {
                if (result.Error == 447804)
                {
                    UIManager.HideModule("DefaultAlertPanel", true);
                    ReqStepUpdate();
                    UIManager.ShowFloatTips(LangDefined.GetText("网络错误请重新尝试"), 1);
                }
            };
            // onmove receives the reply and onError handles failures, as described above.
            SocketConnection.SendAsyncDiscRetry("c4478", table, onmove, onError);
        }

        /// <summary>
        /// Fills the result info for a won fight: coin text for types 2, 3 and 5, and drop lists
        /// for types 4 and 5. A loss, a null info or a null def adds nothing.
        /// </summary>
        private static void SetBattleResultInfo(BattleResultInfo info, bool isWin, OtherWorldMapPosDefinition def, uint pagodaId = 0)
        {
            if (isWin)
            {
                if (info != null)
                {
                    if (def != null)
                    {
                        switch (def.type)
                        {
                            case 2://普通关卡
                                {
                                    OtherWorldPrizeSubDefinition pDef = OtherWorldDefined.GetInstance().GetOnePrizeByTypeAndDifficulty(1, difficultyId);
                                    if (pDef != null)
                                    {
                                        info.labelName = LangDefined.GetText("异界晶石产出");
                                        // The coin value is scaled by profitAddition and cut to an
                                        // int. Coin 100 with 1.255 gives 125.5, which shows as
                                        // "+125".
                                        info.passHotData["OtherWorldCoin"] = string.Format(LangDefined.GetText("+{0}"), ((int)(pDef.coin * profitAddition)).ToString());
                                    }
                                    break;
                                }
                            case 3://精英关卡
                                {
                                    OtherWorldPrizeSubDefinition pDef = OtherWorldDefined.GetInstance().GetOnePrizeByTypeAndDifficulty(2, difficultyId);
                                    if (pDef != null)
                                    {
                                        info.labelName = LangDefined.GetText("异界晶石产出");
                                        info.passHotData["OtherWorldCoin"] = string.Format(LangDefined.GetText("+{0}"), ((int)(pDef.coin * profitAddition)).ToString());
                                    }
                                    break;
                                }
                            case 4://宝箱
                                {
                                    // Box prizes are looked up by difficulty, and every award
                                    // entry becomes a drop. There is no coin text for boxes.
                                    OtherWorldPrizeSubDefinition pDef = OtherWorldDefined.GetInstance().GetOnePrizeByTypeAndDifficulty(3, difficultyId);
                                    if (pDef != null && pDef.award != null && pDef.award.list != null)
                                    {
                                        for (int i = 0; i < pDef.award.list.Count; i++)
                                        {
                                            AwardInfoDefinition awdDef = pDef.award.list[i];
                                            info.drops.Add(new DuplicateDropBoxInfo { id = awdDef.id, propertyType = awdDef.type, count = awdDef.count });
                                        }
                                    }
                                    break;
                                }
                            case 5://破塔
                                {
                                    // The tower prize is chosen by the level passed in, not by
                                    // difficulty, and can give both coin text and drops.
                                    OtherWorldPrizeSubDefinition pDef = OtherWorldDefined.GetInstance().GetOnePrizeByTypeAndParam1(4, pagodaId);
                                    if (pDef != null)
                                    {
                                        info.labelName = LangDefined.GetText("异界晶石产出");
                                        info.passHotData["OtherWorldCoin"] = string.Format(LangDefined.GetText("+{0}"), ((int)(pDef.coin * profitAddition)).ToString());
                                        if (pDef.award != null && pDef.award.list != null)
                                        {
                                            for (int i = 0; i < pDef.award.list.Count; i++)
                                            {
                                                AwardInfoDefinition awdDef = pDef.award.list[i];
                                                info.drops.Add(new DuplicateDropBoxInfo { id = awdDef.id, propertyType = awdDef.type, count = awdDef.count });
                                            }
                                        }
                                    }
                                    break;
                                }
                            case 6://boss
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the sign-up request once. While the request runs, error 1848 is registered as
        /// ignored, and both callbacks remove it again.
        /// </summary>
        public static void ReqSignUp()
        {
            if (isSign)
            {
                return;
            }
            Action<SpRpcResult> onSignUp = delegate (SpRpcResult result)
            {
                isSign = true;
                DispatchSignUp();
                SocketConnection.RemoveIgnoreError(1848);
                PropertyManager.ShowItemList("", (byte)1);
            };
            // Only error 1848 gets the insufficient-power tip. The alert is closed first.
            Action<SpRpcResult> onError = delegate (SpRpcResult result)
            {
                SocketConnection.RemoveIgnoreError(1848);
                if (result.Error == 1848)
                {
                    UIManager.HideModule("DefaultAlertPanel", true);
                    UIManager.ShowFloatTips(LangDefined.GetText("战力不足无法报名"), 1);
                }
            };
            PropertyManager.OpenGet();
            SocketConnection.AddIgnoreError(1848);
            SocketConnection.SendAsyncDiscRetry("c4477", null, onSignUp, onError);
        }

        /// <summary>
        /// Marks a position for the room. IsOpen(false) shows no tip of its own, so the ended tip
        /// is shown here instead.
        /// </summary>
        public static void ReqSetTips(uint id)
        {
            if (!IsOpen(false))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("异界寻宝已结束"), 1);
                return;
            }
            if (roomInfo == null)
            {
                return;
            }
            Action<SpRpcResult> onSetTips = delegate (SpRpcResult result)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("标记成功"), 1);
                OtherWorldUserInfo userInfo;
                if (roomInfo != null)
                {
                    if (roomInfo.dict.TryGetValue(UserManager.roleId, out userInfo))
                    {
                        // Only this role's tag is updated locally. Other members' tags arrive
                        // through ServerPosPush.
                        userInfo.tagBoxId = id;
                    }
                }
                DispatchSetTips();
            };
            SocketConnection.SendAsyncDiscRetry("c4502", new SpTable("BoxId", id), onSetTips, null);
        }

        /// <summary>
        /// The shop needs IsOpen and also a time strictly before hideTime. At exactly hideTime
        /// GetNowDef still returns the event, but the shop is closed.
        /// </summary>
        public static bool IsShowShop(bool tips = false)
        {
            if (!IsOpen(false))
            {
                if (tips)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("异界商店已关闭"), 1);
                }
                return false;
            }
            OtherWorldDefinition worldDef = GetNowDef();
            // worldDef is not null here, because IsOpen returned false when GetNowDef gave null.
            if (TimeManager.GetServerLocalDateTime() >= worldDef.hideTime)
            {
                if (tips)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("异界商店已关闭"), 1);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks in order: level gate, current event, sign-up phase, sign-up, room assignment.
        /// tips controls every float tip, including the level gate's own.
        /// </summary>
        public static bool IsOpen(bool tips = true)
        {
            if (!LevelOpenVerify.IsOpen(FuncFixedId.OtherWorld, tips))
            {
                return false;
            }
            OtherWorldDefinition worldDef = GetNowDef();
            if (worldDef == null)
            {
                if (tips)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("当前不在开放期间"), 1);
                }
                return false;
            }
            DateTime serverTime = TimeManager.GetServerLocalDateTime();
            // Up to and including fightStartTime the event is open to everyone, so players can
            // sign up before signing up is checked.
            if (serverTime <= worldDef.fightStartTime)
            {
                return true;
            }
            if (!isSign)
            {
                if (tips)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("未报名"), 1);
                }
                return false;
            }
            // Checked last, so a player who did not sign up sees the sign-up tip rather than this
            // one.
            if (isNotStart)
            {
                if (tips)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("报名人数过少"), 1);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts the shared state the server holds. It needs a room and an open event, and
        /// otherwise sends nothing and never calls OnConfirm.
        /// </summary>
        public static void ReqStepUpdate(Action OnConfirm = null)
        {
            if (roomInfo == null)
            {
                return;
            }

            if (!IsOpen(false))
            {
                return;
            }
            // Cleared when the request is sent, not in the reply, so a push arriving meanwhile can
            // set it again.
            isStepUpdate = false;
            Action<SpRpcResult> onUpdate = delegate (SpRpcResult result)
            {
                // The accepted yield catches up with the latest shared yield.
                currCoinYield = coinYield;
                // Every won box counts as collected by this role, so IsHaveGetBox becomes false
                // until a new box is won.
                foreach (var item in boxDict)
                {
                    if (item.Value.isWin)
                    {
                        item.Value.AddGetBox(UserManager.roleId);
                    }
                }
                // If a tower owner was set, the level first rises to the mop-up level, and then
                // the owner is cleared.
                if (pagodaUserId != 0)
                {
                    if (pagodaId < pagodaMopupLevel)
                    {
                        pagodaId = pagodaMopupLevel;
                    }
                }
                pagodaUserId = 0;
                isUpdate = false;
                if (OnConfirm != null)
                {
                    OnConfirm();
                }
                DispatchStepUpdateOonfirm();
            };
            SocketConnection.SendAsyncDiscRetry("c4479", null, onUpdate, null);
        }

        /// <summary>
        /// Requests the boss rank. The timestamp is set before sending, so isNeedGetRank stays
        /// false for a second even while the reply is pending.
        /// </summary>
        public static void ReqGetCoinGetRank()
        {
            _rankTime = TimeManager.GetServerLocalDateTime();
            Action<SpRpcResult> onGetRank = delegate (SpRpcResult result)
            {
                rankList.Clear();
                SpObject[] rankArray = result.Data.ToArray();
                if (rankArray != null)
                {
                    for (int i = 0; i < rankArray.Length; i++)
                    {
                        OtherWorldBossRankInfo ORInfo = OtherWorldBossRankInfo.Create(rankArray[i]);
                        // The rank is 1-based and follows the server's array order.
                        ORInfo.rank = (uint)i + 1;
                        rankList.Add(ORInfo);
                    }
                }
                DispatchGetRank();
            };
            SocketConnection.SendAsyncDiscRetry("c4488", null, onGetRank, null);
        }

        #region event
        /// <summary>
        /// Raised when a push changes a room member's tag.
        /// </summary>
        public static Action OnSetTipsPush;

        private static void DispatchSetTipsPush()
        {
            if (OnSetTipsPush != null)
            {
                OnSetTipsPush();
            }
        }

        /// <summary>
        /// Raised by ServerPosPush with the position that was just won.
        /// </summary>
        public static Action<OtherWorldPosInfo> OnStatusPush;

        private static void DispatchStatusPush(OtherWorldPosInfo info)
        {
            if (OnStatusPush != null)
            {
                OnStatusPush(info);
            }
        }

        /// <summary>
        /// Raised on boss damage changes from pushes, either a member's total or the room total.
        /// </summary>
        public static Action OnBossPush;

        private static void DispatchBossPush()
        {
            if (OnBossPush != null)
            {
                OnBossPush();
            }
        }

        /// <summary>
        /// Arguments are the acting user id and whether that user moved, which is false for
        /// room-wide pushes.
        /// </summary>
        public static Action<uint, bool> OnPush;

        private static void DispatchPush(uint userId, bool isMove)
        {
            if (OnPush != null)
            {
                OnPush(userId, isMove);
            }
        }

        /// <summary>
        /// Raised by ReqMove after a won fight, and after every boss fight.
        /// </summary>
        public static Action<OtherWorldMapPosDefinition> OnFightWin;

        private static void DispatchFightWin(OtherWorldMapPosDefinition def)
        {
            if (OnFightWin != null)
            {
                OnFightWin(def);
            }
        }

        /// <summary>
        /// Raised after this player's position changes in ReqMove. The bool tells listeners whether
        /// to animate the move.
        /// </summary>
        public static Action<uint, bool> OnMove;

        private static void DispatchMove(uint boxId, bool isTween)
        {
            if (OnMove != null)
            {
                OnMove(boxId, isTween);
            }
        }

        /// <summary>
        /// Raised when sign-up succeeds.
        /// </summary>
        public static Action OnSignUp;

        private static void DispatchSignUp()
        {
            if (OnSignUp != null)
            {
                OnSignUp();
            }
        }

        /// <summary>
        /// Raised at the end of every applied Init reply.
        /// </summary>
        public static Action OnInitBack;

        private static void DispatchInitBack()
        {
            if (OnInitBack != null)
            {
                OnInitBack();
            }
        }

        public static Action OnGetCoin;

        private static void DispatchGetCoin()
        {
            if (OnGetCoin != null)
            {
                OnGetCoin();
            }
        }

        /// <summary>
        /// Raised after ReqStepUpdate applies its reply and runs its OnConfirm callback.
        /// </summary>
        public static Action OnStepUpdateOonfirm;

        private static void DispatchStepUpdateOonfirm()
        {
            if (OnStepUpdateOonfirm != null)
            {
                OnStepUpdateOonfirm();
            }
        }

        /// <summary>
        /// Raised by ReqMopup with the destination before the alert is shown.
        /// </summary>
        public static Action<OtherWorldMapPosDefinition> OnMopUp;

        private static void DispatchMopUp(OtherWorldMapPosDefinition def)
        {
            if (OnMopUp != null)
            {
                OnMopUp(def);
            }
        }

        /// <summary>
        /// Raised after rankList is rebuilt.
        /// </summary>
        public static Action OnGetRank;

        private static void DispatchGetRank()
        {
            if (OnGetRank != null)
            {
                OnGetRank();
            }
        }

        public static Action OnRefresh;

        public static void DispatchRefresh()
        {
            if (OnRefresh != null)
            {
                OnRefresh();
            }
        }

        /// <summary>
        /// Raised by the zero-hour reset after the daily counters are cleared.
        /// </summary>
        public static Action OnTimeRefresh;

        public static void DispatchTimeRefresh()
        {
            if (OnTimeRefresh != null)
            {
                OnTimeRefresh();
            }
        }

        /// <summary>
        /// Raised after this player's own tag is set through ReqSetTips. Tags from pushes use
        /// OnSetTipsPush.
        /// </summary>
        public static Action OnSetTips;

        public static void DispatchSetTips()
        {
            if (OnSetTips != null)
            {
                OnSetTips();
            }
        }
        #endregion
    }
}
