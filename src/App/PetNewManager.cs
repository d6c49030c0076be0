/*
 * Keeps a client-side cache of the player's pets in a static list, fills it from a full list
 * request, and keeps it in step with server pushes that add or remove pets. Each Req method sends
 * one socket command and, in its reply callback, edits the cached PetNewInfo objects to mirror the
 * change before raising a hotfix event or one of the public Action hooks so views can refresh. A
 * second list holds pet ids counted as activated for awards; it comes from the server reply or is
 * derived from owned pets, and it grows when new pets arrive or an exchange crosses qualities.
 * Bond slots ("dependents") tie a main pet to other pets through two fields that must agree: the
 * slot's uid and the bound pet's mainPetId. Initialize must run first to load the list and
 * register the push listeners, and Reset clears the cached state.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using Dalnoro.App.Award;
using Dalnoro.App.Net;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Utils;

namespace Dalnoro.App
{
    public static class PetNewManager
    {
        public const uint petQuality = 3;

        /// <summary>
        /// The cache itself. Lookups by uid are linear scans, and the reply callbacks mutate
        /// entries in place, so anyone holding a PetNewInfo reference sees those changes.
        /// </summary>
        private static List<PetNewInfo> _petList = new List<PetNewInfo>();
        /// <summary>
        /// Returns the live list rather than a copy, so a caller that adds or removes entries
        /// changes the cache.
        /// </summary>
        public static List<PetNewInfo> petList { get { return _petList; } }
        
        /// <summary>
        /// Scratch buffer owned by AddItemCount. Each call clears it, so its contents are only
        /// valid until the next call. IsCanLevel reads it immediately after filling it.
        /// </summary>
        private static List<AwardInfoDefinition> _tempPetCostList = new List<AwardInfoDefinition>();
        /// <summary>
        /// Pet ids treated as activated. AddActivePet appends only ids that are not already
        /// present. Reset and ReqAwardPets replace the whole list rather than clearing it.
        /// </summary>
        private static List<uint> _awardPetList = new List<uint>();

        /// <summary>
        /// Checks whether the pet can be raised num levels. Null info or a false isLevelUp gives
        /// false, with a tip only when needTips is set. A missing level definition gives false with
        /// no tip. Otherwise the definition's costs are merged and the affordability check is left
        /// to PetUtil.
        /// </summary>
        public static bool IsCanLevel(PetNewInfo info, uint num, bool needTips = false)
        {
            if (info == null)
            {
                if (needTips)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("未选中灵宠"), 1);
                }
                return false;
            }
            if (!info.isLevelUp)
            {
                if (needTips)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("灵宠未达到升级条件"), 1);
                }
                return false;
            }

            // The cost row is looked up by the last level reached. For example, level 5 with num 3
            // looks up level id 7 at the pet's quality.
            NewPetLevelDefinition def = PetUpgradeDefined.GetInstance().GetPetLevelDefinedByLevelId(info.level + num - 1, info.quality);
            if (def != null)
            {
                // This fills _tempPetCostList, which is the list passed on the next line.
                AddItemCount(def.costAwards);

                if (PetUtil.isNewPetCanLevelUp(_tempPetCostList, needTips))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Merges a cost list into _tempPetCostList, combining entries that share both id and type
        /// by summing their counts. For example, (type 1, id 5, 2), (type 1, id 5, 3) and (type 2,
        /// id 5, 1) become (1, 5, 5) and (2, 5, 1). A null or empty input leaves the buffer empty.
        /// </summary>
        public static void AddItemCount(List<AwardInfoDefinition> costAwards)
        {
            _tempPetCostList.Clear();
            if (costAwards != null && costAwards.Count > 0)
            {
                for (int i = 0; i < costAwards.Count; i++)
                {
                    AwardInfoDefinition award = costAwards[i];
                    bool isHas = false;
                    for (int j = 0; j < _tempPetCostList.Count; j++)
                    {
                        AwardInfoDefinition cost = _tempPetCostList[j];
                        if (award.id == cost.id && award.type == cost.type)
                        {
                            cost.count += award.count;
                            isHas = true;
                            break;
                        }
                    }
                    if (isHas == false)
                    {
                        // First occurrences are copied instead of added directly, so the += on
                        // later duplicates changes only the copy and never the definition's own
                        // AwardInfoDefinition.
                        AwardInfoDefinition newAward = new AwardInfoDefinition();
                        newAward.count = award.count;
                        newAward.type = award.type;
                        newAward.id = award.id;
                        _tempPetCostList.Add(newAward);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new list of the pets not bound into another pet's bond slot, meaning those
        /// whose mainPetId is 0.
        /// </summary>
        public static List<PetNewInfo> GetFightList()
        {
            return _petList.FindAll(p => p.mainPetId == 0);
        }

        /// <summary>
        /// Leaves the push listeners, the Action hooks and the cost buffer untouched. Only the two
        /// pet lists are emptied.
        /// </summary>
        public static void Reset()
        {
            _petList.Clear();
            _awardPetList = new List<uint>();
        }

        /// <summary>
        /// Hooks raised through the Dispatch helpers only after a successful reply. The first one
        /// receives a pet uid. The exchange hook receives both pet uids, and the bond hooks receive
        /// the owner uid and the slot pos.
        /// </summary>
        public static System.Action<uint> OnOneClickLevelUp;
        public static System.Action<uint, uint> OnPetExchange;
        public static System.Action<uint, uint> OnOpenDependents;
        public static System.Action<uint, uint> OnWearDependents;
        public static System.Action<uint, uint> OnUpDependents;
        public static System.Action<uint, uint> OnSelectSkillDependents;

        /// <summary>
        /// Drops the push handlers so they do not run against a cache that belongs to the previous
        /// session. Initialize registers them again.
        /// </summary>
        public static void ReLogining()
        {
            SocketConnection.RemoveCommandListener("c2215", AddLinstenerPetActive);
            SocketConnection.RemoveCommandListener("c2216", AddLinstenerPetDelete);
        }

        /// <summary>
        /// The list request goes out first. Removing each handler before adding it keeps the
        /// handler registered once even when Initialize runs again.
        /// </summary>
        public static void Initialize()
        {
            ReqPetInfoList();

            SocketConnection.RemoveCommandListener("c2215", AddLinstenerPetActive);
            SocketConnection.RemoveCommandListener("c2216", AddLinstenerPetDelete);
            SocketConnection.AddCommandListener("c2215", AddLinstenerPetActive);
            SocketConnection.AddCommandListener("c2216", AddLinstenerPetDelete);
        }

        /// <summary>
        /// Push handler for added or updated pets. A uid that is not cached creates a new entry,
        /// which is appended, counted into the gain display and marked active. A known uid is
        /// updated in place. NewPetAwardPetsGet fires whenever the data array exists, while
        /// NewPetAddEvent fires only if at least one new pet was created.
        /// </summary>
        private static void AddLinstenerPetActive(SpRpcResult sp)
        {
            if (sp != null && sp.Data != null)
            {
                List<PetNewInfo> activeList = new List<PetNewInfo>();
                SpObject[] datas = sp.Data.ToArray();
                if (datas != null)
                {
                    for (int i = 0; i < datas.Length; i++)
                    {
                        // Any pet whose uid is not already cached is treated as newly obtained, so
                        // a repeated push for the same uid only updates the entry.
                        PetNewInfo newInfo = GetPetInfoByUid(datas[i]["Uid"].AsUint());
                        if (newInfo == null)
                        {
                            newInfo = PetNewInfo.CreateFromProto(datas[i]);
                            _petList.Add(newInfo);

                            activeList.Add(newInfo);
                            AddGet(newInfo);

                            AddActivePet(newInfo.petId);
                        }
                        else
                        {
                            PetNewInfo.UpdateFromProto(datas[i], newInfo);
                        }
                    }
                    HotfixEventUtil.DispatchEvent("NewPetAwardPetsGet");
                    if (activeList.Count > 0)
                    {
                        HotfixEventUtil.DispatchEvent("NewPetAddEvent");
                    }
                }
            }
        }

        /// <summary>
        /// Adds a newly obtained pet to PropertyManager's pending gain list, but only while that
        /// manager has collection open. The private static _heroGetList is reached by reflection.
        /// An existing type 13 entry with the same petId gets its count raised by one, otherwise a
        /// new entry with count 1 is added. Two pets with the same petId in one push therefore show
        /// as a single entry with count 2.
        /// </summary>
        private static void AddGet(PetNewInfo info)
        {
            if (PropertyManager.isOpen)
            {
                // If the field is missing or has another type, the as cast yields null and nothing
                // is recorded.
                List<ItemGetInfo> heroGetList = ClassPrivateTool.GetStaticNoPublicField(typeof(PropertyManager), "_heroGetList") as List<ItemGetInfo>;
                if (heroGetList != null)
                {
                    ItemGetInfo getInfo = null;
                    for (int i = 0; i < heroGetList.Count; i++)
                    {
                        if (heroGetList[i].id == info.petId && heroGetList[i].type == 13)
                        {
                            heroGetList[i].count++;
                            getInfo = heroGetList[i];
                            break;
                        }
                    }
                    if (getInfo == null)
                    {
                        getInfo = new ItemGetInfo();
                        getInfo.id = info.petId;
                        getInfo.count = 1;
                        getInfo.type = 13;
                        heroGetList.Add(getInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Push handler for removed pets. For each uid it unlinks bonds in both directions,
        /// detaches any skin by zeroing its petUid, and drops the entry from the cache. Unknown
        /// uids are skipped. The delete event fires whenever a Uid field is present, even if
        /// nothing was removed.
        /// </summary>
        private static void AddLinstenerPetDelete(SpRpcResult sp)
        {
            if (sp != null && sp.Data != null && sp.Data["Uid"] != null)
            {
                List<int> uids = SpUtil.ToIntList(sp.Data["Uid"]);
                if (uids != null && uids.Count > 0)
                {
                    for (int i = 0; i < uids.Count; i++)
                    {
                        // Uids arrive as ints and are cast to uint before the lookup.
                        PetNewInfo info = GetPetInfoByUid((uint)uids[i]);
                        if (info != null)
                        {
                            // Bonds are cleared while the entry is still cached, because the main
                            // pet is found by uid lookup.
                            UpdateDependentsFromRemove(info);

                            //皮肤
                            if (info.petSkinInfo != null)
                            {
                                info.petSkinInfo.petUid = 0;
                            }
                            PetSkinInfo skin = info.petSkinInfo;
                            if (skin != null)
                            {
                                skin.petUid = 0;
                            }

                            // Removal compares references, so only this exact cached object is
                            // taken out.
                            _petList.Remove(info);
                        }
                    }
                }

                HotfixEventUtil.DispatchEvent("NewPetDeleteEvent");
            }
        }

        /// <summary>
        /// Breaks both directions of a pet's bonds before it leaves the cache. Pets held in this
        /// pet's slots get mainPetId 0. If this pet sits in a main pet's slot, that slot's uid is
        /// set to 0, and only the first matching slot is cleared. The removed pet's own slot
        /// objects are not changed.
        /// </summary>
        private static void UpdateDependentsFromRemove(PetNewInfo info)
        {
            if (info == null)
            {
                return;
            }

            for (int j = 0; j < info.dependents.Count; j++)
            {
                PetNewDependentsInfo dependentsInfo = info.dependents[j];
                // A uid of 0 marks an empty slot, so only filled slots with a resolvable pet are
                // released.
                if (dependentsInfo.uid != 0 && dependentsInfo.info != null)
                {
                    dependentsInfo.info.mainPetId = 0;
                }
            }

            if (info.mainPetId != 0)
            {
                PetNewInfo mainInfo = GetPetInfoByUid(info.mainPetId);
                if (mainInfo != null)
                {
                    for (int j = 0; j < mainInfo.dependents.Count; j++)
                    {
                        PetNewDependentsInfo dependentsInfo = mainInfo.dependents[j];
                        if (dependentsInfo.uid == info.uid)
                        {
                            dependentsInfo.uid = 0;
                            break;
                        }
                    }
                }
            }
        }

        //设置宠物是否锁定
        public static void ReqPetLock(uint uid, int isLock)
        {
            // On success the cached isLock is inverted rather than set from the isLock argument,
            // which is only sent to the server. The event fires even when the uid is no longer
            // cached.
            SocketConnection.SendAsyncDiscRetry("c4152", new SpTable("Uid", uid, "IsLock", isLock), (p) =>
            {
                PetNewInfo info = GetPetInfoByUid(uid);
                if (info != null)
                {
                    info.isLock = !info.isLock;
                }

                //解雇界面锁
                HotfixEventUtil.DispatchEvent("NewPetLockEvent");
            });
        }

        /// <summary>
        /// Opens gain collection before sending so that items granted by the claim gather there.
        /// The reply callback then shows them and raises the claim event with the petId.
        /// </summary>
        public static void ReqNewPetAward(uint petId)
        {
            PropertyManager.OpenGet();
            Action<SpRpcResult> open = delegate (SpRpcResult result)
            {
                PropertyManager.ShowItemList(string.Empty, 1);

                //领取返回
                HotfixEventUtil.DispatchEvent("NewPetAwardEvent", petId);
            };

            SocketConnection.SendAsync("c4159", new SpTable("PetId", (int)petId), open, null);
        }

        //灵宠激活列表
        public static void ReqAwardPets()
        {
            Action<SpRpcResult> open = delegate (SpRpcResult result)
            {
                if (result != null && result.Data != null)
                {
                    _awardPetList = SpUtil.ToUintList(result.Data["PetUids"]);
                }
                else
                {
                    // This fallback depends on _petList, which is why ReqPetInfoList calls this
                    // method only after it has filled the cache.
                    List<uint> petIds = new List<uint>();
                    for (int i = 0; i < _petList.Count; ++i)
                    {
                        PetNewInfo petTalentInfo = _petList[i];
                        if (!petIds.Contains(petTalentInfo.petId))
                        {
                            petIds.Add(petTalentInfo.petId);
                        }
                    }
                    AddActivePet(petIds.ToArray());
                }

                HotfixEventUtil.DispatchEvent("NewPetAwardPetsGet");
            };
            SocketConnection.SendAsyncDiscRetry("c4160", null, open, null);
        }

        /// <summary>
        /// Appends each given id not already present, creating the list first if it is null. The
        /// params form lets callers pass one id or an array. A null or empty argument still leaves
        /// an empty list in place.
        /// </summary>
        private static void AddActivePet(params uint[] petIds)
        {
            if (_awardPetList == null)
            {
                _awardPetList = new List<uint>();
            }
            if (petIds == null || petIds.Length == 0)
            {
                return;
            }
            for (int i = 0; i < petIds.Length; ++i)
            {
                if (!_awardPetList.Contains(petIds[i]))
                {
                    _awardPetList.Add(petIds[i]);
                }
            }
        }

        /// <summary>
        /// Returns true only if petId is in the activated list. A null or empty list gives false.
        /// </summary>
        public static bool IsPetActive(uint petId)
        {
            if (_awardPetList == null || _awardPetList.Count <= 0)
            {
                return false;
            }
            return _awardPetList.Contains(petId);
        }

        /// <summary>
        /// Red point for awards: true as soon as any activated pet's award, found through its pet
        /// definition, has not reached its client-side limit according to AwardManager. An empty
        /// list gives false.
        /// </summary>
        public static bool isRedPoint()
        {
            if (_awardPetList == null || _awardPetList.Count <= 0)
            {
                return false;
            }
            for (int i = 0; i < _awardPetList.Count; i++)
            {
                if (!AwardManager.IsToLimitClient(PetUpgradeDefined.GetInstance().GetPetDefinitionById(_awardPetList[i]).awardId))
                {
                    return true;
                }
            }
            return false;
        }

        //灵宠脱下
        public static void ReqPetDownLine(List<uint> list)
        {
            if (list == null || list.Count <= 0)
            {
                return;
            }

            SocketConnection.SendAsyncDiscRetry("c4153", new SpTable("Uid", new SpList<uint>(list)), (sp) =>
            {
                //更新本地数据
                for (int i = 0; i < list.Count; i++)
                {
                    PetNewInfo info = GetPetInfoByUid(list[i]);
                    if (info != null)
                    {
                        info.team.Clear();
                    }
                }

                HotfixEventUtil.DispatchEvent("NewPetDownLineEvent", list);
            });
        }

        /// <summary>
        /// Swaps growth between two pets after the server confirms. Level and advance are
        /// exchanged, and bond slots move through ExchangeDependents. When qualities differ, each
        /// pet takes the definition id of its own cultivate line at the other pet's quality. For
        /// example, with pet1 at quality 3 and pet2 at quality 5, pet1 gets its line's quality 5
        /// id, pet2 gets its line's quality 3 id, and SetActivePet(4, 5, def1) marks pet1's line at
        /// qualities 4 and 5 as active. A null pet sends nothing.
        /// </summary>
        public static void ReqPetExchange(PetNewInfo pet1, PetNewInfo pet2)
        {
            if (pet1 == null || pet2 == null)
            {
                return;
            }

            Action<SpRpcResult> result = (p) =>
            {
                // All six values are read into locals before any assignment, because the swap
                // below overwrites the fields they come from.
                uint lvl1 = pet1.level;
                uint adv1 = pet1.advance;
                uint qua1 = pet1.quality;

                uint lvl2 = pet2.level;
                uint adv2 = pet2.advance;
                uint qua2 = pet2.quality;

                // The definitions are read before petId is reassigned, so each one still refers to
                // the pet's line as it was before the swap.
                NewPetDefinition def1 = pet1.definition;
                NewPetDefinition def2 = pet2.definition;
                if (qua1 != qua2)
                {
                    // If no definition exists for a line at the target quality, that pet keeps its
                    // petId, while level and advance are still swapped.
                    NewPetDefinition def1Real = PetUpgradeDefined.GetInstance().GetPetDefByCultivateUidAndQuality(def1.cultivateUids, qua2);
                    NewPetDefinition def2Real = PetUpgradeDefined.GetInstance().GetPetDefByCultivateUidAndQuality(def2.cultivateUids, qua1);

                    //对换示灵宠ID
                    if (def1Real != null)
                    {
                        pet1.petId = def1Real.id;
                    }
                    if (def2Real != null)
                    {
                        pet2.petId = def2Real.id;
                    }

                    // Only the pet that moves up gets its line marked active, from one above its
                    // old quality through the new one.
                    if (qua1 > qua2)
                    {
                        SetActivePet(qua2 + 1, qua1, def2);
                    }
                    else
                    {
                        SetActivePet(qua1 + 1, qua2, def1);
                    }
                }

                pet1.level = lvl2;
                pet2.level = lvl1;
                pet1.advance = adv2;
                pet2.advance = adv1;
                ExchangeDependents(pet1, pet2);

                DispatchPetExchange(pet1.uid, pet2.uid);
                ShowPetGet(pet1, pet2);
            };
            SocketConnection.SendAsyncDiscRetry("c4211", new SpTable("Uid", pet1.uid, "ToUid", pet2.uid), result, null);
        }
        
        /// <summary>
        /// Gives each pet the other's slot objects, so positions, levels and skill choices travel
        /// with the swap. Every slot's mainId is repointed to its new owner, and its uid is set to
        /// 0. Pets that were bound in those slots are released with mainPetId 0 and are not moved
        /// over.
        /// </summary>
        private static void ExchangeDependents(PetNewInfo pet1, PetNewInfo pet2)
        {
            List<PetNewDependentsInfo> dependents1 = new List<PetNewDependentsInfo>();
            List<PetNewDependentsInfo> dependents2 = new List<PetNewDependentsInfo>();

            // The contents are copied first because pet1's list is cleared before pet2's slots are
            // handed over and pet1's old slots are read later.
            dependents1.AddRange(pet1.dependents);
            dependents2.AddRange(pet2.dependents);
            pet1.dependents.Clear();
            for (int i = 0; i < dependents2.Count; i++)
            {
                PetNewDependentsInfo dependent = dependents2[i];

                // CleanInfoCache runs before dependent.info is read below.
                dependent.CleanInfoCache();
                dependent.mainId = pet1.uid;
                if (dependent.uid != 0)
                {
                    PetNewInfo info = dependent.info;
                    if (info != null)
                    {
                        info.mainPetId = 0;
                    }
                }
                dependent.uid = 0;
            }
            pet1.dependents.AddRange(dependents2);

            pet2.dependents.Clear();
            for (int i = 0; i < dependents1.Count; i++)
            {
                PetNewDependentsInfo dependent = dependents1[i];

                dependent.CleanInfoCache();
                dependent.mainId = pet2.uid;
                if (dependent.uid != 0)
                {
                    PetNewInfo info = dependent.info;
                    if (info != null)
                    {
                        info.mainPetId = 0;
                    }
                }
                dependent.uid = 0;
            }
            pet2.dependents.AddRange(dependents1);
        }

        /// <summary>
        /// Marks the definitions of def's cultivate line as active for every quality from min to
        /// max inclusive, skipping qualities with no definition. For example, min 4 and max 5 adds
        /// the ids for qualities 4 and 5. If min is greater than max, nothing is added.
        /// </summary>
        private static void SetActivePet(uint min, uint max, NewPetDefinition def)
        {
            for (uint i = min; i <= max; i++)
            {
                NewPetDefinition temp = PetUpgradeDefined.GetInstance().GetPetDefByCultivateUidAndQuality(def.cultivateUids, i);
                if (temp != null)
                {
                    AddActivePet(temp.id);
                }
            }
        }

        /// <summary>
        /// Shows both pets as gained, using the petIds as they are after the exchange, with counts
        /// hidden.
        /// </summary>
        private static void ShowPetGet(PetNewInfo pet1, PetNewInfo pet2)
        {
            List<ItemGetInfo> getInfos = new List<ItemGetInfo>();

            ItemGetInfo temp = new ItemGetInfo();
            temp.id = pet1.petId;
            temp.count = 1;
            temp.type = 13;
            temp.isShowCount = false;
            getInfos.Add(temp);

            temp = new ItemGetInfo();
            temp.id = pet2.petId;
            temp.count = 1;
            temp.type = 13;
            temp.isShowCount = false;
            getInfos.Add(temp);

            UIManager.ShowModule("ItemGetPanel", string.Empty, getInfos, (byte)1);
        }

        //灵宠列表请求
        public static void ReqPetInfoList()
        {
            Action<SpRpcResult> open = delegate (SpRpcResult sp)
            {
                _petList.Clear();
                if (sp.Data != null)
                {
                    SpObject[] datas = sp.Data.ToArray();
                    if (datas != null)
                    {
                        for (int i = 0; i < datas.Length; i++)
                        {
                            // Every entry gets a new object here, so references held from before
                            // the reload are no longer in the cache, as GetPetInfoByInfo can show.
                            PetNewInfo info = PetNewInfo.CreateFromProto(datas[i]);
                            if (info.definition != null)
                            {
                                _petList.Add(info);
                            }
                        }
                    }
                }
                //加载列表后
                HotfixEventUtil.DispatchEvent("NewPetReqListEvent");
                ReqAwardPets();

                PetSkinManager.Initialize();
            };

            Action<SpRpcResult> fail = delegate (SpRpcResult sp)
            {
                _petList.Clear();
            };

            //请求灵宠列表
            SocketConnection.SendAsyncDiscRetry("c4133", null, open, fail);
        }

        //灵宠解散
        public static void ReqDisolvePets(uint id)
        {
            // Dismisses one pet by uid. Gain collection is opened before sending so refunded items
            // gather and are shown in the reply. Each uid in the reply has its bonds unlinked and
            // is removed from the cache.
            Action<SpRpcResult> open = delegate (SpRpcResult sp)
            {
                PetNewInfo info = null;
                List<uint> uids = SpUtil.ToUintList(sp.Data["Uid"]);
                if (uids != null && uids.Count > 0)
                {
                    for (int i = 0; i < uids.Count; i++)
                    {
                        info = GetPetInfoByUid(uids[i]);
                        if (info != null)
                        {
                            UpdateDependentsFromRemove(info);
                            _petList.Remove(info);
                        }
                    }
                }
                PropertyManager.ShowItemList(string.Empty, 1);
                // The event carries the lookup for the last uid in the reply, which is null if
                // that uid was not cached or the reply listed none.
                HotfixEventUtil.DispatchEvent("NewPetDisloveEvent", info);
            };
            PropertyManager.OpenGet();
            SocketConnection.SendAsync("c4130", new SpTable("Uid", new SpList<uint>(new uint[] { id })), open, null);
        }

        //灵宠培养
        public static void ReqUpgradePet(uint uid, List<uint> costUid)
        {
            PropertyManager.OpenGet();
            PetNewInfo info = GetPetInfoByUid(uid);
            PetNewDependentsInfo dependentsInfo = null;
            List<PetNewDependentsInfo> dependents = null;
            PetSkinInfo petSkinInfo = null;
            
            if (info != null)
            {
                //灵宠羁绊
                if (info.mainPetId != 0)
                {
                    PetNewInfo mainInfo = GetPetInfoByUid(info.mainPetId);
                    if (mainInfo != null)
                    {
                        for (int i = 0; i < mainInfo.dependents.Count; i++)
                        {
                            PetNewDependentsInfo dependentsInfo1 = mainInfo.dependents[i];
                            if (dependentsInfo1.uid == uid)
                            {
                                // Only the first slot holding this uid is captured.
                                dependentsInfo = dependentsInfo1;
                                break;
                            }
                        }
                    }
                }

                //灵宠皮肤
                dependents = info.dependents;
                petSkinInfo = info.petSkinInfo;
            }

            Action<SpRpcResult> open = delegate (SpRpcResult sp)
            {
                if (sp != null && sp.Data != null && sp.Data["Uid"] != null)
                {
                    uint newUid = sp.Data["Uid"].AsUint();
                    PetNewInfo newPetInfo = GetPetInfoByUid(newUid);
                    if (newPetInfo != null)
                    {
                        //灵宠羁绊，设置自己以及主灵宠
                        if (dependentsInfo != null)
                        {
                            // Points the main pet's slot at the new uid and gives the new pet the
                            // same main, keeping both sides of the bond in agreement.
                            dependentsInfo.uid = newUid;
                            newPetInfo.mainPetId = dependentsInfo.mainId;
                        }

                        //灵宠羁绊，子羁绊灵宠的主id修改
                        if (dependents != null && dependents.Count > 0)
                        {
                            // The new pet takes over the old pet's slot list object itself, not a
                            // copy.
                            newPetInfo.dependents = dependents;
                            for (int i = 0; i < newPetInfo.dependents.Count; i++)
                            {
                                if (newPetInfo.dependents[i].info != null)
                                {
                                    // Only slots whose info resolves are repointed. Empty slots
                                    // keep their previous mainId.
                                    newPetInfo.dependents[i].mainId = newPetInfo.uid;
                                    newPetInfo.dependents[i].info.mainPetId = newPetInfo.uid;
                                }
                            }
                        }

                        //灵宠皮肤
                        if (petSkinInfo != null)
                        {
                            // Links the skin both ways: the skin points at the new pet, and the
                            // new pet records the skin's uid.
                            petSkinInfo.petUid = newPetInfo.uid;
                            newPetInfo.skinUid = petSkinInfo.uid;
                        }
                        
                        PropertyManager.ShowItemList(string.Empty, 1);
                        UIManager.ShowModule("PetGetPanel", newPetInfo);
                    }

                    //培养刷新
                    HotfixEventUtil.DispatchEvent("NewPetUpgrdeEvent");
                }
            };
            SocketConnection.SendAsyncDiscRetry("c4132", new SpTable("Uid", uid, "CostUid", new SpList<uint>(costUid.ToArray())), open, null);
        }

        //灵宠进阶信息
        public static void ReqAdvancePet(uint uId)
        {
            Action<SpRpcResult> result = sp =>
            {
                if (sp != null && sp.Data != null && sp.Data["Uid"] != null)
                {
                    PetNewInfo info = GetPetInfoByUid(sp.Data["Uid"].AsUint());
                    if (info != null)
                    {
                        info.advance++;
                        UIManager.ShowModule("PetAdvanceUpResultPanel", info);
                    }

                    HotfixEventUtil.DispatchEvent("NewPetAdvanceEvent", info);
                }
            };
            SocketConnection.SendAsync("c4131", new SpTable("Uid", uId), result);
        }

        //灵宠咒力培养
        public static void ReqLevelUpPet(uint id, uint level = 1)
        {
            Action<SpRpcResult> result = sp => 
            {
                if (sp != null && sp.Data != null && sp.Data["Uid"] != null)
                {
                    PetNewInfo info = GetPetInfoByUid(sp.Data["Uid"].AsUint());
                    if (info != null)
                    {
                        info.level += level;
                    }
                }

                //灵宠详细刷新
                HotfixEventUtil.DispatchEvent("NewPetLevelUpEvent", id);
            };


            Action<SpRpcResult> fail = sp => 
            {

                //灵宠详细刷新
                HotfixEventUtil.DispatchEvent("NewPetLevelUpEvent", id);
            };
            SocketConnection.SendAsync("c4129", new SpTable("Uid", id, "LevelUp", level), result, fail);
        }

        //从全量列表中更具UID获取灵宠综合
        public static PetNewInfo GetPetInfoByUid(uint uid)
        {
            if (_petList != null && _petList.Count > 0)
            {
                for (int i = 0; i < _petList.Count; i++)
                {
                    if (_petList[i].uid == uid)
                    {
                        return _petList[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reference membership test: true only if this exact object is still in the cache, which
        /// tells a caller whether a held reference is stale after a reload or removal.
        /// </summary>
        public static bool GetPetInfoByInfo(PetNewInfo info)
        {
            if (_petList.IndexOf(info) == -1)
            {
                return false;
            }
            return true;
        }

        private static void DispatchPetExchange(uint petUid1, uint petUid2)
        {
            if (OnPetExchange != null)
            {
                OnPetExchange(petUid1, petUid2);
            }
        }

        /// <summary>
        /// Sends a batch of level and advance steps, pairing type[i] with levelup[i] up to the
        /// shorter list. Type 1 steps carry LevelUp and add to the level total. Type 2 steps add
        /// one advance each. Other types are sent with only Type and are not applied locally. For
        /// example, type [1, 2, 1] with levelup [3, 0, 2] adds 5 levels and 1 advance on success.
        /// </summary>
        public static void ReqOneClickLevelUp(uint petUid, List<int> type, List<int> levelup)
        {
            if (type == null || levelup == null)
            {
                return;
            }
            int len = Math.Min(type.Count, levelup.Count);
            if (len <= 0)
            {
                return;
            }

            List<SpObject> stepList = new List<SpObject>();
            byte advanceTimes = 0;
            uint levelCount = 0;
            for (int i = 0; i < len; i++)
            {
                SpObject step = new SpObject();
                stepList.Add(step);

                step.Insert("Type", type[i]);
                if (type[i] == 1)
                {
                    step.Insert("LevelUp", levelup[i]);
                    levelCount += (uint)levelup[i];
                }
                else if (type[i] == 2)
                {
                    advanceTimes++;
                }
            }

            // The totals are applied once, after the whole batch succeeds, and not step by step.
            Action<SpRpcResult> success = result =>
            {
                PetNewInfo info = GetPetInfoByUid(petUid);
                if (info != null)
                {
                    info.level += levelCount;
                    info.advance += advanceTimes;
                }

                DispatchOneClickLevelUp(petUid);
            };

            // On error nothing changes locally. An alert appears only when the error has non-empty
            // details.
            Action<SpRpcResult> error = result =>
            {
                string title = ErrorDefined.GetInstance().GetSubTitle(result.Protocol.Name, result.Error);
                string message = ErrorDefined.GetInstance().GetDetails(result.Error);
                if (!string.IsNullOrEmpty(message))
                {
                    AlertInfo info = new AlertInfo();
                    info.title = LangDefined.GetText("提示");
                    info.subTitle = title;
                    info.message = message;
                    UIManager.ShowAlert("DefaultAlertPanel", info);
                }
            };

            SocketConnection.SendAsync("c4235", new SpTable("Uid", petUid, "StepList", new SpList<SpObject>(stepList)), success, error);
        }

        private static void DispatchOneClickLevelUp(uint heroUid)
        {
            if (OnOneClickLevelUp != null)
            {
                OnOneClickLevelUp(heroUid);
            }
        }

        /// <summary>
        /// On success makes sure a slot exists at pos. A new slot starts empty at level 1 with
        /// skillPos equal to pos and the owner as mainId. An existing slot is left as it is. The
        /// open hook fires in both cases.
        /// </summary>
        public static void ReqOpenDependents(PetNewInfo info, uint pos)
        {
            Action<SpRpcResult> result = delegate (SpRpcResult result1)
            {
                PetNewDependentsInfo dependents = info.GetDependentsInfo(pos);
                if (dependents == null)
                {
                    dependents = new PetNewDependentsInfo();
                    dependents.pos = pos;
                    dependents.mainId = info.uid;
                    dependents.level = 1;
                    dependents.skillPos = (int)pos;
                    info.dependents.Add(dependents);
                }

                DispatchOpenDependents(info.uid, pos);
            };

            SocketConnection.SendAsyncDiscRetry("c4293", new SpTable("Uid", info.uid), result);
        }

        private static void DispatchOpenDependents(uint uid, uint pos)
        {
            if (OnOpenDependents != null)
            {
                OnOpenDependents(uid, pos);
            }
        }

        //羁绊镶嵌
        public static void ReqWearDependents(PetNewInfo info, uint pos, PetNewInfo selectInfo, bool isRemove = false)
        {
            Action<SpRpcResult> result = delegate
            {
                if (isRemove)
                {
                    PetNewDependentsInfo dependents = info.GetDependentsInfo(pos);
                    if (dependents != null)
                    {
                        dependents.uid = 0;
                    }
                    if (selectInfo != null)
                    {
                        selectInfo.mainPetId = 0;
                    }
                }
                else
                {
                    /*
                     * A:B C
                     * A请求和B绑定
                     * A、B、C三者交换
                     */
                    uint oldMainId = selectInfo.mainPetId;
                    uint currPetId = 0;
                    PetNewDependentsInfo currDependents = info.GetDependentsInfo(pos);
                    if (currDependents != null)
                    {
                        currPetId = currDependents.uid;
                        currDependents.uid = selectInfo.uid;
                        selectInfo.mainPetId = info.uid;
                    }

                    if (oldMainId != 0)
                    {
                        PetNewInfo oldMain = GetPetInfoByUid(oldMainId);
                        if (oldMain != null)
                        {
                            for (int i = 0; i < oldMain.dependents.Count; i++)
                            {
                                PetNewDependentsInfo oldDependent = oldMain.dependents[i];
                                if (oldDependent != currDependents && oldDependent.uid == selectInfo.uid)
                                {
                                    if (currPetId != 0)
                                    {
                                        PetNewInfo curr = GetPetInfoByUid(currPetId);
                                        if (curr == null)
                                        {
                                            // If C is no longer cached, the loop stops and M's old
                                            // slot keeps B's uid.
                                            break;
                                        }
                                        oldDependent.uid = curr.uid;
                                        curr.mainPetId = oldMain.uid;
                                    }
                                    else
                                    {
                                        oldDependent.uid = 0;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    else if (currPetId != 0)
                    {
                        PetNewInfo curr = GetPetInfoByUid(currPetId);
                        if (curr != null)
                        {
                            curr.mainPetId = 0;
                        }
                    }
                }

                DispatchWearDependents(info.uid, pos);
            };

            // In bind mode selectInfo must not be null, because its uid is sent and the reply
            // handler reads it.
            if (isRemove)
            {
                SocketConnection.SendAsyncDiscRetry("c4294", new SpTable("Uid", info.uid, "Pos", pos, "IsRemove", isRemove), result);
            }
            else
            {
                SocketConnection.SendAsyncDiscRetry("c4294", new SpTable("Uid", info.uid, "Pos", pos, "PetUid", selectInfo.uid), result);
            }
        }

        private static void DispatchWearDependents(uint uid, uint pos)
        {
            if (OnWearDependents != null)
            {
                OnWearDependents(uid, pos);
            }
        }

        /// <summary>
        /// On success adds levelUp to the level of the slot at pos. A missing slot is ignored, but
        /// the hook still fires.
        /// </summary>
        public static void ReqUpDependents(PetNewInfo info, uint pos, uint levelUp)
        {
            Action<SpRpcResult> result = delegate (SpRpcResult result1)
            {
                PetNewDependentsInfo dependents = info.GetDependentsInfo(pos);
                if (dependents != null)
                {
                    dependents.level += levelUp;
                }

                DispatchUpDependents(info.uid, pos);
            };

            SocketConnection.SendAsyncDiscRetry("c4295", new SpTable("Uid", info.uid, "Pos", pos, "LevelUp", levelUp), result);
        }

        private static void DispatchUpDependents(uint uid, uint pos)
        {
            if (OnUpDependents != null)
            {
                OnUpDependents(uid, pos);
            }
        }

        //羁绊技能选择
        public static void ReqSelectSkillDependents(PetNewInfo info, uint pos, int skillPos)
        {
            Action<SpRpcResult> result = delegate (SpRpcResult result1)
            {
                PetNewDependentsInfo dependents = info.GetDependentsInfo(pos);
                if (dependents != null)
                {
                    dependents.skillPos = skillPos;
                }

                DispatchSelectSkillDependents(info.uid, pos);
            };

            SocketConnection.SendAsyncDiscRetry("c4296", new SpTable("Uid", info.uid, "Pos", pos, "SkillPos", skillPos), result);
        }

        private static void DispatchSelectSkillDependents(uint uid, uint pos)
        {
            if (OnSelectSkillDependents != null)
            {
                OnSelectSkillDependents(uid, pos);
            }
        }

        /// <summary>
        /// Red point for bonds: a pet bound into another pet's slot never shows one. Otherwise it
        /// shows when a new slot could be opened.
        /// </summary>
        public static bool IsRedPoint(PetNewInfo petInfo)
        {
            if (petInfo != null)
            {
                if (petInfo.mainPetId != 0)
                {
                    return false;
                }

                return IsCanOpenDependents(petInfo);
            }
            return false;
        }

        /// <summary>
        /// Decides whether the next unopened bond slot can be opened now. The pet needs quality at
        /// least MinQuality, and either maximum level for that quality or quality above MinQuality.
        /// The candidate index starts at dependents.Count + 1. For example, with 2 open slots the
        /// level-1 row of index 3 is checked. The result depends only on the first index that has a
        /// valid cost row.
        /// </summary>
        public static bool IsCanOpenDependents(PetNewInfo petInfo)
        {
            if (petInfo != null)
            {
                if (petInfo.quality >= NewPetSpouseDefined.MinQuality)
                {
                    uint levelMax = PetUpgradeDefined.GetInstance().GetPetExpMaxLevel(petInfo.quality);
                    if (petInfo.level >= levelMax || petInfo.quality > NewPetSpouseDefined.MinQuality)
                    {
                        Dictionary<uint, NewPetSpouseDefintion> dict = NewPetSpouseDefined.GetInstance().dict;

                        for (int i = petInfo.dependents.Count + 1; i <= dict.Count; i++)
                        {
                            NewPetSpouseLevelDefintion levelDef = NewPetSpouseDefined.GetInstance().GetLevelDef((uint)i, 1);
                            if (levelDef != null)
                            {
                                // A slot type above 1 needs the slot at pos type - 1 to exist and
                                // be at its max level. Otherwise the search stops with false.
                                if (levelDef.type > 1)
                                {
                                    PetNewDependentsInfo perceding = petInfo.dependents.Find((p) =>
                                    {
                                        return p.pos == levelDef.type - 1;
                                    });
                                    if (perceding == null ||
                                        perceding.def == null ||
                                        perceding.level < perceding.def.maxLevel)
                                    {
                                        break;
                                    }
                                }
                                // Cost rows whose item and count arrays differ in length, or are
                                // missing, are skipped, and the loop moves to the next index.
                                if (levelDef.costItems != null && levelDef.costNum != null && levelDef.costItems.Length == levelDef.costNum.Length)
                                {
                                    bool isCanLevel = true;
                                    for (uint j = 0; j < levelDef.costItems.Length; j++)
                                    {
                                        uint costId = levelDef.costItems[j];
                                        uint costCount = levelDef.costNum[j];
                                        // Each cost item must be held in at least the listed
                                        // count, and the first shortfall marks the slot as
                                        // unaffordable.
                                        if (ItemManager.GetItemCount(costId) < costCount)
                                        {
                                            isCanLevel = false;
                                            break;
                                        }
                                    }
                                    if (isCanLevel)
                                    {
                                        return true;
                                    }
                                    // Only the first index with a valid cost row is judged, so an
                                    // unaffordable slot gives false without checking later ones.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
