/*
 * Keeps the client-side list of owned pet skins and the set of unlocked skin ids. Both are filled
 * by two requests at startup and kept current by add and remove pushes. Initialize clears both
 * lists and registers the push handlers, and it asks the server for data only when the PetSkin
 * function is open. Lock, wear, take-off and level-up requests change the cached PetSkinInfo
 * objects only inside their reply callbacks, then raise the matching static event. Wearing is a
 * two-way link: the pet's skinUid holds the skin uid, the skin's petUid holds the pet uid, and the
 * wear and take-off replies set or clear both sides together.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Net;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Utils;
using Dalnoro.App.Property;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Pet
{
    /// <summary>
    /// One owned skin instance as sent by the server: uid identifies the instance, id its
    /// definition, and petUid is the uid of the pet wearing it, or 0.
    /// </summary>
    public class PetSkinInfo
    {
        public uint petUid;
        public uint uid;
        public uint id;
        public byte level;
        private PetSkinDefinition _def;
        public PetSkinDefinition def
        {
            get
            {
                // Cached lookup that reloads when id no longer matches the cached definition; a
                // null result is not cached, so every read retries the lookup.
                if (_def == null || _def.id != id)
                {
                    _def = PetSkinDefined.GetInstance().GetSkinDefinition(id);
                }
                return _def;
            }
        }
        private PetClothesAttrDefinition _attrDef;
        public PetClothesAttrDefinition attrDef
        {
            get
            {
                // Reloads on a change of either id or level, so after ReqSkinUp raises level the
                // next read fetches that level's attributes.
                if (_attrDef == null || _attrDef.id != id || _attrDef.level != level)
                {
                    _attrDef = PetSkinDefined.GetInstance().GetAttrDef(id, level);
                }
                return _attrDef;
            }
        }
        public bool isLock;
        /// <summary>
        /// petUid is not read from the message and stays 0; ReqGetInfoList links it afterwards from
        /// the pets' skinUid.
        /// </summary>
        public static PetSkinInfo CreateFromProto(SpObject spObject)
        {
            PetSkinInfo info = new PetSkinInfo();
            info.uid = spObject["Uid"].AsUint();
            info.id = spObject["Id"].AsUint();
            // A missing Level field means level 1, and a missing IsLock field means unlocked.
            if (spObject["Level"] != null) info.level = spObject["Level"].AsByte();
            else info.level = 1;
            if (spObject["IsLock"] != null) info.isLock = spObject["IsLock"].AsBoolean();
            else info.isLock = false;
            return info;
        }
    }

    public static class PetSkinManager
    {
        /// <summary>
        /// Only drops the two push listeners; Initialize adds them again.
        /// </summary>
        public static void ReLogining()
        {
            SocketConnection.RemoveCommandListener("c2257", OnSkinAddPush);
            SocketConnection.RemoveCommandListener("c2258", OnSkinRemovePush);
        }
        public static string PetSkinAtlas = "PetSkinAtlas";

        /// <summary>
        /// Always true, so the early return in Initialize is never taken.
        /// </summary>
        public static bool IsShow
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Ids, not uids, of the skins the player has unlocked. ReqGetBookList fills it and add
        /// pushes extend it, and entries leave it only through a full clear.
        /// </summary>
        private static List<uint> _activeList = new List<uint>();
        /// <summary>
        /// Owned skin instances; list exposes this same object, so callers see later changes.
        /// </summary>
        private static List<PetSkinInfo> _list = new List<PetSkinInfo>();
        public static List<PetSkinInfo> list { get { return _list; } }

        public static Action OnSkinInit;
        public static Action<List<PetSkinInfo>> OnSkinAdd;
        public static Action<List<PetSkinInfo>> OnSkinRemove;
        public static Action<PetSkinInfo> OnSkinLock;
        public static Action<PetSkinInfo> OnSkinUp;

        public static Action<PetNewInfo, PetSkinInfo> OnPetSkinWaer;
        public static Action<PetNewInfo, PetSkinInfo> OnPetSkinDown;

        public static void Initialize()
        {
            _activeList.Clear();
            _list.Clear();
            if (IsShow == false) return;
            // Removing before adding keeps a repeated Initialize from leaving each handler
            // registered twice.
            SocketConnection.RemoveCommandListener("c2257", OnSkinAddPush);
            SocketConnection.RemoveCommandListener("c2258", OnSkinRemovePush);
            SocketConnection.AddCommandListener("c2257", OnSkinAddPush);
            SocketConnection.AddCommandListener("c2258", OnSkinRemovePush);
            InitData();
        }

        private static void InitData()
        {
            // Both requests are skipped while the function is locked, which leaves the two lists
            // empty.
            if (LevelOpenVerify.IsOpen(FuncFixedId.PetSkin, false))
            {
                ReqGetInfoList();
                ReqGetBookList();
            }
        }


        private static void OnSkinRemovePush(SpRpcResult obj)
        {
            // The payload carries uids of skin instances; uids not in the list are skipped.
            if (obj.Data != null && obj.Data["Uid"] != null)
            {
                var arr = obj.Data["Uid"].ToUintArray();
                if (arr != null)
                {
                    List<PetSkinInfo> infos = new List<PetSkinInfo>();
                    for (int i = 0; i < arr.Length; i++)
                    {
                        var index = _list.FindIndex(p => p.uid == arr[i]);
                        if (index != -1)
                        {
                            var item = _list[index];
                            // Unlinks the pet wearing this skin before the skin is dropped, so the
                            // pet no longer points at a removed uid.
                            if (item.petUid != 0)
                            {
                                var petInfo = Dalnoro.App.PetNewManager.GetPetInfoByUid(item.petUid);
                                if (petInfo != null)
                                {
                                    petInfo.skinUid = 0;
                                }
                            }
                            infos.Add(item);
                            _list.RemoveAt(index);
                        }
                    }
                    // Raised even when none of the uids matched, with an empty list.
                    DispatchSkinRemove(infos);
                }
            }
        }

        private static void OnSkinAddPush(SpRpcResult obj)
        {
            if (obj.Data != null)
            {
                // Each array element is one new skin instance.
                var arr = obj.Data.ToArray();
                if (arr != null)
                {
                    List<PetSkinInfo> infos = new List<PetSkinInfo>();
                    for (int i = 0; i < arr.Length; i++)
                    {
                        PetSkinInfo info = PetSkinInfo.CreateFromProto(arr[i]);
                        // A new instance also unlocks its skin id, so IsActive turns true without
                        // a new book request; ids already present are not added again.
                        if (!_activeList.Contains(info.id))
                        {
                            _activeList.Add(info.id);
                        }
                        infos.Add(info);
                    }
                    // HotPropertyManager gets the new instances before they join the list and
                    // before listeners are told. Unlike ReqGetInfoList, entries are kept whether
                    // or not their definition exists.
                    HotPropertyManager.AddPetSkin(infos);
                    _list.AddRange(infos);
                    DispatchSkinAdd(infos);
                }
            }
        }

        public static bool IsActive(uint id)
        {
            return _activeList.Contains(id);
        }

        public static void ReqGetInfoList()
        {
            // The list is emptied when the request is sent, not when the reply comes, so it reads
            // empty until the reply arrives.
            _list.Clear();
            Action<SpRpcResult> action = (sp) =>
            {
                if (sp.Data != null)
                {
                    var arr = sp.Data.ToArray();
                    if (arr != null)
                    {
                        for (int i = 0; i < arr.Length; i++)
                        {
                            PetSkinInfo info = PetSkinInfo.CreateFromProto(arr[i]);
                            // Instances whose id has no skin definition are dropped.
                            if (info.def != null)
                            {
                                _list.Add(info);
                            }
                        }
                    }
                }

                // Restores the skin-to-pet link that the message lacks: for each pet wearing a
                // skin, the skin object it resolves gets that pet's uid.
                var pets = PetNewManager.petList;
                if (pets != null)
                {
                    for (int j = 0; j < pets.Count; j++)
                    {
                        PetNewInfo item = pets[j];
                        if (item.skinUid != 0)
                        {
                            PetSkinInfo skinInfo = item.petSkinInfo;
                            if (skinInfo != null)
                            {
                                skinInfo.petUid = item.uid;
                            }
                        }
                    }
                }
            };

            SocketConnection.SendAsyncDiscRetry(
                "c4458", null,
                action
            );
        }

        public static void ReqGetBookList()
        {
            // Cleared at send time, as _list is in ReqGetInfoList.
            _activeList.Clear();
            Action<SpRpcResult> action = (sp) =>
            {
                if (sp.Data != null && sp.Data["Id"] != null)
                {
                    var activeIds = sp.Data["Id"].ToUintList();
                    if (activeIds != null)
                    {
                        _activeList.AddRange(activeIds);
                    }
                }
            };
            SocketConnection.SendAsyncDiscRetry(
                "c4463", null,
                action
            );
        }

        /// <summary>
        /// Finds by instance uid; null when none matches.
        /// </summary>
        public static PetSkinInfo GetListByUid(uint uid)
        {
            return _list.Find(p => p.uid == uid);
        }

        /// <summary>
        /// All owned instances of one skin id, possibly an empty list.
        /// </summary>
        public static List<PetSkinInfo> GetListById(uint id)
        {
            return _list.FindAll(p => p.id == id);
        }

        public static void ReqLock(PetSkinInfo petSkinInfo)
        {
            // The reply body is not read; the local flag is flipped to match the value that was
            // sent.
            Action<SpRpcResult> action = (sp) =>
            {
                petSkinInfo.isLock = !petSkinInfo.isLock;
                DispatchSkinLock(petSkinInfo);
            };
            // Sends the inverse of the current flag: with isLock false it sends IsLock true, and
            // the reply then sets the local flag to true.
            SocketConnection.SendAsyncDiscRetry(
                "c4462", new SpTable("Uid", petSkinInfo.uid, "IsLock", !petSkinInfo.isLock),
                action
            );
        }

        /// <summary>
        /// Picks the atlas attribute bonuses earned from the collection. For each skin id only the
        /// highest owned level counts, and owned ids are then counted per level. Each level's bonus
        /// list yields the entry nearest its end whose unlockParams is at most that count. Returns
        /// an empty list while the function is locked.
        /// </summary>
        public static List<PetClothesAtlasAttrDefinition> ActivationAtlasAttr()
        {
            List<PetClothesAtlasAttrDefinition> attrDefs = new List<PetClothesAtlasAttrDefinition>();
            if (!LevelOpenVerify.IsOpen(FuncFixedId.PetSkin, false)) return attrDefs;
            // Highest level per skin id; e.g. instances (id 5, level 2), (5, 3), (7, 3) and (8, 1)
            // give {5: 3, 7: 3, 8: 1}.
            Dictionary<uint, uint> dict = new Dictionary<uint, uint>();
            for (int i = 0; i < _list.Count; i++)
            {
                var item = _list[i];
                uint index;
                if (dict.TryGetValue(item.id, out index))
                {
                    if (index < item.level) dict[item.id] = item.level;
                }
                else
                {
                    dict[item.id] = item.level;
                }
            }
            // Number of distinct ids whose highest level is exactly each level; the example above
            // gives {3: 2, 1: 1}, so an id does not count toward lower levels.
            var levelCounts = new Dictionary<uint, uint>();
            foreach (var kv in dict)
            {
                uint index;
                if (levelCounts.TryGetValue(kv.Value, out index))
                {
                    levelCounts[kv.Value] = index + 1;
                }
                else
                {
                    levelCounts[kv.Value] = 1;
                }
            }
            // Keys of atlasAttrDict are matched against levels, and levels nobody reached add
            // nothing. With count 2 at level 3 and entries whose unlockParams are 1, 2 and 4, the
            // scan from the end takes the entry with 2 and stops.
            foreach (var kv in PetSkinDefined.GetInstance().atlasAttrDict)
            {
                var arr = kv.Value;
                uint index;
                if (levelCounts.TryGetValue(kv.Key, out index))
                {
                    for (int j = arr.Count - 1; j >= 0; j--)
                    {
                        var def = arr[j];
                        if (def.unlockParams <= index)
                        {
                            attrDefs.Add(def); break;
                        }
                    }
                }
            }
            return attrDefs;
        }

        public static void ReqSkinWear(PetNewInfo petNewInfo, PetSkinInfo petSkinInfo)
        {
            // A skin already worn by any pet is rejected without a request.
            if (petSkinInfo.petUid != 0) { return; }
            Action<SpRpcResult> action = (sp) =>
            {

                // The pet's previous skin, if any, loses its link before the new pair is linked
                // both ways.
                var petSkin = petNewInfo.petSkinInfo;
                if (petSkin != null)
                {
                    petSkin.petUid = 0;
                }
                petNewInfo.skinUid = petSkinInfo.uid;
                petSkinInfo.petUid = petNewInfo.uid;
                DispatchPetSkinWaer(petNewInfo, petSkinInfo);
            };

            SocketConnection.SendAsyncDiscRetry(
                "c4460", new SpTable("PetUid", petNewInfo.uid, "Uid", petSkinInfo.uid),
                action
             );
        }

        /// <summary>
        /// The request carries only the pet uid. The reply clears both sides of the link, then
        /// raises OnPetSkinDown before the optional callback.
        /// </summary>
        public static void ReqSkinDown(PetSkinInfo petSkinInfo, PetNewInfo petNewInfo, Action callback = null)
        {
            Action<SpRpcResult> action = (sp) =>
            {
                petNewInfo.skinUid = 0;
                petSkinInfo.petUid = 0;
                DispatchPetSkinDown(petNewInfo, petSkinInfo);
                if (callback != null) callback();
            };
            SocketConnection.SendDiscRetry(
                "c4461", new SpTable("PetUid", petNewInfo.uid),
                action
             );
        }

        public static void ReqSkinUp(PetSkinInfo petSkinInfo, List<PetSkinInfo> cost)
        {
            Action<SpRpcResult> action = (sp) =>
            {
                // Only the level changes locally; the cost instances stay in the list here. The
                // sum is cast back to byte, so level 255 would become 0.
                petSkinInfo.level = (byte)(petSkinInfo.level + 1);
                DispatchSkinUp(petSkinInfo);
            };
            // Only the uids of the consumed instances are sent, as a list.
            List<uint> uids = new List<uint>();
            for (int i = 0; i < cost.Count; i++)
            {
                uids.Add(cost[i].uid);
            }
            SocketConnection.SendAsyncDiscRetry(
                "c4459", new SpTable("Uid", petSkinInfo.uid, "CostUids", new SpList<uint>(uids)),
                action
            );
        }

        private static void DispatchSkinInit()
        {
            if (OnSkinInit != null) OnSkinInit();
        }

        private static void DispatchSkinAdd(List<PetSkinInfo> infos)
        {
            if (OnSkinAdd != null) OnSkinAdd(infos);
        }

        private static void DispatchSkinRemove(List<PetSkinInfo> infos)
        {
            if (OnSkinRemove != null) OnSkinRemove(infos);
        }

        private static void DispatchSkinLock(PetSkinInfo info)
        {
            if (OnSkinLock != null) OnSkinLock(info);
        }

        private static void DispatchSkinUp(PetSkinInfo info)
        {
            if (OnSkinUp != null) OnSkinUp(info);
        }

        private static void DispatchPetSkinWaer(PetNewInfo petInfo, PetSkinInfo info)
        {
            if (OnPetSkinWaer != null) OnPetSkinWaer(petInfo, info);
        }

        private static void DispatchPetSkinDown(PetNewInfo petInfo, PetSkinInfo info)
        {
            if (OnPetSkinDown != null) OnPetSkinDown(petInfo, info);
        }
    }
}
