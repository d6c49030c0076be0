/*
 * Keeps the current role's homeworld state on the client and keeps it in step with the server:
 * rooms, owned furniture, heroes placed in rooms, and the idle coin that builds up over time. Each
 * Req method sends one command, applies its changes to the shared HomeworldInfo from GetSelfInfo
 * in the reply callback, and then raises the matching static Action so listeners can refresh.
 * Owned furniture has to be loaded before rooms, because room parsing finds room contents by
 * furniture uid. Coin is derived locally from the time since lastDateTime, the score of placed
 * furniture and the level definitions, and a per-second tick raises OnCoinFull once the cap is
 * reached. InitListen wires the server pushes, the tick and the hero-removal hook, and Reset
 * unwires them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Sproto;
using Dalnoro;
using Dalnoro.Defined;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.App.Property;
using Qingame.Utils;

namespace Dalnoro.Hotfix
{
    
    /// <summary>
    /// All state here is static and shared by every caller. It sits in one HomeworldInfo per role,
    /// so a change of UserManager.roleId starts again from an empty record.
    /// </summary>
    public class HomeworldManager
    {

        /// <summary>
        /// Cached record for UserManager.roleId; it is read only through GetSelfInfo, which
        /// replaces it when the role changes.
        /// </summary>
        private static HomeworldInfo _selfInfo;

        /// <summary>
        /// Set only by the ReqInit reply. Init returns early while it is true, and Reset and
        /// ReLogining clear it so the next Init asks the server again.
        /// </summary>
        public static bool inited = false;

        /// <summary>
        /// Latch that keeps OnCoinFull to one firing per fill. It is cleared by every path that
        /// moves the coin base: refresh, proto update, collect and Init.
        /// </summary>
        private static bool isFull = false;

        /// <summary>
        /// Raised from SecondsTick the first time the computed coin reaches GetCoinMax.
        /// </summary>
        public static Action OnCoinFull;

        /// <summary>
        /// Raised after the ReqInit reply has rebuilt the whole local record.
        /// </summary>
        public static Action OnInit;

        /// <summary>
        /// Each of these is raised after the matching server reply has already been applied to
        /// local state, so handlers read the new values.
        /// </summary>
        public static Action OnGetCoin;
        public static Action OnSetHeroBack;
        public static Action<uint, int, int> OnSetFurniture;
        public static Action<uint> OnFurnitureLevelUp;
        public static Action<List<HomeworldFurnitureInfo>> OnFurnitureBreak;
        public static Action<int> OnSpecialRemoveExFurniture;
        public static Action<uint, bool> OnfurnitureLock;
        public static Action<uint> OnfurnitureFallback;
        public static Action<uint> OnfurnitureMergeUp;
        public static Action<string, uint> OnChangeRoomName;
        /// <summary>
        /// Returns the record for the current role. When none exists, or the cached one belongs to
        /// another role, it creates an empty one, which stays empty until ReqInit fills it.
        /// </summary>
        public static HomeworldInfo GetSelfInfo()
        {
            if (_selfInfo == null || _selfInfo.roleId != UserManager.roleId)
            {
                _selfInfo = new HomeworldInfo();
                _selfInfo.roleId = UserManager.roleId;
            }
            return _selfInfo;
        }

        /// <summary>
        /// Coin earned per 600-second step: the awardNum of the level reached by the current total
        /// score. Moving or upgrading placed furniture changes it at once.
        /// </summary>
        public static float GetRatio()
        {
            int curScore = GetAllScore(GetSelfInfo());
            HomeworldLevelDefintion defintion = HomeworldDefined.GetInstance().GetCurLevelDefine(curScore);
            return (float)defintion.awardNum;
        }

        /// <summary>
        /// Derives the coin now held without asking the server: whole 600-second steps since
        /// lastDateTime, times GetRatio, plus the banked HomeCoin, capped at maxNum of the history
        /// level. Example: 1500 s elapsed, ratio 2, HomeCoin 5 and maxNum 100 give
        /// floor(1500/600)=2, so 2*2+5=9.
        /// </summary>
        public static float GetCoinValue()
        {
            HomeworldInfo info = GetSelfInfo();
            int level = GetHistoryLevel(info);
            HomeworldLevelDefintion defintion = HomeworldDefined.GetInstance().GetLevelDefine(level);
            float ratio = GetRatio();
            double seconds = (TimeManager.GetServerLocalDateTime() - info.lastDateTime).TotalSeconds;
            // A lastDateTime ahead of the server-local clock would give negative coin, so elapsed
            // time is clamped to zero.
            if (seconds < 0)
            {
                seconds = 0;
            }
            return Mathf.Min(Mathf.FloorToInt((float)seconds / 600f) * ratio + info.HomeCoin, (float)defintion.maxNum);
        }

        /// <summary>
        /// The cap comes from the history level, not the current one, so taking furniture out
        /// lowers the rate but not the cap.
        /// </summary>
        public static int GetCoinMax()
        {
            int level = GetHistoryLevel(GetSelfInfo());
            return (int)HomeworldDefined.GetInstance().GetLevelDefine(level).maxNum;
        }

        /// <summary>
        /// Banks the coin earned at the current rate into HomeCoin before something changes that
        /// rate.
        /// </summary>
        public static void RefreshHomeCoin()
        {
            HomeworldInfo info = GetSelfInfo();
            info.HomeCoin = GetCoinValue();
            // Moves the start time forward only by the whole steps just counted, so a partial step
            // is kept. With 1500 s elapsed, lastDateTime moves 1200 s and the remaining 300 s
            // still count toward the next step; lastTime gets the same shift.
            int second = Mathf.FloorToInt((float)(Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime() - info.lastDateTime).TotalSeconds / 600f) * 600;
            info.lastDateTime = info.lastDateTime.AddSeconds(second);
            info.lastTime = info.lastTime + second;
            // The base has moved, so the full latch is cleared and the tick restarted. Removing
            // the tick first keeps it from being registered twice.
            isFull = false;
            Tick.RemoveSecondsInvoke(SecondsTick);
            Tick.AddSecondsInvoke(SecondsTick);
        }

        /// <summary>
        /// Sorts the live room list in place by idx and returns that list, not a copy.
        /// </summary>
        public static List<HomeworldRoomInfo> GetAllRoom()
        {
            HomeworldInfo info = GetSelfInfo();
            info._AllRooms.Sort(SortRoom);
            return info._AllRooms;
        }

        public static bool HasGetFurniture(uint id)
        {
            return GetSelfInfo()._furnAtlasUnlock.Contains(id);
        }

        /// <summary>
        /// Ascending order by idx, for List.Sort.
        /// </summary>
        public static int SortRoom(HomeworldRoomInfo left, HomeworldRoomInfo right)
        {
            if (left.idx < right.idx)
            {
                return -1;
            }
            if (left.idx > right.idx)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns null for idx 0 or below. For a positive idx with no room yet, a new empty room
        /// is created and appended, so a lookup can also grow _AllRooms.
        /// </summary>
        public static HomeworldRoomInfo GetRoom(int idx, HomeworldInfo selfInfo)
        {
            if (idx <= 0) return null;
            HomeworldRoomInfo room = selfInfo._AllRooms.Find(p => p.idx == idx);
            if (room == null)
            {
                room = new HomeworldRoomInfo();
                room.idx = idx;
                selfInfo._AllRooms.Add(room);
            }
            return room;
        }

        /// <summary>
        /// Linear search over all owned furniture; returns null when the uid is unknown.
        /// </summary>
        public static HomeworldFurnitureInfo GetFurnitureInfo(uint uid)
        {
            return GetSelfInfo()._AllFurnitureInfos.Find(p => p.uid == uid);
        }

        /// <summary>
        /// Clears the full latch even when already initialised. The request goes out at most once
        /// per init cycle, and only if both the Homeworld and gacha functions are open.
        /// </summary>
        public static void Init()
        {
            isFull = false;
            if (inited) return;
            if (!LevelOpenVerify.IsOpen(FuncFixedId.Homeworld, false))
                return;
            if(!LevelOpenVerify.IsOpen(FuncFixedId.gacha, false))
                return;
            ReqInit();
        }

        /// <summary>
        /// Reset runs first, so calling this again does not add the listeners, the tick or the hero
        /// hook a second time.
        /// </summary>
        public static void InitListen()
        {
            Reset();
            if (LevelOpenVerify.IsOpen(FuncFixedId.gacha, false))
                Init();
            SocketConnection.AddCommandListener("c2237", OnGetFurniturePush);
            SocketConnection.AddCommandListener("c2238", OnDeleteFurniturePush);
            Tick.RemoveSecondsInvoke(SecondsTick);
            Tick.AddSecondsInvoke(SecondsTick);
            HeroManager.OnHeroRemoveEvent += OnHeroRemoveEvent;
        }

        /// <summary>
        /// Frees each room that held a removed hero: it clears the room's heroUid and drops the
        /// hero from the hero-to-room map.
        /// </summary>
        static void OnHeroRemoveEvent(List<HeroInfo> heroList)
        {
            HomeworldInfo info = GetSelfInfo();
            foreach(var heroInfo in heroList)
            {
                if(info._HeroRoomDic.ContainsKey(heroInfo.uid))
                {
                    info._HeroRoomDic[heroInfo.uid].heroUid = 0;
                    info._HeroRoomDic.Remove(heroInfo.uid);
                }
            }
        }

        /// <summary>
        /// Server push of deleted furniture uids. Each uid is dropped from the owned list and from
        /// every room holding it, and each room that lost a piece is re-checked, because the lower
        /// score may strip its Ex furniture.
        /// </summary>
        static void OnDeleteFurniturePush(SpRpcResult obj)
        {
            HomeworldInfo info = GetSelfInfo();
            if(obj.Data["Uid"]!=null)
            {
                var objs = obj.Data["Uid"].ToSpObjectArray();
                foreach(var item in objs)
                {
                    uint uid = item.AsUint();
                    HomeworldFurnitureInfo furniture = GetFurnitureInfo(uid);
                    // An unknown uid yields null here and Remove then finds nothing, so the room
                    // scan still runs.
                    info._AllFurnitureInfos.Remove(furniture);
                    foreach(var room in info._AllRooms)
                    {
                        bool change = false;
                        // Iterates backwards so that RemoveAt does not skip the next entry.
                        for(int i=room.Furniture.Count-1;i>=0;i--)
                        {
                            if(room.Furniture[i].uid == uid)
                            {
                                room.Furniture.RemoveAt(i);
                                change = true;
                            }
                        }
                        if(change)
                        {
                            CheckRoomTypeEx(room);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Server push of new furniture. Each entry with a Uid becomes a fresh unplaced piece at
        /// the level sent, its id is marked as collected, and the piece is added to the owned list.
        /// </summary>
        static void OnGetFurniturePush(SpRpcResult objs)
        {
            HomeworldInfo info = GetSelfInfo();
            foreach (var item in objs.Data.ToArray())
            {
                if (item["Uid"] != null)
                {
                    var furnitureInfo = new HomeworldFurnitureInfo();
                    furnitureInfo.uid = item["Uid"].AsUint();
                    furnitureInfo.id = item["Id"].AsUint();
                    furnitureInfo.level = item["Level"].AsUint();
                    if(!info._furnAtlasUnlock.Contains(furnitureInfo.id))
                    {
                        info._furnAtlasUnlock.Add(furnitureInfo.id);
                    }
                    info._AllFurnitureInfos.Add(furnitureInfo);
                    // Only pieces with a known definition are passed on to HotPropertyManager.
                    if(furnitureInfo.Def!=null)
                    {
                        HotPropertyManager.AddFurniture(furnitureInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Forces the next Init to request data again and unwires the listeners. The cached record
        /// is kept until the role id differs.
        /// </summary>
        public static void ReLogining()
        {
            inited = false;
            Reset();
        }

        /// <summary>
        /// Runs each second until the coin reaches the cap, then fires OnCoinFull once and
        /// unregisters itself. Paths that reset the coin base add it back.
        /// </summary>
        public static void SecondsTick()
        {
            if(!isFull && GetCoinMax() <= GetCoinValue())
            {
                isFull = true;
                if (OnCoinFull != null) OnCoinFull();
                Tick.RemoveSecondsInvoke(SecondsTick);
            }
        }

        /// <summary>
        /// Undoes the wiring from InitListen and clears inited; the data in the record is not
        /// cleared.
        /// </summary>
        public static void Reset()
        {
            inited = false;
            SocketConnection.RemoveCommandListener("c2237", OnGetFurniturePush);
            SocketConnection.RemoveCommandListener("c2238", OnDeleteFurniturePush);
            HeroManager.OnHeroRemoveEvent -= OnHeroRemoveEvent;
            Tick.RemoveSecondsInvoke(SecondsTick);
        }

        /// <summary>
        /// Number of unlocked rooms. It is taken from the history level, so rooms are not lost when
        /// the score falls.
        /// </summary>
        public static int GetRoomCount(HomeworldInfo info)
        {
            int level = GetHistoryLevel(info);
            return (int)HomeworldDefined.GetInstance().GetLevelDefine(level).roomNum;
        }

        static void DispatchInit()
        {
            if (OnInit != null) OnInit();
        }
        #region 分数与房间数量

        /// <summary>
        /// Raises the stored highest level to the level of the current score and returns it; it
        /// never lowers it. Example: stored 3 and current score at level 4 stores 4. If the score
        /// later drops to level 2, 4 is still returned.
        /// </summary>
        public static int GetHistoryLevel(HomeworldInfo info)
        {
            if((int)info.histroyLevel<GetRoomLevel(info))
            {
                info.histroyLevel = (uint)GetRoomLevel(info);
            }
            return (int)info.histroyLevel;
        }

        public static int GetRoomLevel(HomeworldInfo homeworldInfo)
        {
            return HomeworldDefined.GetInstance().GetCurLevelDefine(GetAllScore(homeworldInfo)).level;
        }

        /// <summary>
        /// Sums the flourish of every piece placed in a room; unplaced furniture counts nothing.
        /// level is 1-based, so level 1 reads levelDefs[0].
        /// </summary>
        public static int GetAllScore(HomeworldInfo homweWorldInfo)
        {
            int sum = 0;
            for (int i = 0; i < homweWorldInfo._AllRooms.Count;i++ )
            {
                var room = homweWorldInfo._AllRooms[i];
                for(int j = 0; j < room.Furniture.Count;j++)
                {
                    var furniture = room.Furniture[j];
                    sum += (int)furniture.Def.levelDefs[(int)furniture.level - 1].flourish;
                }
            }
            return sum;
        }

        /// <summary>
        /// Flourish of one room. With withOutEx set, Ex-type pieces are left out, which is the
        /// score CheckRoomTypeEx tests. It goes through GetRoom, so roomIdx must be positive, and
        /// an unknown index creates an empty room that scores 0.
        /// </summary>
        public static int GetRoomScore(HomeworldInfo info, uint roomIdx, bool withOutEx = false)
        {
            int sum = 0;
            HomeworldRoomInfo room = GetRoom((int)roomIdx, info);
            for (int i = 0; i < room.Furniture.Count; i++)
            {
                HomeworldFurnitureInfo furniture = room.Furniture[i];
                if (!withOutEx || furniture.Def.type != FurnitureType.Ex)
                    sum += (int)furniture.Def.levelDefs[(int)furniture.level - 1].flourish;
            }
            return sum;
        }
        #endregion
        #region 家装相关

        /// <summary>
        /// Appends to the caller's list, without clearing it first, every owned piece whose
        /// definition type equals index.
        /// </summary>
        public static void GetFurnitureByType(int index, List<HomeworldFurnitureInfo> infos)
        {
            var info = GetSelfInfo();
            foreach(var item in info._AllFurnitureInfos)
            {
                if(HomeworldDefined.GetInstance().GetFurnitureDef(item.id).type == index)
                {
                    infos.Add(item);
                }
            }
        }

        /// <summary>
        /// Asks for the full homeworld state. The reply replaces the rooms, the owned furniture and
        /// the collected ids in the record.
        /// </summary>
        public static void ReqInit()
        {
            Action<SpRpcResult> _callback = null;
            _callback = (SpRpcResult result) => 
                {
                    HomeworldInfo info = GetSelfInfo();
                    inited = true;
                    info._AllRooms.Clear();
                    info._AllFurnitureInfos.Clear();
                    info._furnAtlasUnlock.Clear();
                    // Furniture is parsed before rooms because HomeworldRoomInfo.ToFromProto finds
                    // room contents through GetFurnitureInfo. Entries without a definition are
                    // dropped.
                    if (result.Data["FurnitureList"] != null)
                    {
                        foreach (var item in result.Data["FurnitureList"].ToSpObjectArray())
                        {
                            var furnitureInfo = HomeworldFurnitureInfo.ToFromProto(item);
                            if (furnitureInfo.Def != null)
                            {
                                info._AllFurnitureInfos.Add(furnitureInfo);
                                if(!info._furnAtlasUnlock.Contains(furnitureInfo.id))
                                {
                                    info._furnAtlasUnlock.Add(furnitureInfo.id);
                                }
                            }
                        }
                    }
                    if (result.Data["RoomList"] != null)
                    {
                        foreach (var item in result.Data["RoomList"].ToSpObjectArray())
                        {
                            var roomInfo = HomeworldRoomInfo.ToFromProto(item, info);
                            info._AllRooms.Add(roomInfo);
                        }
                    }
                    // Adds more collected ids to the unlock list. A parse failure here is logged,
                    // and the rest of the reply is still applied.
                    if (result.Data["GettedFurniture"] != null)
                    {
                        try
                        {
                            var ids = result.Data["GettedFurniture"].ToUintList();
                            if(ids!=null)
                            {
                                foreach(var id in ids)
                                {
                                    if(!info._furnAtlasUnlock.Contains(id))
                                    {
                                        info._furnAtlasUnlock.Add(id);
                                    }
                                }
                            }
                        }
                        catch(Exception e)
                        {
                            Debug.Log(e);
                        }
                    }

                    // Highest level reached, defaulting to 1 when absent. GetHistoryLevel raises
                    // it later if the placed furniture already scores higher.
                    if (result.Data["TopLevel"] != null)
                    {
                        info.histroyLevel = result.Data["TopLevel"].AsUint();
                    }
                    else
                    {
                        info.histroyLevel = 1;
                    }

                    // The coin base is applied last and OnInit raised after it, so listeners see a
                    // complete record.
                    TempCoinChangeFormProto(result.Data);

                    DispatchInit();
                };
            // Sent only while gacha is open; otherwise no reply comes and inited stays false.
            if (LevelOpenVerify.IsOpen(FuncFixedId.gacha, false))
                SocketConnection.SendAsyncDiscRetry("c4264", null, _callback);
        }
        #endregion
        #region 挂机瓶相关

        /// <summary>
        /// Applies the coin base carried in many replies. LastTime sets both the raw value and its
        /// server-local DateTime, HomeCoin sets the banked amount, and absent fields are left
        /// unchanged. The tick is restarted because the new base may be below the cap.
        /// </summary>
        public static void TempCoinChangeFormProto(SpObject obj)
        {
            HomeworldInfo info = GetSelfInfo();
            if (obj["LastTime"] != null)
            {
                info.lastTime = obj["LastTime"].AsLong();
                info.lastDateTime = TimeUtil.ToServerLocalDateTime(obj["LastTime"].AsLong());
            }
            if (obj["HomeCoin"] != null)
            {
                info.HomeCoin = obj["HomeCoin"].AsInt();
            }
            isFull = false;
            Tick.RemoveSecondsInvoke(SecondsTick);
            Tick.AddSecondsInvoke(SecondsTick);
        }

        public static void DispatchGetCoin()
        {
            if (OnGetCoin != null) OnGetCoin();
        }

        /// <summary>
        /// Collects the idle coin; the reply's LastTime becomes the new start time.
        /// </summary>
        public static void ReqGetCoin()
        {
            HomeworldInfo info = GetSelfInfo();
            Action<SpRpcResult> _callback = null;
            _callback = (SpRpcResult result) =>
                {
                    long curTimeTick =0;
                    if (result.Data["LastTime"] != null)
                    {
                        curTimeTick = result.Data["LastTime"].AsLong();
                    }
                    GetCoin(curTimeTick);
                };
            SocketConnection.SendAsyncDiscRetry("c4265", null, _callback);

        }

        /// <summary>
        /// A lastTime of 0, as when the field is missing from the reply, keeps the old start time.
        /// Banked coin is zeroed either way, so the shown value restarts from the whole steps since
        /// that time.
        /// </summary>
        public static void GetCoin(long lastTime)
        {
            HomeworldInfo info = GetSelfInfo();
            if (lastTime != 0)
            {
                info.lastTime = lastTime;
                info.lastDateTime = TimeUtil.ToServerLocalDateTime(lastTime);
            }
            isFull = false;
            info.HomeCoin = 0;
            Tick.RemoveSecondsInvoke(SecondsTick);
            Tick.AddSecondsInvoke(SecondsTick);
            DispatchGetCoin();
        }
        #endregion

        #region 放置英雄

        static void DispatchSetHeroback()
        {
            if (OnSetHeroBack != null)
                OnSetHeroBack();
        }
        /// <summary>
        /// Places heroUid in roomIdx or, with remove, clears the hero of roomIdx. The origin room
        /// is found before sending, from the hero each room reports, which may be a showHeroInfo
        /// rather than an owned hero.
        /// </summary>
        public static void ReqSetHero(uint heroUid, int roomIdx, bool remove)
        {
            HomeworldInfo info = GetSelfInfo();
            HomeworldRoomInfo roomInfo = GetRoom(roomIdx, info);
            HomeworldRoomInfo originRoom = GetAllRoom().Find(p => p.hero != null && p.hero.uid == heroUid);
            Action<SpRpcResult> _callback = null;
            SpTable tabls = new SpTable(new object[]{
                    "Type",remove?2:1,
                    "Hero",heroUid,
                    "RoomId",roomIdx
                });

            _callback = (SpRpcResult result) =>
                {
                    if (remove)
                    {
                        info._HeroRoomDic.Remove(roomInfo.heroUid);
                        roomInfo.heroUid = 0;
                    }
                    else
                    {
                        // The hero moves from another room, so the target's previous hero, if any,
                        // goes to the origin room and the two swap. Example: with A in room 1 and
                        // B in room 2, placing A in room 2 leaves B in room 1 and A in room 2.
                        if(originRoom!=null)
                        {
                            if(roomInfo.heroUid!=0)
                            {
                                info._HeroRoomDic[roomInfo.heroUid] = originRoom;
                            }
                            originRoom.heroUid = roomInfo.heroUid;
                            
                        }
                        else
                        {
                            // The hero came from no room, so the target's previous hero is left
                            // without a room.
                            if(roomInfo.heroUid != 0)
                            {
                                info._HeroRoomDic.Remove(roomInfo.heroUid);
                            }
                        }
                        // In every placing case the hero ends mapped to the target room.
                        info._HeroRoomDic[heroUid] = roomInfo;
                        roomInfo.heroUid = heroUid;
                        
                    }
                    DispatchSetHeroback();
                };
            SocketConnection.SendAsyncDiscRetry("c4266", tabls, _callback);
        }

        #endregion

        #region 放置家具
        public static void DispatchSetFurniture(uint furnitureUid, int roomidx, int type)
        {
            if (OnSetFurniture != null)
                OnSetFurniture(furnitureUid, roomidx, type);
        }

        /// <summary>
        /// Places a piece in roomIdx or, with remove, takes it out of its current room. Placing a
        /// piece where it already is only logs an error, and the request is still sent.
        /// </summary>
        public static void ReqSetFurniture(uint furnitureUid, int roomIdx, bool remove = false)
        {
            HomeworldFurnitureInfo furnitureInfo = GetFurnitureInfo(furnitureUid);
            if(furnitureInfo.roomIdx == roomIdx && !remove)
            {
                Debugger.LogError("已经设置");
            }
            Action<SpRpcResult> _callback = null;
            SpTable tabls = new SpTable(new object[]{
                    "Type",remove?2:1,
                    "Uid",furnitureUid,
                    "RoomId",roomIdx
                });

            _callback = (SpRpcResult result) =>
                {
                    HomeworldInfo info = GetSelfInfo();
                    HomeworldRoomInfo targetRoom = GetRoom(roomIdx, info);
                    if(remove)
                    {
                        HomeworldRoomInfo originRoom = GetRoom(furnitureInfo.roomIdx, info);
                        furnitureInfo.roomIdx = -1;
                        originRoom.Furniture.Remove(furnitureInfo);
                        CheckRoomTypeEx(originRoom);
                    }
                    else
                    {
                        // A room holds at most one piece of each type, so placing first looks for
                        // a piece of the same type to displace.
                        var sameType = targetRoom.Furniture.Find(p => p.Def.type == furnitureInfo.Def.type);
                        if(sameType!=null && furnitureInfo.roomIdx !=-1)
                        {
                            //交互
                            HomeworldRoomInfo originRoom = GetRoom(furnitureInfo.roomIdx, info);
                            targetRoom.Furniture.Remove(sameType);
                            targetRoom.Furniture.Add(furnitureInfo);
                            originRoom.Furniture.Remove(furnitureInfo);
                            originRoom.Furniture.Add(sameType);
                            // This must run before the next line, which overwrites the old room
                            // index copied here.
                            sameType.roomIdx = furnitureInfo.roomIdx;
                            furnitureInfo.roomIdx = roomIdx;
                            CheckRoomTypeEx(originRoom);
                            CheckRoomTypeEx(targetRoom);
                        }
                        else if(sameType!=null && furnitureInfo.roomIdx ==-1)
                        {
                            //这直接放
                            sameType.roomIdx = -1;
                            // The placed piece came from storage, so the displaced piece goes back
                            // to storage with roomIdx -1.
                            furnitureInfo.roomIdx = roomIdx;
                            targetRoom.Furniture.Remove(sameType);
                            targetRoom.Furniture.Add(furnitureInfo);
                            CheckRoomTypeEx(targetRoom);
                        }
                        else if(sameType == null && furnitureInfo.roomIdx != -1)
                        {
                            // No clash, so this is a plain move. Both rooms are re-checked, since
                            // the origin lost score.
                            HomeworldRoomInfo originRoom = GetRoom(furnitureInfo.roomIdx, info);
                            originRoom.Furniture.Remove(furnitureInfo);
                            targetRoom.Furniture.Add(furnitureInfo);
                            furnitureInfo.roomIdx = roomIdx;
                            CheckRoomTypeEx(originRoom);
                            CheckRoomTypeEx(targetRoom);
                        }
                        else if(sameType == null && furnitureInfo.roomIdx == -1)
                        {
                            targetRoom.Furniture.Add(furnitureInfo);
                            furnitureInfo.roomIdx = roomIdx;
                            CheckRoomTypeEx(targetRoom);
                        }
                        else
                        {
                            Debugger.LogError("没有考虑到的情况");
                        }
                    }

                    // Placing changes score and so the rate; the reply carries the new coin base.
                    TempCoinChangeFormProto(result.Data);
                    DispatchSetFurniture(furnitureUid, roomIdx, furnitureInfo.Def.type);
                };
            SocketConnection.SendAsyncDiscRetry("c4267", tabls, _callback);
        }
        #endregion
        #region 家具升级

        static void DispatchFurnitureLevelUp(uint uid)
        {
            if (OnFurnitureLevelUp != null) OnFurnitureLevelUp(uid);
        }

        /// <summary>
        /// Raises a piece by level steps, 1 by default. Coin is banked at the old rate before the
        /// level rises, because the higher flourish changes GetRatio.
        /// </summary>
        public static void ReqLeveLUpFurnitrue(uint furnitureUid, int level = 1)
        {
            HomeworldInfo info = GetSelfInfo();
            var table = new SpTable(new object[]{
                "Uid",furnitureUid,
                "Level",level
            });
            Action<SpRpcResult> _callback = null;
            _callback = (SpRpcResult result) =>
                {
                    HomeworldFurnitureInfo furnitureInfo = GetFurnitureInfo(furnitureUid);
                    RefreshHomeCoin();
                    furnitureInfo.level += (uint)level;
                    // Only placed pieces affect a room; a piece in storage has roomIdx -1.
                    if(furnitureInfo.roomIdx>0)
                    {
                        CheckRoomTypeEx(GetRoom(furnitureInfo.roomIdx, info));
                    }
                    DispatchFurnitureLevelUp(furnitureUid);
                };
            SocketConnection.SendAsyncDiscRetry("c4268", table, _callback);
        }
        #endregion
        #region 家具拆解

        static void DispatchFurnitureBreak(List<HomeworldFurnitureInfo> list)
        {
            if(OnFurnitureBreak!=null)
                OnFurnitureBreak(list);
        }

        /// <summary>
        /// Breaks down pieces, and entries with uid 0 are not sent. The reply updates the coin base
        /// and passes the caller's full list to OnFurnitureBreak; the pieces are not removed from
        /// local lists here.
        /// </summary>
        public static void ReqBreakFurniture(List<HomeworldFurnitureInfo> list)
        {
            List<uint> uidList = new List<uint>();
            foreach(var item in list)
            {
                if(item.uid!=0)
                {
                    uidList.Add(item.uid);
                }
            }
            Action<SpRpcResult> _callback = null;
            var table = new SpTable(new object[]{
                "Uid",new SpList<uint>(uidList)
            });

            _callback = (SpRpcResult result) =>
                {
                    TempCoinChangeFormProto(result.Data);
                    DispatchFurnitureBreak(list);
                };
            SocketConnection.SendAsyncDiscRetry("c4269", table, _callback);
        }
        #endregion

        #region  移除特殊家具
        /// <summary>
        /// If the room's score without Ex pieces is below HotProjectDefined.house_unlockDecorate,
        /// every Ex piece goes back to storage and OnSpecialRemoveExFurniture fires once per piece
        /// with the room index. It is called after changes that can lower a room's score.
        /// </summary>
        public static void CheckRoomTypeEx(HomeworldRoomInfo room)
        {
            if (HomeworldManager.GetRoomScore(HomeworldManager.GetSelfInfo(), (uint)room.idx, true) < HotProjectDefined.house_unlockDecorate)
            {
                // Runs backwards so that RemoveAt does not skip entries.
                for (int i = room.Furniture.Count - 1; i >= 0; i--)
                {
                    if (room.Furniture[i].Def.type == FurnitureType.Ex)
                    {
                        room.Furniture[i].roomIdx = -1;
                        room.Furniture.RemoveAt(i);
                        if (OnSpecialRemoveExFurniture != null) OnSpecialRemoveExFurniture(room.idx);
                    }
                }
            }

        }

        #endregion

        #region 锁定拆解
        public static void DispatchFurnitureLock(uint uid, bool isLock)
        {
            if (OnfurnitureLock != null) OnfurnitureLock(uid, isLock);
        }

        /// <summary>
        /// isUnLock false locks and true unlocks. The call is refused with an error log unless the
        /// piece is in the opposite state, which means isLock must equal isUnLock.
        /// </summary>
        public static void ReqLockFurniture(uint furnitureUid, bool isUnLock = false)
        {
            HomeworldFurnitureInfo info = GetFurnitureInfo(furnitureUid);
            if (info.isLock != isUnLock)
            {
                Qingame.Utils.Debugger.LogError("调用前验证");
                return;
            }
            var table = new SpTable(new object[]{
                "Uid",furnitureUid,
                "Type",isUnLock ?2 : 1
            });
            Action<SpRpcResult> _callback = null;
            _callback = (SpRpcResult result) =>
                {
                    // Updates the piece object fetched before the request was sent.
                    info.isLock = !isUnLock;
                    DispatchFurnitureLock(furnitureUid, info.isLock);
                };
            SocketConnection.SendAsyncDiscRetry("c4270", table, _callback);
        }
        #endregion

        #region 归还家具

        public static void DispatchFurnitureFallback(uint uid)
        {
            if (OnfurnitureFallback != null) OnfurnitureFallback(uid);
        }

        /// <summary>
        /// On reply the piece, if it is still known, drops back to level 1.
        /// </summary>
        public static void ReqFallbackFurniture(uint furnitureUid)
        {
            var table = new SpTable(new object[]{
                "Uid",furnitureUid
            });
            Action<SpRpcResult> _callback = null;
            _callback = (SpRpcResult result) =>
                {
                    HomeworldFurnitureInfo info = GetFurnitureInfo(furnitureUid);
                    if (info != null)
                    {
                        info.level = 1;
                    }
                    DispatchFurnitureFallback(furnitureUid);
                };
            SocketConnection.SendAsyncDiscRetry("c4271", table, _callback);
        }
        #endregion
        #region 家具品级提升
        public static void DispatchFurnitureMergeUp(uint uid)
        {
            if (OnfurnitureMergeUp != null) OnfurnitureMergeUp(uid);
        }

        /// <summary>
        /// Merges the pieces in elementsUid into mainUid, which becomes the nextQualityId of its
        /// current level definition and restarts at level 1.
        /// </summary>
        public static void ReqMergeUpFurniture(uint mainUid, uint[] elementsUid)
        {
            List<uint> elementList = new List<uint>();
            elementList.AddRange(elementsUid);

            var table = new SpTable(new object[]{
                "Uid",mainUid,
                "CostUid",new SpList<uint>(elementList)
            });
            Action<SpRpcResult> _callback = null;
            _callback = (SpRpcResult result) =>
                {
                    HomeworldFurnitureInfo info = GetFurnitureInfo(mainUid);
                    // Merging changes flourish and so the rate: coins earned so far are frozen first.
                    RefreshHomeCoin();
                    // Read before level is reset, since the next id comes from the current level's
                    // entry.
                    uint nextQuality = info.Def.levelDefs[(int)info.level - 1].nextQualityId;
                    info.id = nextQuality;
                    info.level = 1;
                    DispatchFurnitureMergeUp(mainUid);
                };
            SocketConnection.SendAsyncDiscRetry("c4350", table, _callback);
        }
        #endregion
        #region 昵称更改
        public static void DispatchChangeRoomName(string name, uint roomIdx)
        {
            if (OnChangeRoomName != null) OnChangeRoomName(name, roomIdx);
        }

        /// <summary>
        /// The new name is stored through GetRoom, so a room missing locally is created with that
        /// name.
        /// </summary>
        public static void ReqChangeRoomName(string name, uint roomIdx)
        {
            var table = new SpTable(new object[]{
                "Id",roomIdx,
                "Name",name
            });
            Action<SpRpcResult> _callback = null;
            _callback = (SpRpcResult sp) =>
                {
                    HomeworldInfo info = GetSelfInfo();
                    GetRoom((int)roomIdx, info).nickName = name;
                    DispatchChangeRoomName(name, roomIdx);
                };
            SocketConnection.SendAsyncDiscRetry("c4389", table, _callback);
        }
        #endregion


    }

    #region 数据结构

    /// <summary>
    /// One room: its index, placed hero and furniture. Index 0 and below never name a room, because
    /// GetRoom returns null for them.
    /// </summary>
    public class HomeworldRoomInfo
    {
        public int idx;

        /// <summary>
        /// 0 means no hero.
        /// </summary>
        public uint heroUid;
        public HeroInfo showHeroInfo;//展示用的英雄信息

        public string nickName;

        /// <summary>
        /// Returns showHeroInfo when it is set, otherwise looks up the owned hero by heroUid.
        /// </summary>
        public HeroInfo hero
        {
            get
            {
                if (showHeroInfo != null)
                    return showHeroInfo;
                return HeroManager.GetInfoByUid(heroUid);
            }
        }

        /// <summary>
        /// Uses nickName, or, when that is null or empty, a localised default that inserts idx.
        /// </summary>
        public string Name
        {
            get
            {
                if(string.IsNullOrEmpty(nickName))
                {
                    return string.Format(LangDefined.GetText("房间{0}"),idx);
                }
                else
                {
                    return nickName;
                }
            }
        }

        /// <summary>
        /// Builds a room from a server entry and registers its hero in the hero-to-room map of
        /// userInfo. Furniture is resolved through GetFurnitureInfo on the current role's record,
        /// so owned furniture must already be loaded. Unknown uids are logged and skipped, and
        /// found pieces get this room's index.
        /// </summary>
        public static HomeworldRoomInfo ToFromProto(SpObject obj, HomeworldInfo userInfo)
        {
            HomeworldRoomInfo info = new HomeworldRoomInfo();
            info.idx = obj["Id"].AsInt();
            if(obj["Hero"]!=null)
            {
                info.heroUid = obj["Hero"].AsUint();
                userInfo._HeroRoomDic[info.heroUid] = info;
            }
            if(obj["FurnitureList"]!=null)
            {
                var furnitureArray = obj["FurnitureList"].ToSpObjectArray();
                if(furnitureArray!=null)
                {
                    for(int i=0;i<furnitureArray.Length;i++)
                    {
                        if (furnitureArray[i]["Uid"] != null)
                        {
                            var furniture = HomeworldManager.GetFurnitureInfo(furnitureArray[i]["Uid"].AsUint());
                            if (furniture == null)
                            {
                                Debugger.Log("该家具不存在+"+ furnitureArray[i]["Uid"].AsUint());
                                continue;
                            }
                            furniture.roomIdx = info.idx;
                            info.Furniture.Add(furniture);
                        }
                    }
                }
            }
            if(obj["Name"]!=null)
            {
                info.nickName = obj["Name"].AsString();
            }
            return info;
        }
        public bool isSelf = true;
        /// <summary>
        /// Holds the same HomeworldFurnitureInfo objects as the owned list, so a change through
        /// either list shows in both.
        /// </summary>
        public List<HomeworldFurnitureInfo> Furniture = new List<HomeworldFurnitureInfo>();

    }

    /// <summary>
    /// One owned piece. roomIdx -1 means in storage, and level is 1-based, indexing Def.levelDefs
    /// at level - 1.
    /// </summary>
    public class HomeworldFurnitureInfo
    {
        public uint id;
        public uint uid;
        public uint quaility;
        public int roomIdx = -1;
        public uint level = 1;

        public bool isLock = false;

        /// <summary>
        /// Looked up from id on every read, so it follows id changes made by merging. It can be
        /// null for an unknown id.
        /// </summary>
        public HomeworldFurnitureDefintion Def { get { return HomeworldDefined.GetInstance().GetFurnitureDef(id); } }

        /// <summary>
        /// IsLock is read as a flag: any value present means locked. The piece starts unplaced, and
        /// room parsing sets its roomIdx.
        /// </summary>
        public static HomeworldFurnitureInfo ToFromProto(SpObject obj)
        {
            return new HomeworldFurnitureInfo()
            {
                uid = obj["Uid"].AsUint(),
                id = obj["Id"].AsUint(),
                roomIdx= -1,
                level = obj["Level"].AsUint(),
                isLock = obj["IsLock"]!=null,
            };
        }
    }

    #endregion
}
