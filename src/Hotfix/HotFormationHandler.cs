/*
 * Keeps the client's battle formations in step with the server, and fetches opponents' defence
 * lineups and saved formation snapshots. Static methods stand in for FormationHandler members, and
 * they reach into its private list `_formations` and its Dispatch methods through ClassPrivateTool
 * reflection. A save sends the new lineup, then diffs it by uid against the cached formation to
 * update each hero's and pet's team tags. Pet events remove pets from cached formations. A ticked
 * refresh re-fetches the PeakDuel formation, is throttled by server time, and notifies subscribers
 * through static delegates that all callers share.
 */
using Qingame;
using Qingame.Sproto;
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.App.Util;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Methods tagged ReplaceFunction take the place of the FormationHandler methods they match,
    /// and receive that handler instance as their first parameter.
    /// </summary>
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.App.Fight.FormationHandler))]
    public class HotFormationHandler
    {
        /// <summary>
        /// Handles to the FormationHandler implementations being replaced. Their Invoke runs that
        /// underlying logic, as Initialize and GetFightPower do when they wrap it.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Initialize;
        private static wxb.Hotfix __Hotfix_GetFightPower_0;
        private static wxb.Hotfix __Hotfix_RequestOpponentDefenseInfo_1;
        private static wxb.Hotfix __Hotfix_RequestOpponentDefenseInfo_0;
        private static wxb.Hotfix __Hotfix_RequestFormationMirror;

        /// <summary> 监听布阵 Fight 页面数据初始化
        /// </summary>
        static public void AddFightGetFormation(System.Action action)
        {
            // The tick is removed before being added again, so repeated subscriptions never
            // register FightGetFormationInvoke twice. The null check only fails when a null action
            // is added to an empty delegate.
            _onFightGetFormation += action;
            if (_onFightGetFormation != null)
            {
                Qingame.Utils.Tick.RemoveSecondsInvoke(FightGetFormationInvoke);
                Qingame.Utils.Tick.AddSecondsInvoke(FightGetFormationInvoke);
            }
        }
        /// <summary>
        /// 实时布阵刷新
        /// </summary>
        static void FightGetFormationInvoke()
        {
            // This is measured from the last dispatch or refresh. Because `_onFightGetTime` starts
            // at DateTime.MinValue, a tick before any dispatch sees a huge gap and refreshes at
            // once.
            double realtime = (TimeManager.GetServerLocalDateTime() - _onFightGetTime).TotalSeconds;
            // With a 200-second gate, a dispatch at t=0 lets the tick refresh at t=200 or later.
            // UpdateStrongestFormationFight then applies its own 2 to 4 minute throttle, so it may
            // still return early.
            if (realtime >= 200)
            {
                HotFormationHandler.UpdateStrongestFormationFight();
                // The stamp is set straight away, not when the reply arrives, so the next 200
                // seconds of ticks do nothing even if the request is still pending.
                _onFightGetTime = TimeManager.GetServerLocalDateTime();
            }
        }
        /// <summary> 移除监听布阵 Fight 页面数据初始化
        /// </summary>
        static public void RemoveFightGetFormation(System.Action action)
        {
            // The tick is only unregistered once the last subscriber has gone, so other listeners
            // keep the periodic refresh alive.
            _onFightGetFormation -= action;
            if (_onFightGetFormation == null)
            {
                Qingame.Utils.Tick.RemoveSecondsInvoke(FightGetFormationInvoke);
            }
        }

        /// <summary>
        /// Server-local time of the last formation dispatch or refresh. FightGetFormationInvoke
        /// reads it to decide when to refresh again.
        /// </summary>
        static DateTime _onFightGetTime = DateTime.MinValue;
        /// <summary> 布阵 Fight 页面数据初始化
        /// </summary>
        static void DispatchFightGetFormation()
        {
            // The timestamp is reset before listeners run, so every dispatch, including those from
            // Initialize and from the refresh reply, restarts the 200-second window.
            _onFightGetTime = TimeManager.GetServerLocalDateTime();
            if (_onFightGetFormation != null)
            {
                _onFightGetFormation.Invoke();
            }
        }
        /// <summary>
        /// Multicast listeners for formation data being (re)initialised.
        /// Add/RemoveFightGetFormation manage this list, and it also decides whether the tick stays
        /// registered.
        /// </summary>
        private static System.Action _onFightGetFormation = null;
        [wxb.ReplaceFunction]
        private static void Initialize(FormationHandler handler, SpRpcResult result)
        {
            // The cached strongest power is cleared before the base initialisation runs on the
            // server result.
            strongestPower = 0;

            __Hotfix_Initialize.Invoke(handler, result);

            // Each pet listener is removed before being added, so calling Initialize again keeps a
            // single subscription per event instead of stacking handlers.
            Dalnoro.Utils.HotfixEventUtil.RemoveEventListener("NewPetDisloveEvent", NewPetDisloveEvent);
            Dalnoro.Utils.HotfixEventUtil.AddEventListener("NewPetDisloveEvent", NewPetDisloveEvent);
            Dalnoro.Utils.HotfixEventUtil.RemoveEventListener("NewPetDownLineEvent", NewPetDownLineEvent);
            Dalnoro.Utils.HotfixEventUtil.AddEventListener("NewPetDownLineEvent", NewPetDownLineEvent);
            // Subscribers hear about the fresh formation data only after the base initialisation
            // and the event hookup are done.
            DispatchFightGetFormation();
        }

        /// <summary>
        /// Unsubscribes the two pet listeners that Initialize registers. Call it when formation
        /// data is torn down, or the static handlers keep editing FightManager.formationHandler.
        /// </summary>
        public static void RemoveEvent()
        {
            Dalnoro.Utils.HotfixEventUtil.RemoveEventListener("NewPetDisloveEvent", NewPetDisloveEvent);
            Dalnoro.Utils.HotfixEventUtil.RemoveEventListener("NewPetDownLineEvent", NewPetDownLineEvent);
        }

        /// <summary>
        /// Expects a List&lt;uint&gt; of pet uids. Any other payload, or an empty list, is ignored.
        /// Every cached formation in `_formations` is scanned, and each pet entry whose uid is in
        /// the list is removed.
        /// </summary>
        private static void NewPetDownLineEvent(object o)
        {
            if (o != null && (o is List<uint>))
            {
                List<uint> tempId = o as List<uint>;
                if (tempId != null && tempId.Count > 0)
                {
                    List<FightSettingInfo> tempAllData = ClassPrivateTool.GetPrivateField(FightManager.formationHandler, "_formations") as List<FightSettingInfo>;
                    if (tempAllData != null && tempAllData.Count > 0)
                    {
                        for (int i = 0; i < tempAllData.Count; i++)
                        {
                            FightSettingInfo tempData = tempAllData[i];
                            if (tempData.petList.Count > 0)
                            {
                                for (int index = 0; index < tempData.petList.Count; index++)
                                {
                                    FightPositionInfo item = tempData.petList[index];
                                    for (int j = 0; j < tempId.Count; j++)
                                    {
                                        if (item.uid == tempId[j]) {
                                            // RemoveAt shifts later entries down, so `index--`
                                            // makes the next pass re-check the same slot. Without
                                            // it the entry after a removed pet would be skipped.
                                            // The break is needed because this item is already
                                            // gone.
                                            tempData.petList.RemoveAt(index);
                                            index--;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expects the PetNewInfo of a pet being dissolved. Only the formations listed in the pet's
        /// own `team` types are visited, not every cached formation. The pet's `team` list itself
        /// is left unchanged.
        /// </summary>
        private static void NewPetDisloveEvent(object o)
        {
            if (o != null && o is PetNewInfo)
            {
                PetNewInfo info = o as PetNewInfo;
                if (info == null || info.team == null)
                {
                    return;
                }
                for (int i = 0; i < info.team.Count; i++)
                {
                    // A team type with no cached formation is skipped rather than treated as an
                    // error.
                    FightSettingInfo setting = FightManager.formationHandler.GetFormation((int)info.team[i]);
                    if (setting == null)
                    {
                        continue;
                    }
                    // Find returns only the first entry with this uid, so a formation holding the
                    // same pet twice keeps the later copies.
                    FightPositionInfo tempList = setting.petList.Find(p => { return p.uid == info.uid; });
                    if (tempList != null)
                    {
                        setting.petList.Remove(tempList);
                    }
                }
            }
        }

        [wxb.ReplaceFunction]
        private static void RemoveHeroFromAllTeam(FormationHandler handler, HeroInfo info)
        {
            if (info == null || info.team == null)
            {
                return;
            }
            for (int i = 0; i < info.team.Count; i++)
            {
                FightSettingInfo setting = handler.GetFormation((int)info.team[i]);
                if (setting != null)
                {
                    FightPositionInfo tempList = setting.list.Find((FightPositionInfo p) => { return p.uid == info.uid; });
                    if (tempList != null)
                    {
                        setting.list.Remove(tempList);
                    }
                }
            }
        }

        [wxb.ReplaceFunction]
        public static void SaveFormation(FormationHandler handler, FightSettingInfo data)
        {
            SpObject heroObj = new SpObject();
            for (int i = 0; i < data.list.Count; i++)
            {
                FightPositionInfo item = data.list[i];
                if (item != null)
                {
                    heroObj.Insert(i, new SpTable(new object[]
                    {
                        "CellIndex", item.cellIndex,
                        "UnitId", item.unitId,
                        "Uid", item.uid
                    }));
                }
            }
            SpObject petObj = new SpObject();
            for (int i = 0; i < data.petList.Count; i++)
            {
                FightPositionInfo item = data.petList[i];
                if (item != null)
                {
                    if (Dalnoro.App.PetNewManager.GetPetInfoByUid(item.uid) != null)
                    {
                        petObj.Insert(i, new SpTable(new object[]
                        {
                            "CellIndex", item.cellIndex,
                            "Id", item.unitId,
                            "Uid", item.uid
                        }));
                    }
                }

            }
            // ReqSaveFormation does the network call and the cache update. This method only builds
            // the payloads.
            ReqSaveFormation(handler, data, heroObj, petObj);
        }

        [wxb.ReplaceFunction]
        private static void ReqSaveFormation(FormationHandler handler, FightSettingInfo data, SpObject obj, SpObject petObj)
        {
            // The pending formation goes into the handler's private `_data` before the request is
            // sent.
            ClassPrivateTool.SetPrivateField(handler, "_data", data);
            Dalnoro.App.Net.SocketConnection.SendAsync(
                "c3508",
                new SpTable(new object[]
                {
                    "HeroList", obj,
                    "PetList", petObj,
                    "Type", data.fightWayType
                }),
                sp =>
                {
                    // The reply is handled in one of two ways. If this fightWayType is new to the
                    // cache, the formation is added whole. If it exists, only the uids that
                    // changed have their team tags updated.
                    FightSettingInfo info = handler.GetFormation(data.fightWayType);
                    if (info == null)
                    {
                        List<FightSettingInfo> tempAllData = ClassPrivateTool.GetPrivateField(handler, "_formations") as List<FightSettingInfo>;
                        // The list is changed in place, and SetPrivateField then writes back the
                        // same reference. The submitted `data` object itself becomes the cached
                        // formation.
                        tempAllData.Add(data);
                        ClassPrivateTool.SetPrivateField(handler, "_formations", tempAllData);
                        info = data;
                        ClassPrivateTool.CallPrivateMethod(handler, "SetHeroAddTeam", data.list, data.fightWayType);
                        SetPetAddTeam(data.petList, data.fightWayType);
                    }
                    else
                    {
                        // Old entries missing from the new lineup go into `oldInfo`, and matched
                        // entries are taken out of `newInfo`, which leaves only new arrivals.
                        // Example: old uids {1,2,3} and new {2,3,4} give oldInfo [1] and newInfo
                        // [4], so only those two have their team tags changed.
                        List<FightPositionInfo> oldInfo = new List<FightPositionInfo>();
                        List<FightPositionInfo> newInfo = new List<FightPositionInfo>();
                        newInfo.AddRange(data.list);
                        for (int i = 0; i < info.list.Count; i++)
                        {
                            int index = newInfo.FindIndex(p => { return p.uid == info.list[i].uid; });
                            if (index == -1)
                            {
                                oldInfo.Add(info.list[i]);
                            }
                            else
                            {
                                // Taking out a matched entry means each new entry pairs with at
                                // most one old entry, so duplicate uids are counted one for one.
                                newInfo.RemoveAt(index);
                            }
                        }

                        // The same uid diff as for heroes, run on the pet lineup.
                        List<FightPositionInfo> oldPetInfo = new List<FightPositionInfo>();
                        List<FightPositionInfo> newPetInfo = new List<FightPositionInfo>();
                        newPetInfo.AddRange(data.petList);
                        for (int i = 0; i < info.petList.Count; i++)
                        {
                            int index = newPetInfo.FindIndex(p => { return p.uid == info.petList[i].uid; });
                            if (index == -1)
                            {
                                oldPetInfo.Add(info.petList[i]);
                            }
                            else
                            {
                                newPetInfo.RemoveAt(index);
                            }
                        }
                        // Departed members lose this formation type from their team lists and
                        // arrivals gain it. Members kept in both lineups are not touched.
                        ClassPrivateTool.CallPrivateMethod(handler, "SetHeroRemoveTrem", oldInfo, data.fightWayType);
                        SetPetRemoveTrem(oldPetInfo, data.fightWayType);
                        SetPetAddTeam(newPetInfo, data.fightWayType);
                        ClassPrivateTool.CallPrivateMethod(handler, "SetHeroAddTeam", newInfo, data.fightWayType);
                        // The cached object's fields are overwritten, not replaced, so anything
                        // holding a reference to this FightSettingInfo sees the new lineup.
                        info.fightWayType = data.fightWayType;
                        info.list = data.list;
                        info.petList = data.petList;
                        info.techId = data.techId;
                    }
                    SpRpcResult result = null;
                    // The save listeners are dispatched with a null SpRpcResult, so they get no
                    // server data from this path.
                    ClassPrivateTool.CallPrivateMethod(handler, "DispatchFormationSave", result);
                }
            );
        }
        /// <summary>
        /// Adds formation `type` to each resolvable pet's team list, creating the list if it is
        /// null. IndexOf keeps a type from appearing twice. Null entries and unknown uids are
        /// skipped.
        /// </summary>
        private static void SetPetAddTeam(List<FightPositionInfo> list, int type)
        {
            if (list == null)
            {
                return;
            }
            for (int i = 0; i < list.Count; i++)
            {
                FightPositionInfo info = list[i];
                if (info != null)
                {
                    PetNewInfo tempPet = Dalnoro.App.PetNewManager.GetPetInfoByUid(info.uid);
                    if (tempPet != null)
                    {
                        if (tempPet.team == null)
                        {
                            tempPet.team = new List<int>();
                            tempPet.team.Add(type);
                        }
                        else
                        {
                            int index = tempPet.team.IndexOf(type);
                            if (index == -1)
                            {
                                tempPet.team.Add(type);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes formation `type` from each resolvable pet's team list. List.Remove drops only
        /// the first occurrence, and pets with no team list are skipped.
        /// </summary>
        private static void SetPetRemoveTrem(List<FightPositionInfo> list, int type)
        {
            if (list == null)
            {
                return;
            }
            for (int i = 0; i < list.Count; i++)
            {
                FightPositionInfo info = list[i];
                if (info != null)
                {
                    PetNewInfo tempPet = Dalnoro.App.PetNewManager.GetPetInfoByUid(info.uid);
                    if (tempPet != null && tempPet.team != null)
                    {
                        tempPet.team.Remove(type);
                    }
                }
            }
        }

        [wxb.ReplaceFunction("__Hotfix_GetFightPower_0")]
        private static int GetFightPower(FormationHandler handler, int fightWayType)
        {
            // Pet power for this formation is applied before the base power calculation and reset
            // afterwards, so the returned figure includes pets without leaving the adjustment in
            // place.
            NewPetCalculateUtil.CalPetPower(fightWayType);
            var count = __Hotfix_GetFightPower_0.Invoke(handler, fightWayType);
            NewPetCalculateUtil.ResetPower(fightWayType);
            // The value returned through the hotfix handle is unboxed to int, so the base
            // calculation has to yield an int.
            return (int)count;
        }

        // 即时 发送敌军 单一布阵玩法请求
        [wxb.ReplaceFunction("__Hotfix_RequestOpponentDefenseInfo_1")]
        public static void RequestOpponentDefenseInfo(FormationHandler handler, uint userId, string name, int fightWayType)
        {
            // Requests one formation type for one opponent. Each returned entry is parsed with the
            // requested fightWayType, not a type read from the entry.
            Dalnoro.App.Net.SocketConnection.SendDiscRetry(
                "c3107",
                new SpTable(new object[]
                {
                    "UserId", userId,
                    "Type", new SpList<int>(new int[] { fightWayType })
                }),
                p =>
                {
                    var data = p.Data.ToArray();
                    if (data != null)
                    {
                        foreach (var item in data)
                        {
                            OnOpponentDefenseInfoBackFromServer(handler, item, userId, name, fightWayType);
                        }
                    }
                    else
                    {
                        // An empty reply is reported through the handler's error dispatch, so the
                        // UI learns that no defence data came back.
                        ClassPrivateTool.CallPrivateMethod(handler, "DispatchPvpDefenceInfoBackError", userId);
                    }
                },
                p =>
                {
                    // In the error callback, only OtherOperationIsInProgress raises the error
                    // dispatch. Other error codes produce no dispatch from here.
                    if (p.Error == (int)Dalnoro.App.ErrorId.OtherOperationIsInProgress)
                    {
                        ClassPrivateTool.CallPrivateMethod(handler, "DispatchPvpDefenceInfoBackError", userId);
                    }
                });
        }

        /// <summary>
        /// 多请求布阵
        /// </summary>
        public static void RequestOpponentDefenseInfMulti(uint userId, string name, int[] fightWayTypes)
        {
            // Unlike the single-type request, this always uses the shared
            // FightManager.formationHandler instead of taking a handler argument.
            var handler = FightManager.formationHandler;
            Dalnoro.App.Net.SocketConnection.SendDiscRetry(
                "c3107",
                new SpTable(new object[]
                {
                    "UserId", userId,
                    "Type", new SpList<int>(fightWayTypes)
                }),
                p =>
                {
                    var data = p.Data.ToArray();
                    if (data != null)
                    {
                        List<ArenaDefenceInfo> infos = new List<ArenaDefenceInfo>();
                        foreach (var item in data)
                        {
                            // Each entry supplies its own Type, so replies line up with formation
                            // types in any order. Entries without a Type are dropped from both the
                            // per-entry dispatch and the collected list.
                            if (item["Type"] != null)
                            {
                                var idx = item["Type"].AsInt();
                                    // Every parsed entry is dispatched on its own through the
                                    // handler, and also gathered for the single combined callback
                                    // below.
                                    var info = OnOpponentDefenseInfoBackFromServer(handler, item, userId, name, idx);
                                infos.Add(info);
                            }
                        }
                        // Listeners of OnArrDefenceInfoBack get the opponent id and all parsed
                        // entries at once. With no subscribers nothing happens beyond the
                        // per-entry dispatches.
                        OnArrDefenceInfoBack?.Invoke(userId, infos);
                    }
                    else
                    {
                        ClassPrivateTool.CallPrivateMethod(handler, "DispatchPvpDefenceInfoBackError", userId);
                    }
                },
                p =>
                {
                    if (p.Error == (int)Dalnoro.App.ErrorId.OtherOperationIsInProgress)
                    {
                        ClassPrivateTool.CallPrivateMethod(handler, "DispatchPvpDefenceInfoBackError", userId);
                    }
                });
        }

        [wxb.ReplaceFunction("__Hotfix_RequestOpponentDefenseInfo_0")]
        public static void RequestOpponentDefenseInfo(FormationHandler handler, int[] sceneTypes, uint[] userIds, Dictionary<uint, string> map)
        {

        }

        /// <summary>
        /// Combined callback for RequestOpponentDefenseInfMulti. It is raised once per successful
        /// reply, with the user id and every entry that carried a Type.
        /// </summary>
        public static System.Action<uint, List<ArenaDefenceInfo>> OnArrDefenceInfoBack;

        /// <summary>
        /// 解析返回数据并派发
        /// </summary>
        /// <returns> 多玩法数据</returns>
        public static ArenaDefenceInfo OnOpponentDefenseInfoBackFromServer(FormationHandler handler, SpObject result, uint userId, string name, int fightWayType)
        {
            // Parses one proto entry with the caller-supplied type, user id and name. The result
            // is dispatched through the handler's private DispatchPvpDefenceInfoBack and is also
            // returned, so batch callers can collect it.
            var info = ArenaDefenceInfo.CreateFromProto(result, fightWayType, userId, name);
            ClassPrivateTool.CallPrivateMethod(handler, "DispatchPvpDefenceInfoBack", info);
           
            return info;
        }

        /// <summary>
        /// 布阵快照Data
        /// </summary>
        /// <param name="data"></param>
        [wxb.ReplaceFunction]
        public static void RequestFormationMirror(FormationHandler handler, List<uint> data)
        {
            // Requests snapshots by mirror id. Whatever the `handler` argument is, results are
            // always dispatched on FightManager.formationHandler.
            Dalnoro.App.Net.SocketConnection.SendAsyncDiscRetry(
                "c4075",
                new SpTable(new object[]
                {
                    "id", new SpList<uint>(data)
                }),
                sp =>
                {
                    List<FightMirrorInfo> mirrors = new List<FightMirrorInfo>();
                    SpObject[] mirrorArray = sp.Data.ToArray();
                    if (mirrorArray != null)
                    {
                        for (int i = 0; i < mirrorArray.Length; i++)
                        {
                            SpObject item = mirrorArray[i];
                            // Entries without a "mirror" JSON string are skipped and add no
                            // FightMirrorInfo. Entries that have one always add an entry, even if
                            // its hero list ends up empty.
                            if (item["mirror"] != null)
                            {
                                string mirrorString = item["mirror"].AsString();
                                uint idx = item["id"].AsUint();
                                var mirror = JsonUtil.jsonDecode(mirrorString) as Hashtable;
                                FightMirrorInfo fightInfo = new FightMirrorInfo();
                                mirrors.Add(fightInfo);
                                fightInfo.mirrorId = idx;
                                if (mirror["Type"] != null)
                                {
                                    // Type, UserId and each hero field are optional in the JSON.
                                    // Missing keys leave the FightMirrorInfo and HeroPathHeroInfo
                                    // fields as they are.
                                    fightInfo.formationType = Convert.ToInt32(mirror["Type"]);
                                }
                                if (mirror["UserId"] != null)
                                {
                                    fightInfo.userId = Convert.ToUInt32(mirror["UserId"]);
                                }
                                if (mirror["HeroList"] != null)
                                {
                                    ArrayList temp = mirror["HeroList"]as ArrayList;
                                    foreach (var j in temp)
                                    {
                                        HeroPathHeroInfo path = new HeroPathHeroInfo();
                                        Hashtable h = j as Hashtable;
                                        if (h != null)
                                        {
                                            path.info = HeroInfo.CreateFromHashtable(h);
                                            if (h["hpMax"] != null)
                                            {  
                                                path.hpMax = Convert.ToInt64(h["hpMax"]);
                                            }
                                            // hpRatio defaults to full health when no hp is
                                            // stored.
                                            path.hpRatio = 1f;                                            
                                            if (h["hp"] != null)
                                            {
                                                long hp = Convert.ToInt64(h["hp"]);
                                                 // hurtHp is the missing health. With hpMax 1000 and
                                                 // hp 250, hurtHp is 750 and hpRatio is 0.25. With hp
                                                 // 0, hurtHp is 1000, so isDie below is true.
                                                 path.hurtHp = path.hpMax - Convert.ToInt64(h["hp"]);
                                                path.hpRatio = (float)hp / path.hpMax;
                                            }
                                            if (h["CellIndex"] != null)
                                            {
                                                path.cellIndex = Convert.ToByte(h["CellIndex"]);
                                                // The cell index is copied onto both the path
                                                // wrapper and the parsed HeroInfo, so either one
                                                // gives the board slot.
                                                path.info.cellIndex = path.cellIndex;
                                            }
                                            if (h["FightPower"] != null)
                                            {
                                                path.fightPower = Convert.ToInt64(h["FightPower"]);
                                            }
                                            path.isDie = path.hurtHp >= path.hpMax;
                                            // Snapshots always describe another player's units, so
                                            // isMy is false.
                                            path.isMy = false;
                                            path.ParseExtendHashTable(h, null);
                                            fightInfo.heroList.Add(path);
                                        }
                                    }
                                }
                                // The pet list is re-encoded to JSON and kept on the first hero's
                                // passHotData, where GetMirrorPetNewInfo reads it back. With no
                                // heroes, the pet list and the total power are not kept.
                                if (mirror["PetList"] != null && fightInfo.heroList.Count > 0)
                                {
                                    fightInfo.heroList[0].passHotData["PetList"] = JsonUtil.jsonEncode(mirror["PetList"]);
                                }
                                if (mirror["FightPower"] != null && fightInfo.heroList.Count > 0)
                                {
                                    fightInfo.heroList[0].passHotData["MirrorAllFight"] = Convert.ToInt64(mirror["FightPower"]).ToString(); ;
                                }
                            }
                        }
                    }
                    // Mirrors are dispatched even when the reply held nothing, so listeners always
                    // get a list, possibly empty.
                    ClassPrivateTool.CallPrivateMethod(FightManager.formationHandler, "DispatchRequestFormationMirror", mirrors);
                });
        }

        /// <summary>
        /// Requests snapshots by owner and team ids rather than by mirror id, sending an empty id
        /// list. The reply is parsed exactly as in the mirror-id overload, so both produce the same
        /// FightMirrorInfo shape.
        /// </summary>
        public static void RequestFormationMirror(uint userid,List<int> teamid)
        {
            Dalnoro.App.Net.SocketConnection.SendDiscRetry(
                "c4075",
                new SpTable(new object[]
                {
                    "id", new SpList<uint>(new List<uint>()),
                    "UserId", userid,
                    "TeamId", new SpList<int>(teamid)
                }),
                sp =>
                {
                    List<FightMirrorInfo> mirrors = new List<FightMirrorInfo>();
                    SpObject[] mirrorArray = sp.Data.ToArray();
                    if (mirrorArray != null)
                    {
                        for (int i = 0; i < mirrorArray.Length; i++)
                        {
                            SpObject item = mirrorArray[i];
                            if (item["mirror"] != null)
                            {
                                string mirrorString = item["mirror"].AsString();
                                uint idx = item["id"].AsUint();
                                var mirror = JsonUtil.jsonDecode(mirrorString) as Hashtable;
                                FightMirrorInfo fightInfo = new FightMirrorInfo();
                                mirrors.Add(fightInfo);
                                fightInfo.mirrorId = idx;
                                if (mirror["Type"] != null)
                                {
                                    fightInfo.formationType = Convert.ToInt32(mirror["Type"]);
                                }
                                if (mirror["UserId"] != null)
                                {
                                    fightInfo.userId = Convert.ToUInt32(mirror["UserId"]);
                                }
                                if (mirror["HeroList"] != null)
                                {
                                    ArrayList temp = mirror["HeroList"] as ArrayList;
                                    foreach (var j in temp)
                                    {
                                        HeroPathHeroInfo path = new HeroPathHeroInfo();
                                        Hashtable h = j as Hashtable;
                                        if (h != null)
                                        {
                                            path.info = HeroInfo.CreateFromHashtable(h);
                                            if (h["hpMax"] != null)
                                            {
                                                path.hpMax = Convert.ToInt64(h["hpMax"]);
                                            }
                                            path.hpRatio = 1f;
                                            if (h["hp"] != null)
                                            {
                                                long hp = Convert.ToInt64(h["hp"]);
                                                // With hpMax 800 and hp 200, hurtHp is 600 and
                                                // hpRatio is 0.25. isDie is set only once hurtHp
                                                // reaches hpMax.
                                                path.hurtHp = path.hpMax - Convert.ToInt64(h["hp"]);
                                                path.hpRatio = (float)hp / path.hpMax;
                                            }
                                            if (h["CellIndex"] != null)
                                            {
                                                path.cellIndex = Convert.ToByte(h["CellIndex"]);
                                                path.info.cellIndex = path.cellIndex;
                                            }
                                            if (h["FightPower"] != null)
                                            {
                                                path.fightPower = Convert.ToInt64(h["FightPower"]);
                                            }
                                            path.isDie = path.hurtHp >= path.hpMax;
                                            path.isMy = false;
                                            path.ParseExtendHashTable(h, null);
                                            fightInfo.heroList.Add(path);
                                        }
                                    }
                                }
                                // As in the mirror-id overload, the pet list and total power ride
                                // on the first hero's passHotData and are lost when no hero was
                                // parsed.
                                if (mirror["PetList"] != null && fightInfo.heroList.Count > 0)
                                {
                                    fightInfo.heroList[0].passHotData["PetList"] = JsonUtil.jsonEncode(mirror["PetList"]);
                                }
                                if (mirror["FightPower"] != null && fightInfo.heroList.Count > 0)
                                {
                                    fightInfo.heroList[0].passHotData["MirrorAllFight"] = Convert.ToInt64(mirror["FightPower"]).ToString(); ;
                                }
                            }
                        }
                    }
                    // This overload also dispatches on the shared FightManager.formationHandler.
                    ClassPrivateTool.CallPrivateMethod(FightManager.formationHandler, "DispatchRequestFormationMirror", mirrors);
                });
        }

        /// <summary>
        /// Turns the stored pet JSON array into PetMirrorInfo objects. The text is decoded before
        /// the empty check, and null is returned when it is empty or not a JSON array. Every field
        /// is optional and is read only when present.
        /// </summary>
        public static List<PetMirrorInfo> GetPetMirrorInfo(string json)
        {
            ArrayList petArray = JsonUtil.jsonDecode(json) as ArrayList;
            if (string.IsNullOrEmpty(json) || petArray == null)
            {
                return null;
            }
            List<PetMirrorInfo> petMirrorInfos = new List<PetMirrorInfo>();
            foreach (var item in petArray)
            {
                Hashtable info = item as Hashtable;
                if (item != null)
                {
                    var petMirrorInfo = new PetMirrorInfo();
                    if (info["Id"] != null)
                    {
                        petMirrorInfo.Id = Convert.ToUInt32(info["Id"]);
                    }
                    if (info["Level"] != null)
                    {
                        petMirrorInfo.Level = Convert.ToUInt32(info["Level"]);
                    }
                    if (info["Advanced"] != null)
                    {
                        petMirrorInfo.Advanced = Convert.ToUInt32(info["Advanced"]);
                    }
                    if (info["hp"] != null)
                    {
                        petMirrorInfo.hp = Convert.ToInt32(info["hp"]);
                    }
                    if (info["Uid"] != null)
                    {
                        petMirrorInfo.Uid = Convert.ToInt32(info["Uid"]);
                    }
                    if (info["CellIndex"] != null)
                    {
                        petMirrorInfo.CellIndex = Convert.ToInt32(info["CellIndex"]);
                    }
                    if (info["PetSkinId"] != null)
                    {
                        petMirrorInfo.PetSkinId = Convert.ToUInt32(info["PetSkinId"]);
                    }
                    if (info["SkillList"] != null)
                    {
                        // Each skill entry is cast straight to Hashtable, so the skill array must
                        // hold JSON objects.
                        var items = info["SkillList"] as ArrayList;
                        petMirrorInfo.SkillList = new List<PetSkillInfo>();
                        foreach (var ar in items)
                        {
                            var petSkill = PetSkillInfo.CreateFromHashtable((Hashtable)ar);
                            petMirrorInfo.SkillList.Add(petSkill);
                        }
                    }
                    petMirrorInfos.Add(petMirrorInfo);
                }
            }
            return petMirrorInfos;
        }

        /// <summary>
        /// Gives the first pet of a snapshot as a PetNewInfo, or null when there are no heroes, no
        /// stored pet JSON, or no parsed pets. Any other pets are ignored.
        /// </summary>
        public static PetNewInfo GetMirrorPetNewInfo(FightMirrorInfo info)
        {
            if (info.heroList.Count > 0 && info.heroList[0].passHotData.ContainsKey("PetList"))
            {
                string json = info.heroList[0].passHotData["PetList"];
                if (!string.IsNullOrEmpty(json))
                {
                    List<PetMirrorInfo> petInfoList = GetPetMirrorInfo(json);
                    if (petInfoList != null && petInfoList != null && petInfoList.Count > 0)
                    {
                        return petInfoList[0].GetPetNewInfo();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Set to 0 by Initialize; no other method here writes it.
        /// </summary>
        public static int strongestPower = 0;
        /// <summary>
        /// Last time a strongest-formation request was sent. Starting at DateTime.MinValue lets the
        /// first call through.
        /// </summary>
        private static DateTime _updateTime = DateTime.MinValue;        
        /// <summary>
        /// Raised after every completed strongest-formation refresh, after the formation-get
        /// dispatch.
        /// </summary>
        public static System.Action OnUpdateFight = null;

        private static void DispatchUpdateFight()
        {
            if (OnUpdateFight != null)
            {
                OnUpdateFight();
            }
        }

        /// <summary>
        /// Throttled refresh of the PeakDuel formation. Nothing is done for players with no heroes.
        /// Otherwise a request is sent if enough minutes have passed for the player's level: the
        /// cached PeakDuel formation is replaced, then actionBack and both notifications run.
        /// actionBack is never called when the method returns early.
        /// </summary>
        public static void UpdateStrongestFormationFight(System.Action actionBack = null)
        {
            if (Dalnoro.App.Property.HeroManager.GetList().Count <= 0)
            {
                return;
            }
            // The gate is 4 minutes from level 50 up, 3 minutes from level 20 to 49, and 2 minutes
            // below 20. At level 35, a call 2.5 minutes after the last one returns without
            // sending.
            int time = 4;
            if(Dalnoro.App.User.UserManager.level < 50)
            {
                time = 3;
            }
            if(Dalnoro.App.User.UserManager.level < 20)
            {
                time = 2;
            }
            if ((TimeManager.GetServerLocalDateTime() - _updateTime).TotalMinutes < time)
                return;

            // The stamp is taken before sending, so the throttle window starts even if the reply
            // never arrives.
            _updateTime = TimeManager.GetServerLocalDateTime();

            // The request is sent with Type 54, and only the PeakDuel formation is taken from the
            // reply.
            Dalnoro.App.Net.SocketConnection.ImplSendAsync(
                "c3507",
                new SpTable(new object[]
                {
                        "Type", 54
                }),
                result =>
                    {
                        List<FightSettingInfo> info = ClassPrivateTool.GetPrivateField(FightManager.formationHandler, "_formations") as List<FightSettingInfo>;

                        var data = result.Data.ToArray();
                        if (data != null)
                        {
                            for (int i = 0; i < data.Length; i++)
                            {
                                FightSettingInfo settiongInfo = FightSettingInfo.CreateFromProto(data[i]);
                                // Only the first PeakDuel entry is applied. All cached PeakDuel
                                // formations are removed first, so exactly one remains, and the
                                // break ignores any later match.
                                if (settiongInfo.fightWayType == (int)AppFightMode.PeakDuel)
                                {
                                    info.RemoveAll(p => { return (p.fightWayType == (int)AppFightMode.PeakDuel); });
                                    info.Add(settiongInfo);
                                    break;
                                }
                            }
                        }

                        // The caller's callback runs before the dispatches, so it sees the updated
                        // `_formations` but runs before other listeners are told.
                        if (actionBack != null)
                        {
                            actionBack();
                        }
                        // Dispatching here restarts the 200-second window used by
                        // FightGetFormationInvoke.
                        DispatchFightGetFormation();
                        DispatchUpdateFight();

                    }
            );
        }
    }
}
