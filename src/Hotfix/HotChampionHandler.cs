/*
 * Replaces parts of ChampionHandler so that its lineup staging, power total, fight-entry check,
 * rank update and result display run through these static methods. LoadHeroList fills the
 * handler's tempHeroList as three six-slot teams at offsets 0, 6 and 12, with one pet per team in
 * tempPetInfo[0..2]. GetRealTimeFightPower reads those same slots back in the same grouping. Pet
 * data arrives as PetNewInfo and is turned into cached PetInfo objects through oldPetInfoDic.
 * While a team's power is summed, each hero carries a "Pet" entry in passHotData when the team has
 * a pet; AddPetParm sets it and RemovePetParm clears it around the loop.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Pet;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Duplicate;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ChampionHandler))]
    public static class HotChampionHandler
    {
        /// <summary>
        /// Hooks filled by the hotfix framework; the replacements below invoke them to run the
        /// replaced method's own behaviour.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_LoadHeroList;
        private static wxb.Hotfix __Hotfix_VerifyEnterFight;
        private static wxb.Hotfix __Hotfix_OnAreaSelfRankChanged;

        /// <summary>
        /// Keyed by the PetNewInfo object, so repeated lookups for the same pet reuse one PetInfo
        /// instance; nothing in this class removes entries.
        /// </summary>
        public static Dictionary<PetNewInfo, PetInfo> oldPetInfoDic = new Dictionary<PetNewInfo, PetInfo>();
        /// <summary>
        /// Returns null for null input; otherwise fetches or creates the cached PetInfo and copies
        /// uid, petId, cellIndex and level into it on every call, so a reused instance always
        /// reflects the latest PetNewInfo.
        /// </summary>
        public static PetInfo GetPetInfoByPetNewInfo(PetNewInfo petNewInfo)
        {
            if (petNewInfo == null) return null;
            PetInfo info;
            if (oldPetInfoDic.ContainsKey(petNewInfo))
            {
                info = oldPetInfoDic[petNewInfo];
            }
            else
            {
                info = new PetInfo();
                oldPetInfoDic[petNewInfo] = info;
            }
            info.uid = petNewInfo.uid;
            info.petId = petNewInfo.petId;
            info.cellIndex = petNewInfo.cellIndex;
            info.level = petNewInfo.level;
            // showId is only written when a skin is present, so a reused instance keeps its
            // earlier showId if the skin is gone, and a new one keeps PetInfo's default.
            if(petNewInfo.petSkinInfo!=null)
            {
                info.showId =  petNewInfo.petSkinInfo.id;
            }
            return info;
        }
        /// <summary>
        /// Runs the replaced initialisation first, then clears myPlayerInfo, so
        /// OnAreaSelfRankChanged skips its rank and score copy until myPlayerInfo is set again.
        /// </summary>
        [ReplaceFunction]
        public static void Init(ChampionHandler handler)
        {
            __Hotfix_Init.Invoke(handler);
            handler.myPlayerInfo = null;
        }

        /// <summary>
        /// Stages up to three teams; a null FightSettingInfo leaves its six slots and its pet slot
        /// untouched after ClearTempHeros.
        /// </summary>
        [ReplaceFunction]
        static void LoadHeroList(ChampionHandler source, FightSettingInfo info1, FightSettingInfo info2, FightSettingInfo info3)
        {
            source.ClearTempHeros();
            if (info1 != null)
            {
                for (int i = 0; i < info1.list.Count; i++)
                {
                    // A negative UI index is forced to 0, so two heroes whose cells both map below
                    // zero land in the same slot and the later one wins.
                    int index = UnitFightPlace.GetUIIndexByCellIndex(info1.list[i].cellIndex);
                    if (index < 0) index = 0;
                    source.tempHeroList[index] = HeroManager.GetInfoByUid(info1.list[i].uid);
                }
                // Only the first pet entry of a team is used, and only when it is not null; its
                // uid is looked up in PetNewManager and converted.
                if (info1.petList.Count > 0 && info1.petList[0] != null)
                {
                    PetInfo ppt = GetPetInfoByPetNewInfo(PetNewManager.GetPetInfoByUid(info1.petList[0].uid));
                    source.tempPetInfo[0] = ppt;
                }

            }
            if (info2 != null)
            {
                for (int i = 0; i < info2.list.Count; i++)
                {
                    int index = UnitFightPlace.GetUIIndexByCellIndex(info2.list[i].cellIndex);
                    if (index < 0) index = 0;
                    // The second team is offset by 6, so UI index 2 is stored at tempHeroList[8].
                    source.tempHeroList[index + 6] = HeroManager.GetInfoByUid(info2.list[i].uid);
                }

                if (info2.petList.Count > 0 && info2.petList[0] != null)
                {
                    PetInfo ppt = GetPetInfoByPetNewInfo(PetNewManager.GetPetInfoByUid(info2.petList[0].uid));
                    source.tempPetInfo[1] = ppt;
                }
            }
            if (info3 != null)
            {
                for (int i = 0; i < info3.list.Count; i++)
                {
                    int index = UnitFightPlace.GetUIIndexByCellIndex(info3.list[i].cellIndex);
                    if (index < 0) index = 0;
                    // The third team is offset by 12, so UI index 5 is stored at tempHeroList[17],
                    // the last slot GetRealTimeFightPower reads.
                    source.tempHeroList[index + 12] = HeroManager.GetInfoByUid(info3.list[i].uid);
                }

                if (info3.petList.Count > 0 && info3.petList[0] != null)
                {
                    PetInfo ppt = GetPetInfoByPetNewInfo(PetNewManager.GetPetInfoByUid(info3.petList[0].uid));
                    source.tempPetInfo[2] = ppt;
                }
            }
        }


        /// <summary>
        /// Sums fightPower over the non-null heroes while the pet tag is attached, then strips the
        /// tag before returning; heroes of 1200, null and 800 give 2000.
        /// </summary>
        public static int GetSelfFightPower(List<HeroInfo> heroInfos, PetInfo pet)
        {
            int fightPower = 0;
            AddPetParm(heroInfos, pet);
            for (int i = 0; i < heroInfos.Count; i++)
            {
                if (heroInfos[i] == null)
                    continue;
                fightPower += heroInfos[i].fightPower;
            }
            RemovePetParm(heroInfos);
            return fightPower;
        }

        public static void AddPetParm(List<HeroInfo> heroInfos, PetInfo pet)
        {
            // Clearing first means a null pet or an empty list leaves no stale "Pet" entry from an
            // earlier call.
            RemovePetParm(heroInfos);
            if (heroInfos != null && heroInfos.Count > 0 && pet!=null)
            {
                for (int i = 0; i < heroInfos.Count; i++)
                {
                    // The pet uid is stored as a string under "Pet" on every hero in the list.
                    string petStr = pet.uid.ToString();
                    heroInfos[i].passHotData["Pet"] = petStr;
                }
            }
        }

        public static void RemovePetParm(List<HeroInfo> heroInfos)
        {
            // A null or empty list does nothing, and null heroes are skipped.
            if (heroInfos != null && heroInfos.Count > 0)
            {
                for (int i = 0; i < heroInfos.Count; i++)
                {
                    HeroInfo heroInfo = heroInfos[i];
                    if (heroInfo == null)
                        continue;
                    if (heroInfo.passHotData.ContainsKey("Pet"))
                        heroInfo.passHotData.Remove("Pet");
                }
            }
        }

        /// <summary>
        /// Builds a separate list per team, so one team's pet tag never reaches another team's
        /// heroes; empty slots are dropped, so a team with no heroes adds 0.
        /// </summary>
        [ReplaceFunction]
        public static int GetRealTimeFightPower(ChampionHandler source)
        {
            int sum = 0;
            {
                List<HeroInfo> heroList = new List<HeroInfo>();
                heroList.Clear();
                for (int i = 0; i < 6; i++)
                {
                    if (source.tempHeroList[i] != null)
                    {
                        heroList.Add(source.tempHeroList[i]);
                    }
                }
                sum += GetSelfFightPower(heroList, source.tempPetInfo[0]);
            }
            {
                List<HeroInfo> heroList = new List<HeroInfo>();
                heroList.Clear();
                for (int i = 6; i < 12; i++)
                {
                    if (source.tempHeroList[i] != null)
                    {
                        heroList.Add(source.tempHeroList[i]);
                    }
                }
                sum += GetSelfFightPower(heroList, source.tempPetInfo[1]);
            }
            {
                List<HeroInfo> heroList = new List<HeroInfo>();
                heroList.Clear();
                for (int i = 12; i < 18; i++)
                {
                    if (source.tempHeroList[i] != null)
                    {
                        heroList.Add(source.tempHeroList[i]);
                    }
                }
                sum += GetSelfFightPower(heroList, source.tempPetInfo[2]);
            }
            return sum;
        }

        [ReplaceFunction]
        public static bool VerifyEnterFight(ChampionHandler source, Action callBack)
        {
            // When the event is not open, the method shows a one-second float tip and returns
            // false without running the replaced check or touching callBack.
            if (!source.IsOpen(false))
            {
                //活动未开启或结束，弹出提示
                UIManager.ShowFloatTips(LangDefined.GetText("武道试炼已结束"), 1f);
                return false;
            }
            // Otherwise the replaced check decides, and its boxed result is cast back to bool.
            return (bool)__Hotfix_VerifyEnterFight.Invoke(source, callBack);
        }
        [ReplaceFunction]
        static void OnAreaSelfRankChanged(ChampionHandler source, SpRpcResult spRpcResult)
        {
            // A response with no Data is ignored completely, including the dispatch below.
            if (spRpcResult.Data != null)
            {
                SpObject data = spRpcResult.Data;
                // Rank and Score are copied only when myPlayerInfo exists and each field is
                // present; a missing field keeps its previous value.
                if (source.myPlayerInfo != null)
                {
                    if (data["Rank"] != null)
                    {
                        source.myPlayerInfo.rank = data["Rank"].AsUint();
                    }
                    if (data["Score"] != null)
                    {
                        source.myPlayerInfo.score = data["Score"].AsInt();
                    }
                }
                // The private DispatchMyInfoComplete is called by reflection whenever Data is
                // present, even when myPlayerInfo is null and nothing was updated.
                ClassPrivateTool.CallPrivateMethod(source, "DispatchMyInfoComplete", null);
            }
        }
        
        /// <summary>
        /// Opens the result module with resultInfo, then an item-get module showing only the first
        /// drop; infoList must hold at least one entry.
        /// </summary>
        [ReplaceFunction]
        public static void ShowPanel(ChampionHandler source, List<DuplicateDropBoxInfo> infoList, BattleResultInfo resultInfo)
        {
            UIManager.ShowModule("AdventureResultPanel", resultInfo);
            // The item-get parameters are an empty string and a one-item list built from the first
            // drop's id, count and propertyType.
            object[] openParams = new object[] { string.Empty, new List<ItemGetInfo>() {
                ItemGetInfo.CreateFromAwardInfoDefinition(new AwardInfoDefinition()
                {
                    id = infoList[0].id,
                    count = infoList[0].count,
                    type = infoList[0].propertyType,
                },
                65, TipsTriggerType.Unknown, false)
        }, };
            UIManager.ShowModule("ItemGetPanel", openParams);
        }
    }
}
