/*
 * Replaces several HeroInfo members with hotfix versions and adds extension helpers that keep
 * extra hero state in two side dictionaries: the string-valued passHotData and the object-valued
 * emptyHotObject. Skin-related getters first run SetSkinDef, which picks the definition named by
 * the ShowClothes entry or, without one, the rank base skin for unitId and rank; they then defer
 * to a stored wxb.Hotfix handle or, for the model id, compute the result here. ParseExtend reads a
 * proto SpObject and ParseExtendHashTable reads a decoded Hashtable. Both fill in clothes, shown
 * clothes, attributes, rank-up returns, magic libraries, gems, faeries and energize groups. The
 * energize helpers create "EnergizeList" on demand and pad each group's skills to the count the
 * hero's rank allows.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Qingame.Collections;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.Faeries;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame.Sproto;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Methods marked wxb.ReplaceFunction carry HeroInfo member names, including get_/set_ accessor
    /// names, and take the hero as their first argument. The other public statics are extension
    /// helpers that those methods also use.
    /// </summary>
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(HeroInfo))]
    public static class HotHeroInfo
    {
        /// <summary>
        /// Each __Hotfix_ field is invoked with the hero only after the skin definition has been
        /// refreshed. Its object result is cast to the getter's return type. get_modelId has no
        /// such field and computes its value here.
        /// </summary>
        private static wxb.Hotfix __Hotfix_get_iconId;
        private static wxb.Hotfix __Hotfix_get_cardId;
        private static wxb.Hotfix __Hotfix_get_activeDrawId;
        private static wxb.Hotfix __Hotfix_get_drawId;
        private static wxb.Hotfix __Hotfix_get_spineSkin;

        /// <summary>
        /// One selectable set of energize skills. index identifies the set, and index 1 is seeded
        /// from HeroInfo.energizeSkills. energizeSkills holds one skill id per slot. IsSet marks
        /// the set in use, as read by GetHeroEnergizeGroupIndex.
        /// </summary>
        public class EnergizeGroup
        {
            public int index;
            public List<uint> energizeSkills = new List<uint>();
            public bool IsSet;

            /// <summary>
            /// Builds a group from one EnergizeList proto entry, with absent fields keeping
            /// defaults. A missing Index gives 0, a missing IsSet gives false, and a missing
            /// EnergizeSkill gives a fresh empty list rather than null.
            /// </summary>
            public static EnergizeGroup CreateFromProto(SpObject sp)
            {
                var group = new EnergizeGroup();
                if (sp["Index"] != null)
                {
                    group.index = sp["Index"].AsInt();
                }
                if (sp["EnergizeSkill"] != null)
                {
                    group.energizeSkills = sp["EnergizeSkill"].ToUintList();
                }
                else
                {
                    group.energizeSkills = new List<uint>();
                }
                if (sp["IsSet"] != null)
                {
                    group.IsSet = sp["IsSet"].AsBoolean();
                }
                return group;
            }
        }

        /// <summary>
        /// Writes the private _skinId field directly, then refreshes the skin definition with flag
        /// true, so a hero with no skinDef yet can receive its rank base skin. SetSkinDef does not
        /// read skinId itself; its choice comes from ShowClothes, the current skinDef, unitId and
        /// rank.
        /// </summary>
        [wxb.ReplaceFunction]
        public static void set_skinId(HeroInfo info, uint skinId)
        {
            ClassPrivateTool.SetPrivateField(info, "_skinId", skinId, typeof(HeroInfo));
            SetSkinDef(info);
        }

        /// <summary>
        /// Recomputes _skinDef only when it no longer matches what should be shown. It writes only
        /// when a candidate was found, so a failed lookup keeps the old definition. With flag
        /// false, a hero with no skinDef is left without one, but an existing stale one is still
        /// corrected.
        /// </summary>
        private static void SetSkinDef(this HeroInfo info, bool flag = true)
        {
            SkinDefinition fitSkinDef = null;
            SkinDefinition oldDef = info.skinDef;
            uint showClothes = GetHeroShowClothes(info);
            // Example: a hero holding the rank base skin for rank 4 that has reached rank 5 fails
            // the parm check below and is given the rank 5 base skin.
            if (showClothes == 0)  // ShowClothes里没值，则需要检查皮肤了
            {
                if (oldDef == null)
                {
                    if (flag)
                    {
                        fitSkinDef = SkinDefinitionExtend.GetRankBaseSkin(info.unitId, info.rank);
                    }
                }
                else if (oldDef.type != (byte)SkinType.RankBaseSkin ||
                    oldDef.parm != info.rank ||
                    oldDef.chara != info.unitId)
                {
                    // A hero whose unitId or rank is still 0 keeps its current definition, with no
                    // lookup.
                    if (info.unitId != 0 && info.rank != 0)
                    {
                        fitSkinDef = SkinDefinitionExtend.GetRankBaseSkin(info.unitId, info.rank);
                    }
                }
            }
            else  // 有特殊显示的皮肤了
            {
                // Reloads only when the current definition has a different id, so repeated getter
                // calls do no lookup once it matches.
                if (oldDef == null || oldDef.id != showClothes)
                {
                    fitSkinDef = SkinDefined.GetInstance().GetDefinition(showClothes);
                }
            }
            if (fitSkinDef != null)
            {
                ClassPrivateTool.SetPrivateField(info, "_skinDef", fitSkinDef, typeof(HeroInfo));
            }
        }

        /// <summary>
        /// Like get_cardId, this passes flag false: the lookup corrects a stale skin but never
        /// creates a rank base skin for a hero that has none.
        /// </summary>
        [wxb.ReplaceFunction]
        public static uint get_iconId(HeroInfo info)
        {
            SetSkinDef(info, false);
            return (uint)__Hotfix_get_iconId.Invoke(info);
        }

        [wxb.ReplaceFunction]
        public static uint get_cardId(HeroInfo info)
        {
            SetSkinDef(info, false);
            return (uint)__Hotfix_get_cardId.Invoke(info);
        }

        /// <summary>
        /// The draw, spine and model getters pass flag true, so a hero with no skinDef gets its
        /// rank base skin before the value is read.
        /// </summary>
        [wxb.ReplaceFunction]
        public static uint get_activeDrawId(HeroInfo info)
        {
            SetSkinDef(info);
            return (uint)__Hotfix_get_activeDrawId.Invoke(info);
        }

        [wxb.ReplaceFunction]
        public static uint get_drawId(HeroInfo info)
        {
            SetSkinDef(info);
            return (uint)__Hotfix_get_drawId.Invoke(info);
        }

        [wxb.ReplaceFunction]
        public static string get_spineSkin(HeroInfo info)
        {
            SetSkinDef(info);
            return (string)__Hotfix_get_spineSkin.Invoke(info);
        }

        /// <summary>
        /// Resolves the model in this order: the skin's model, possibly swapped for its harmonious
        /// model; then the rank definition's model; then the base definition's model; then 0.
        /// </summary>
        [wxb.ReplaceFunction]
        public static uint get_modelId(HeroInfo info)
        {
            SetSkinDef(info);
            if (info.skinDef != null && info.skinDef.modelId > 0)
            {
                // A result of 0 means the skin always shows its own model. Otherwise a rank base
                // skin shows its own model only if HeroManager reports the unit was ever active. A
                // NewSkinMatchSkin shows its own model only while NewSkinManager reports that skin
                // active; in the other case matchHero is returned. Any other skin type returns its
                // own model.
                uint matchHero = info.skinDef.GetHarmoniousModelId();
                if (matchHero == 0)
                {
                    return info.skinDef.modelId;
                }
                if (info.skinDef.type == (byte)SkinType.RankBaseSkin)
                {
                    if (HeroManager.IsEverActive(info.unitId))
                    {
                        return info.skinDef.modelId;
                    }
                    else
                    {
                        return matchHero;
                    }
                }
                if (info.skinDef.type == (byte)SkinType.NewSkinMatchSkin)
                {
                    if (NewSkinManager.IsActive(info.skinDef.id))
                    {
                        return info.skinDef.modelId;
                    }
                    else
                    {
                        return matchHero;
                    }
                }
                return info.skinDef.modelId;
            }
            // Reached when there is no skinDef or its modelId is 0.
            var rankDef = info.rankDef;
            if (rankDef != null)
            {
                return rankDef.modelId;
            }
            else if (info.definition != null)
            {
                return info.definition.modelId;
            }
            return 0;
        }

        /// <summary>
        /// True when any lock-formation handler returns a nonzero code for the hero's uid and team.
        /// </summary>
        [wxb.ReplaceFunction]
        private static bool get_isInLockTeam(HeroInfo info)
        {
            return LockTeam(info.uid, info.team) != 0;
        }

        /// <summary>
        /// Asks each entry of LockFormationUtil.LockFormationHandler in list order and returns the
        /// first nonzero error code, so later handlers are not asked. A null or empty team returns
        /// 0 without consulting any handler, and so does a pass in which every handler returns 0.
        /// </summary>
        public static int LockTeam(uint uid, List<int> team)
        {
            if (team != null && team.Count > 0)
            {
                foreach (var item in LockFormationUtil.LockFormationHandler)
                {
                    int errcode = item.LockTeam(uid, team);
                    if (errcode != 0)
                    {
                        return errcode;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// ClothesShow is read before Clothes so an explicit show id wins over the one derived from
        /// the costume. MagicLib, Gem and EnergizeList are replaced on every call, so a message
        /// lacking them clears earlier values. The faeries link is likewise cleared before it is
        /// re-read. Attr and clothes change only when present.
        /// </summary>
        [wxb.ReplaceFunction]
        public static void ParseExtend(HeroInfo info, SpObject spObject, string commandId = null)
        {
            // Records whether ClothesShow was sent; when it was, the Clothes block leaves
            // ShowClothes alone.
            bool isSetShow = false;
            if (spObject["ClothesShow"] != null)
            {
                isSetShow = true;
                info.SetHeroShowClothes(spObject["ClothesShow"].AsUint());
            }
            if (spObject["Clothes"] != null) //造型
            {
                ClothesInfo clothesInfo = null;
                uint clothesId = spObject["Clothes"].AsUint();
                // With a ClothesUid, the costume is an existing NewSkinManager entry, bound to
                // this hero through heroUid. If the uid is unknown, clothesInfo stays null, the
                // hero's skin is unchanged, and null is still passed to SetClothesInfo. The
                // Clothes id is not used on this path.
                if (spObject["ClothesUid"] != null)
                {
                    clothesInfo = NewSkinManager.GetInfoByUid(spObject["ClothesUid"].AsUint());
                    if (clothesInfo != null)
                    {
                        if (!isSetShow)
                        {
                            // IsShowClo true clears ShowClothes, leaving SetSkinDef to fall back
                            // to the rank base skin. False or absent makes the costume's skin the
                            // shown one.
                            bool isShowClo = false;
                            if (spObject["IsShowClo"] != null)
                            {
                                isShowClo = spObject["IsShowClo"].AsBoolean();
                            }
                            if (isShowClo)
                            {
                                info.SetHeroShowClothes(0);
                            }
                            else
                            {
                                info.SetHeroShowClothes(clothesInfo.definition.id);
                            }
                        }
                        info.skinId = clothesInfo.definition.id;
                        clothesInfo.heroUid = info.uid;
                    }
                }
                else
                {
                    // Without a ClothesUid, a standalone ClothesInfo is built from the Clothes id
                    // at level 1, unless ClothesLevel is sent. It is not linked back to the hero
                    // through heroUid.
                    uint level = 1;
                    if (spObject["ClothesLevel"] != null)
                    {
                        level = spObject["ClothesLevel"].AsUint();
                    }
                    clothesInfo = new ClothesInfo(clothesId);
                    clothesInfo.level = level;
                    if (!isSetShow && !isSetShow)
                    {
                        bool isShowClo = false;
                        if (spObject["IsShowClo"] != null)
                        {
                            isShowClo = spObject["IsShowClo"].AsBoolean();
                        }
                        if (isShowClo)
                        {
                            info.SetHeroShowClothes(0);
                        }
                        else
                        {
                            info.SetHeroShowClothes(clothesInfo.definition.id);
                        }
                    }
                    info.skinId = clothesInfo.definition.id;
                }
                NewSkinManager.SetClothesInfo(info, clothesInfo);
            }

            // Only string keys whose values are boxed as double are copied into the DoubleTable;
            // other entries are dropped. If the JSON does not decode to a Hashtable, an empty
            // table is still stored under "Attr", replacing any earlier one.
            if (spObject["AttrJson"] != null)
            {
                var json = spObject["AttrJson"].AsString();
                var attr = new DoubleTable();
                var jsonTable = JsonUtil.jsonDecode(json) as Hashtable;
                if (jsonTable != null)
                {
                    foreach (var key in jsonTable.Keys)
                    {
                        if (key is string && jsonTable[key] is double)
                        {
                            attr.AddValue((string)key, (double)jsonTable[key]);
                        }
                    }
                }
                if (info.emptyHotObject == null)
                {
                    info.emptyHotObject = new Dictionary<string, object>();
                }
                info.emptyHotObject["Attr"] = attr;
            }

            // Rank-up returns are parsed only for command "c3003". Each ReturnList entry has a
            // Rank, which is 0 when absent, and a Camp list in which every value counts once for
            // its camp and rank pair. Example: Rank 5 with Camp [2, 2, 3] yields camp 2 rank 5 num
            // 2 and camp 3 rank 5 num 1.
            if (commandId == "c3003" && spObject["ReturnList"] != null)
            {
                var rankUpCostList = spObject["ReturnList"].ToSpObjectArray();
                if (rankUpCostList != null)
                {
                    var rankUpInfo = new HeroRankUpCostInfo();
                    for (int i = 0; i < rankUpCostList.Length; i++)
                    {
                        var rankUpCost = rankUpCostList[i];
                        uint rank = 0;
                        if (rankUpCost["Rank"] != null)
                        {
                            rank = rankUpCost["Rank"].AsUint();
                        }
                        if (rankUpCost["Camp"] != null)
                        {
                            var costList = rankUpCost["Camp"].ToSpObjectArray();
                            for (int j = 0; j < costList.Length; j++)
                            {
                                uint camp = costList[j].AsUint();
                                // The search covers all records built so far, so equal camp and
                                // rank pairs from separate ReturnList entries also merge into one
                                // record.
                                var cost = rankUpInfo.costHeroInfos.Find(p => p.camp == camp && p.rank == rank);
                                if (cost != null)
                                {
                                    cost.num++;
                                }
                                else
                                {
                                    cost = new CostHeroInfo();
                                    cost.camp = camp;
                                    cost.num = 1;
                                    cost.rank = rank;
                                    rankUpInfo.costHeroInfos.Add(cost);
                                }
                            }
                        }
                    }
                    HotfixHeroManager.SetReturnInfo(info, rankUpInfo);
                }
            }

            // Entries without Index are skipped. Id and AttrId keep HeroMagicLibInfo's defaults
            // when absent.
            var libList = new List<HeroMagicLibInfo>();
            if (spObject["MagicLibList"] != null)
            {
                var librarys = spObject["MagicLibList"].ToSpObjectArray();
                if (librarys != null)
                {
                    for (int i = 0; i < librarys.Length; ++i)
                    {
                        SpObject protoSpObj = librarys[i];
                        if (protoSpObj["Index"] != null)
                        {
                            var libInfo = new HeroMagicLibInfo();
                            libInfo.index = protoSpObj["Index"].AsInt();
                            if (protoSpObj["Id"] != null)
                            {
                                libInfo.id = protoSpObj["Id"].AsUint();
                            }
                            if (protoSpObj["AttrId"] != null)
                            {
                                libInfo.magicAttrId = protoSpObj["AttrId"].AsUint();
                            }

                            libList.Add(libInfo);
                        }
                    }
                }
            }
            // When the message has no index 1 library, one is built from the hero's current
            // magicInfo equip and attribute ids. Without magicInfo and without an index 1 entry,
            // the list has no slot 1.
            var maigc = info.magicInfo;
            if (maigc != null)
            {
                var defaultLibInfo = libList.Find(p => p.index == 1);
                if (defaultLibInfo == null)
                {
                    defaultLibInfo = new HeroMagicLibInfo();
                    defaultLibInfo.index = 1;
                    defaultLibInfo.id = maigc.equipId;
                    defaultLibInfo.magicAttrId = maigc.magicAttrId;
                    libList.Add(defaultLibInfo);
                }
            }
            // The list is sorted by ascending index before storing. List.Sort is not stable, so
            // entries sharing an index may come out in any order. libList is never null here, so
            // SetMagicLib always replaces the stored value.
            libList.Sort(LibListSort);
            SetMagicLib(info, libList);

            // Entries without Part are skipped. A part with at least one gem also puts its gem
            // list on the matching equipment's "Gem" slot. An empty part, or one with no
            // equipment, leaves that equipment's earlier value unchanged.
            List<EquipGemstonePartInfo> gemList = new List<EquipGemstonePartInfo>();
            if (spObject["GemList"] != null)
            {
                SpObject[] gems = spObject["GemList"].ToSpObjectArray();
                if (gems != null)
                {
                    for (int i = 0; i < gems.Length; ++i)
                    {
                        SpObject protoSpObj = gems[i];
                        if (protoSpObj["Part"] != null)
                        {
                            EquipGemstonePartInfo gemInfo = EquipGemstonePartInfo.InfoFromProto(protoSpObj);
                            gemList.Add(gemInfo);
                            if (gemInfo.list.Count > 0)
                            {
                                var equipInfo = info.GetEquipInfoByPart(gemInfo.part);
                                if (equipInfo != null)
                                {
                                    if (equipInfo.emptyHotObject == null)
                                    {
                                        equipInfo.emptyHotObject = new Dictionary<string, object>();
                                    }
                                    equipInfo.emptyHotObject["Gem"] = gemInfo.list;
                                }
                            }
                        }
                    }
                }
            }
            // This also ensures emptyHotObject exists for the EnergizeList write at the end, which
            // has no null check of its own.
            if (info.emptyHotObject == null)
            {
                info.emptyHotObject = new Dictionary<string, object>();
            }
            info.emptyHotObject["Gem"] = gemList;

            // Because the link is removed first, a message without Faeries, with 0, or with a uid
            // FaeriesManager does not know leaves the hero with no faeries entry.
            info.passHotData.Remove(FaeriesManager.FaeriesUid);

            if (spObject["Faeries"] != null)
            {
                uint faeriesUid = spObject["Faeries"].AsUint();
                if (faeriesUid != 0)
                {
                    var fanInfo = FaeriesManager.GetFaeriesByUid(faeriesUid);
                    if (fanInfo != null)
                    {
                        // The link goes both ways: the faeries record points at the hero, and the
                        // hero stores the uid as a string.
                        fanInfo.heroUid = info.uid;
                        info.passHotData[FaeriesManager.FaeriesUid] = faeriesUid.ToString();
                    }
                }
            }

            // Entries without Index are skipped. The resulting list always replaces the stored
            // EnergizeList, so an absent EnergizeList leaves an empty list.
            List<EnergizeGroup> energizeGroupList = new List<EnergizeGroup>();
            if (spObject["EnergizeList"] != null)
            {
                foreach (var item in spObject["EnergizeList"].ToSpObjectList())
                {
                    if (item["Index"] != null)
                    {
                      var group = EnergizeGroup.CreateFromProto(item);
                      energizeGroupList.Add(group);
                    }
                }
            }
            info.emptyHotObject["EnergizeList"] = energizeGroupList;
        }

        /// <summary>
        /// Orders by ascending index, and equal indices compare as 0. Example: indices 3, 1, 2 sort
        /// to 1, 2, 3.
        /// </summary>
        static int LibListSort(HeroMagicLibInfo x, HeroMagicLibInfo y)
        {
            if (x.index > y.index)
            {
                return 1;
            }
            else if (x.index < y.index)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Reads the same kinds of data as ParseExtend from a decoded Hashtable, but changes only
        /// keys that are present. It never clears MagicLib, Gem, Attr or EnergizeList. The faeries
        /// id is written under FaeriesManager.FaeriesId rather than FaeriesUid. Most conversions
        /// sit in try blocks whose failures are ignored.
        /// </summary>
        [wxb.ReplaceFunction]
        public static void ParseExtendHashTable(HeroInfo info, System.Collections.Hashtable table, string commandId = null)
        {
            // Each element goes through Convert.ToUInt32, and one failure drops the whole list
            // through the catch below. An empty list stores nothing, so an earlier value stays.
            if (table.ContainsKey("furniture_suit_skill"))
            {
                try
                {
                    if (table["furniture_suit_skill"] is System.Collections.ArrayList)
                    {
                        var skill_list = table["furniture_suit_skill"] as System.Collections.ArrayList;
                        List<uint> furniture_suit_skill = new List<uint>();
                        foreach (object item in skill_list)
                        {
                            furniture_suit_skill.Add(Convert.ToUInt32(item));
                        }
                        if (furniture_suit_skill.Count > 0)
                        {
                            if (info.emptyHotObject == null)
                            {
                                info.emptyHotObject = new Dictionary<string, object>();
                            }
                            info.emptyHotObject["furniture_suit_skill"] = furniture_suit_skill;
                        }
                    }
                }
                catch { }
            }

            bool isSetShow = false;
            if (table.ContainsKey("ClothesShow"))
            {
                try
                {
                    // isSetShow is raised before the conversion, so a ClothesShow that fails to
                    // convert still stops the Clothes block from changing ShowClothes.
                    isSetShow = true;
                    uint clothesShowId = Convert.ToUInt32(table["ClothesShow"]);
                    info.SetHeroShowClothes(clothesShowId);
                }
                catch { }
            }
            if (table.ContainsKey("Clothes"))
            {
                // IsShowClo defaults to false, which makes the costume the shown skin. A value
                // Convert.ToBoolean rejects also counts as false.
                bool isShowClo = false;
                if (table.ContainsKey("IsShowClo"))
                {
                    try
                    {
                        isShowClo = Convert.ToBoolean(table["IsShowClo"]);
                    }
                    catch { }
                }
                uint clothesId = Convert.ToUInt32(table["Clothes"]);
                ClothesInfo clothesInfo = null;
                if (table.ContainsKey("ClothesUid"))
                {
                    clothesInfo = NewSkinManager.GetInfoByUid(Convert.ToUInt32(table["ClothesUid"]));
                    // The stored costume is used only when it exists, its id equals the Clothes
                    // id, and this hero object is in HeroManager's list. Otherwise a level 1
                    // ClothesInfo is built from the Clothes id, exactly as when no ClothesUid is
                    // sent.
                    var heroList = HeroManager.GetList();
                    if (clothesInfo != null && clothesInfo.id == clothesId &&
                        heroList.IndexOf(info) != -1)
                    {
                        if (!isSetShow)
                        {
                            if (isShowClo)
                            {
                                info.SetHeroShowClothes(0);
                            }
                            else
                            {
                                info.SetHeroShowClothes(clothesInfo.definition.id);
                            }
                        }
                        info.skinId = clothesInfo.definition.id;
                        clothesInfo.heroUid = info.uid;
                    }
                    else
                    {      
                        clothesInfo = new ClothesInfo(clothesId);
                        clothesInfo.level = 1;
                        if (!isSetShow)
                        {
                            if (isShowClo)
                            {
                                info.SetHeroShowClothes(0);
                            }
                            else
                            {
                                info.SetHeroShowClothes(clothesInfo.definition.id);
                            }
                        }
                        info.skinId = clothesInfo.definition.id;
                    }
                }
                else
                {
                    clothesInfo = new ClothesInfo(clothesId);
                    clothesInfo.level = 1;
                    if (!isSetShow)
                    {
                        if (isShowClo)
                        {
                            info.SetHeroShowClothes(0);
                        }
                        else
                        {
                            info.SetHeroShowClothes(clothesInfo.definition.id);
                        }
                    }
                    info.skinId = clothesInfo.definition.id;
                }
                NewSkinManager.SetClothesInfo(info, clothesInfo);
            }

            //法宝
            if (table.ContainsKey("FaeriesId"))
            {
                // FaeriesId arrives either as a nested table holding its own FaeriesId or as a
                // plain value, and both forms store a nonzero id. A zero or unconvertible id
                // leaves any stored id unchanged, because the key is never removed here.
                if (table["FaeriesId"] is System.Collections.Hashtable)
                {
                    System.Collections.Hashtable fanInfo = table["FaeriesId"] as System.Collections.Hashtable;
                    if (fanInfo != null && fanInfo.ContainsKey("FaeriesId"))
                    {
                        try
                        {
                            uint faeriesUid = Convert.ToUInt32(fanInfo["FaeriesId"]);
                            if (faeriesUid != 0)
                            {
                                info.passHotData[FaeriesManager.FaeriesId] = faeriesUid.ToString();
                            }
                        }
                        catch { }
                    }
                }
                else
                {
                    try
                    {
                        uint faeriesUid = Convert.ToUInt32(table["FaeriesId"]);
                        if (faeriesUid != 0)
                        {
                            info.passHotData[FaeriesManager.FaeriesId] = faeriesUid.ToString();
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Stores the list object itself, so later changes to libList show through the hero. null
        /// removes the entry rather than storing null.
        /// </summary>
        public static void SetMagicLib(this HeroInfo info, List<HeroMagicLibInfo> libList)
        {
            if (info.emptyHotObject == null)
            {
                info.emptyHotObject = new Dictionary<string, object>();
            }
            if (libList == null)
            {
                if (info.emptyHotObject.ContainsKey("MagicLib"))
                {
                    info.emptyHotObject.Remove("MagicLib");
                }
            }
            else
            {
                info.emptyHotObject["MagicLib"] = libList;
            }
        }

        /// <summary>
        /// Turning the fix off removes only ActivityFix. ActivityFixPos keeps its last value, so
        /// GetActivityFixPos still returns the old cell; only IsActivityFix reports whether the fix
        /// is on.
        /// </summary>
        public static void SetActivityFixPos(this HeroInfo info, bool isFix, int cellIndex)
        {
            if (isFix)
            {
                info.passHotData["ActivityFix"] = "1";
                info.passHotData["ActivityFixPos"] = cellIndex.ToString();
            }
            else
            {
                if (info.passHotData.ContainsKey("ActivityFix"))
                {
                    info.passHotData.Remove("ActivityFix");
                }
            }
        }

        /// <summary>
        /// Only the exact string "1" counts as set.
        /// </summary>
        public static bool IsActivityFix(this HeroInfo info)
        {
            return info.passHotData.ContainsKey("ActivityFix") && info.passHotData["ActivityFix"] == "1";
        }

        /// <summary>
        /// Returns 0 when no position has ever been stored.
        /// </summary>
        public static int GetActivityFixPos(this HeroInfo info)
        {
            if (info.passHotData.ContainsKey("ActivityFixPos"))
            {
                return info.passHotData["ActivityFixPos"].ToInt32();
            }
            return 0;
        }

        /// <summary>
        /// Recommend is stored as "1" and removed when cleared, so a missing key reads as false.
        /// </summary>
        public static bool GetRecommend(this HeroInfo info)
        {
            return info.passHotData.ContainsKey("Recommend") && info.passHotData["Recommend"] == "1";
        }

        public static void SetRecommend(this HeroInfo info, bool isRecommend)
        {
            if (isRecommend)
            {
                info.passHotData["Recommend"] = "1";
            }
            else
            {
                if (info.passHotData.ContainsKey("Recommend"))
                {
                    info.passHotData.Remove("Recommend");
                }
            }
        }

        /// <summary>
        /// True only when "IsAdd2" holds the exact string "1".
        /// </summary>
        public static bool GetNewMysteryIsAdd(this HeroInfo info)
        {
            return info.passHotData.ContainsKey("IsAdd2") && info.passHotData["IsAdd2"] == "1";
        }

        /// <summary>
        /// 0 means no fetter and removes the key rather than storing "0".
        /// </summary>
        public static void SetHeroFetters(this HeroInfo info, uint heroFetterId)
        {
            if (heroFetterId != 0)
            {
                info.passHotData["heroFetter"] = heroFetterId.ToString();
            }
            else
            {
                if (info.passHotData.ContainsKey("heroFetter"))
                {
                    info.passHotData.Remove("heroFetter");
                }
            }
        }

        /// <summary>
        /// Returns 0 for a null hero, a missing entry, or a value uint.TryParse cannot read.
        /// </summary>
        public static uint GetHeroFetters(this HeroInfo info)
        {
            uint heroFetterId;
            if (info != null && info.passHotData.ContainsKey("heroFetter") && uint.TryParse(info.passHotData["heroFetter"], out heroFetterId))
            {
                return heroFetterId;
            }
            return 0;

        }

        /// <summary>
        /// Returns the index of the first group flagged IsSet, in list order. With a null hero, no
        /// list, or no flagged group it falls back to 1.
        /// </summary>
        public static int GetHeroEnergizeGroupIndex(this HeroInfo info)
        {
            if (info != null)
            {
                if (info.emptyHotObject != null &&
                    info.emptyHotObject.ContainsKey("EnergizeList") )
                {
                    var groupList = info.emptyHotObject["EnergizeList"] as List<EnergizeGroup>;
                    if (groupList !=null)
                    {
                        foreach (var item in groupList)
                        {
                            if (item.IsSet)
                            {
                                return item.index;
                            }
                        }
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// Returns the live group for index, creating the dictionary, list and group on demand, so
        /// even a read changes hero state. A found group is topped up by SetDefaultEnergizeGroup
        /// before it is returned. A new group 1 starts from a copy of HeroInfo.energizeSkills, and
        /// other new indices start empty before padding. A null hero returns null.
        /// </summary>
        public static EnergizeGroup GetHeroEnergizeGroup(this HeroInfo info, int index)
        {
            if (info != null)
            {
                if (info.emptyHotObject == null)
                {
                    info.emptyHotObject = new Dictionary<string, object>();
                }
                if (!info.emptyHotObject.ContainsKey("EnergizeList"))
                {
                    info.emptyHotObject["EnergizeList"] = new List<EnergizeGroup>();
                }
                var groupList = info.emptyHotObject["EnergizeList"] as List<EnergizeGroup>;
                foreach (var item in groupList)
                {
                    if (item.index == index)
                    {
                        SetDefaultEnergizeGroup(info, item);
                        return item;
                    }
                }
                var group = new EnergizeGroup();
                group.index = index;
                if (index == 1)
                {
                    group.energizeSkills.AddRange(info.energizeSkills);
                }
                SetDefaultEnergizeGroup(info, group);
                groupList.Add(group);
                return group;
            }
            return null;
        }

        /// <summary>
        /// Returns the stored list itself, creating an empty one if needed, so callers that add or
        /// remove groups change the hero's state. Unlike GetHeroEnergizeGroup, this does not top up
        /// the groups.
        /// </summary>
        public static List<EnergizeGroup> GetAllGroup(this HeroInfo info)
        {
            if (info != null)
            {
                if (info.emptyHotObject == null)
                {
                    info.emptyHotObject = new Dictionary<string, object>();
                }
                if (!info.emptyHotObject.ContainsKey("EnergizeList"))
                {
                    info.emptyHotObject["EnergizeList"] = new List<EnergizeGroup>();
                }
                return info.emptyHotObject["EnergizeList"] as List<EnergizeGroup>;
            }
            return null;

        }

        /// <summary>
        /// Pads the skill list to one entry per rank, from EnergizeStar up to the hero's rank; it
        /// never shortens the list or changes existing entries. Example: with EnergizeStar = S and
        /// rank = S + 2, energizeTimes is 3, and a group holding one skill gets slots 1 and 2 from
        /// ranks S + 1 and S + 2. A rank below EnergizeStar adds nothing.
        /// </summary>
        public static void SetDefaultEnergizeGroup(HeroInfo info, EnergizeGroup group)
        {
            int energizeTimes = info.rank - (HeroStar.EnergizeStar - 1);
            if (group.energizeSkills.Count < energizeTimes)
            {
                for (int i = group.energizeSkills.Count; i < energizeTimes; i++)
                {
                    int nowRank = i + HeroStar.EnergizeStar;
                    var rankUpDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(info.unitId, (byte)nowRank);
                    uint energizeSkillId = 0;
                    // A rank-up definition with no energize skills puts 0 in that slot. Only a
                    // missing definition falls back to the project default for that rank.
                    if (rankUpDef != null)
                    {
                        if (rankUpDef.energizeSkills != null && rankUpDef.energizeSkills.Length > 0)
                        {
                            energizeSkillId = rankUpDef.energizeSkills[0];
                        }
                    }
                    else
                    {
                        energizeSkillId = ProjectDefined.GetInstance().GetEnergizeDefaultSkill((byte)nowRank);
                    }
                    group.energizeSkills.Add(energizeSkillId);
                }
            }
        }

        /// <summary>
        /// Unlike the other flags, false writes "0" instead of removing the key.
        /// GetHeroLegendAddHero treats anything but "1" as false.
        /// </summary>
        public static void SetHeroLegendAddHero(this HeroInfo info, bool isHeroLegendAddHero)
        {
            if (isHeroLegendAddHero)
            {
                info.passHotData["IsAdd3"] = "1";
            }
            else
            {
                info.passHotData["IsAdd3"] = "0";
            }
        }

        public static bool GetHeroLegendAddHero(this HeroInfo info)
        {
            return info != null && info.passHotData.ContainsKey("IsAdd3") && info.passHotData["IsAdd3"] == "1";
        }

        /// <summary>
        /// uint.Parse throws if the stored string is not a valid unsigned number. A missing key or
        /// a null hero gives 0.
        /// </summary>
        public static uint GetHeroLegendRoleId(this HeroInfo info)
        {
            if (info != null && info.passHotData.ContainsKey("HeroLegendRoleId"))
            {
                return uint.Parse(info.passHotData["HeroLegendRoleId"]);
            }
            return 0;
        }

        /// <summary>
        /// Stores the show id and re-runs SetSkinDef only when the current skinDef disagrees. A
        /// nonzero id that differs from skinDef.id loads that skin. A 0 drops the entry and, if a
        /// non rank-base skin is showing, reverts to the rank base skin. A null hero is ignored.
        /// </summary>
        public static void SetHeroShowClothes(this HeroInfo info, uint id)
        {
            if (info != null)
            {
                if (id != 0)
                {
                    info.passHotData["ShowClothes"] = id.ToString();
                    var skinDef = info.skinDef;
                    if (skinDef == null || skinDef.id != id)
                    {
                        info.SetSkinDef();
                    }
                }
                else
                {
                    info.passHotData.Remove("ShowClothes");
                    var skinDef = info.skinDef;
                    if (skinDef != null && skinDef.type != (byte)SkinType.RankBaseSkin)
                    {
                        info.SetSkinDef();
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 for a null hero or a missing entry, the same value SetSkinDef treats as no
        /// special skin.
        /// </summary>
        public static uint GetHeroShowClothes(this HeroInfo info)
        {
            string id;
            if (info != null && info.passHotData.TryGetValue("ShowClothes", out id))
            {
                return id.ToUInt32();
            }
            return 0;
        }

        /// <summary>
        /// Handles only the clothes part of ParseExtend. The Clothes id is looked up as a
        /// ClothesDefinition, and its skinDefinition id becomes skinId. Unless ClothesShow was sent
        /// or IsShowClo is true, it also becomes the shown clothes. No ClothesInfo is created or
        /// registered, and an unknown Clothes id changes nothing beyond ClothesShow.
        /// </summary>
        public static void ParseClothShowFromProto(this HeroInfo heroInfo, SpObject spObj)
        {
            bool isSetShow = false;
            if (spObj["ClothesShow"] != null)
            {
                isSetShow = true;
                heroInfo.SetHeroShowClothes(spObj["ClothesShow"].AsUint());
            }
            if (spObj["Clothes"] != null) //造型
            {
                uint showClosId = spObj["Clothes"].AsUint();
                ClothesDefinition def = ClothesDefined.GetInstance().GetDefinition(showClosId);
                if (def != null)
                {
                    if (!isSetShow)
                    {
                        bool isShowClo = false;
                        if (spObj["IsShowClo"] != null)
                        {
                            isShowClo = spObj["IsShowClo"].AsBoolean();
                        }
                        if (isShowClo)
                        {
                            heroInfo.SetHeroShowClothes(0);
                        }
                        else
                        {
                            heroInfo.SetHeroShowClothes(def.skinDefinition.id);
                        }
                    }
                    heroInfo.skinId = def.skinDefinition.id;
                }
            }
        }
    }
}
