/*
 * Replaces and extends hero-management behaviour for the `HeroManager` type: counting and deleting
 * heroes, rolling heroes back and renewing them, working out the resources a reset returns,
 * rank-ups, equipping, and the list of every hero at full strength. Most methods either do their
 * own work and then call the replaced method through a matching `__Hotfix_` field, or call it
 * first and then patch the result. `unitRankDict` is shared state: `HeroStateListOper` rebuilds it
 * from the server, and `OnUpRankServer` and `ReFillHeroStateList` only ever raise its values.
 * Magic-library and gem data live in the `emptyHotObject` dictionary of the hero or equipment,
 * under the keys "MagicLib" and "Gem". `HeroAddEquip` creates these entries, `SetHeroRenewal`
 * zeroes them and `SetHeroFallBack` removes them.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Faeries;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Methods marked ReplaceFunction take the place of the `HeroManager` methods with the same
    /// names. Methods without it are helpers that the replacements and other code call directly.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroManager))]
    public static class HotHeroManager
    {
        #region 变量和属性

        #region 字段
        /// <summary>
        /// Each `__Hotfix_` field below is the handle a replacement uses to call the method it
        /// replaces. It is called as `Invoke(null, ...)` with the same arguments, because these
        /// methods are static.
        /// </summary>
        private static wxb.Hotfix __Hotfix_get_hasHeroCount;
        private static wxb.Hotfix __Hotfix_OnReturnConfirm;
        private static wxb.Hotfix __Hotfix_DispatchHeroRemove;
        private static wxb.Hotfix __Hotfix_OnUpRankServer;
        private static wxb.Hotfix __Hotfix_ReqInitialize;
        private static wxb.Hotfix __Hotfix_SetHeroRenewal;
        private static wxb.Hotfix __Hotfix_HeroAddEquip;
        private static wxb.Hotfix __Hotfix_ReFillHeroStateList;
        private static wxb.Hotfix __Hotfix_ReqChangeEnergizeSkill;

        /// <summary>
        /// Maps a unit id to the highest rank known for that unit. `HeroStateListOper` clears it
        /// and refills it from the server's rank list. After that, `OnUpRankServer` and
        /// `ReFillHeroStateList` only ever raise a value, never lower it.
        /// </summary>
        public static Dictionary<uint, int> unitRankDict = new Dictionary<uint, int>();
        /// <summary>
        /// Entries are merged by the pair (camp, rank) in `AddCostTemp`, and `OnUpRankServer`
        /// passes each entry to `AddReturnInfo`. Nothing in this class clears the list.
        /// </summary>
        public static List<CostHeroInfo> heroRankUpCostTemp = new List<CostHeroInfo>(); //升星消耗的英雄
        #endregion

        //英雄的个数
        [ReplaceFunction]
        public static int get_hasHeroCount()
        {
            // Despite the name, the count only includes heroes whose fetter id is 0. A hero in any
            // fetter is skipped. For example, heroes with fetter ids [0, 5, 0] give a count of 2.
            List<HeroInfo> userHeroList = HeroManager.GetList();
            int unbondedCount = 0;
            for (int i = 0; i < userHeroList.Count; i++)
            {
                // `GetHeroFetters` returns a uint, so `<= 0u` can only be true when the value is
                // exactly zero.
                if (userHeroList[i].GetHeroFetters() <= 0u)
                {
                    unbondedCount++;
                }
            }
            return unbondedCount;
        }
        #endregion

        #region 英雄选择分解
        [ReplaceFunction]
        private static void OnReturnConfirm(List<uint> list, List<HeroInfo> heroInfo)
        {
            // The replaced method gets its own copy of the list, so adding or removing items on
            // either side does not change the other list.
            List<HeroInfo> returnList = new List<HeroInfo>();
            returnList.AddRange(heroInfo);

            // The flag is set before the replaced method runs, so it is already true for whatever
            // that method triggers.
            HotRecyclingCenterPanel.IsReqBreak = true;

            __Hotfix_OnReturnConfirm.Invoke(null, list, returnList);
        }
        [ReplaceFunction]
        private static void DispatchHeroRemove(List<HeroInfo> list)
        {
            // Each removed hero loses its clothes and its doblin info first, and only then does
            // the replaced dispatch run.
            for (int i = 0; i < list.Count; i++)
            {
                NewSkinManager.SetClothesInfo(list[i], null);
                FaeriesManager.RemoveHeroDoblinInfo(list[i]);
            }
            __Hotfix_DispatchHeroRemove.Invoke(null, list);
        }
        #endregion

        #region 英雄回退火女神属性相关的功能
        /// <summary>
        /// Raises `OnHeroFallback` only if there are subscribers. The first argument is the hero in
        /// its rolled-back state, and the second holds only its rank from before the rollback.
        /// </summary>
        private static void DispathHeroHeroFallBack(HeroInfo info, HeroInfo oldInfo)
        {
            if (OnHeroFallback != null)
                OnHeroFallback(info, oldInfo);
        }

        /// <summary>
        /// Public delegate field, so subscribers can add handlers and any code can also overwrite
        /// the whole field.
        /// </summary>
        public static Action<HeroInfo, HeroInfo> OnHeroFallback;
        /// <summary>
        /// 判断英雄是否可以删除
        /// </summary>
        /// <param name="info"></param>
        /// <param name="isShowTip">是否进行弹框提示</param>
        /// <returns></returns>
        [ReplaceFunction]
        public static bool IsHeroCanDelete(HeroInfo info, bool isShowTip = true)
        {
            // If `info` is null, every check is skipped and the method reports that the hero can
            // be deleted.
            if (info != null)
            {
                if (info.isLock)
                {
                    if (isShowTip)
                    {
                        UIManager.ShowFloatTips(TextDefined.GetInstance().GetText("HeroLockTips1"), 1f);
                    }
                    return false;
                }
                else
                {
                    // The checks run in a fixed order and stop at the first failure (locked flag,
                    // then team lock, then fetter), so the player sees at most one tip.
                    if (!CheckLockTeam(info, isShowTip))
                    {
                        return false;
                    }
                    if (!info.CheckInFetter(isShowTip))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public static bool CheckLockTeam(HeroInfo info, bool isShowTip)
        {
            // A non-zero result is the id of the formation that holds the hero. This id picks the
            // name shown to the player and is passed to `FormationManagePanel` when the player
            // confirms.
            int lockTeam = HotHeroInfo.LockTeam(info.uid, info.team);
            if (lockTeam != 0)
            {
                if (isShowTip)
                {
                    string str = FightWayType.GetName(lockTeam);
                    // The confirm callback captures `lockTeam`, so the formation panel opens on
                    // the formation that blocked the action.
                    Action<object> OnConfirm = (o) =>
                    {
                        UIManager.ShowModule(HotfixUIModuleName.FormationManagePanel, lockTeam);
                    };
                    // If the formation has no readable name, the generic message is shown.
                    // Otherwise the name is inserted into the `{0}` placeholder.
                    if (string.IsNullOrEmpty(str))
                    {
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("该英雄处于防守阵容中，请下阵后操作"), OnConfirm, null, null, null, null, LangDefined.GetText("去下阵"));
                    }
                    else
                    {
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("该英雄处于{0}阵容中，请下阵后操作"), str), OnConfirm, null, null, null, null, LangDefined.GetText("去下阵"));
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Extension method: a hero counts as in a fetter whenever its fetter id is above zero.
        /// Tips are off by default. The method returns false when the hero is bound.
        /// </summary>
        public static bool CheckInFetter(this HeroInfo info, bool showTips = false)
        {
            uint id = info.GetHeroFetters();
            if (id > 0u)
            {
                if (showTips)
                {
                    HeroFetterDefiniton fetterDef = HeroFetterDefined.GetInstance().GetDefById(id);
                    // A missing definition or an empty name falls back to the message that has no
                    // fetter name in it.
                    if (fetterDef == null || string.IsNullOrEmpty(fetterDef.name))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("该英雄处于英雄羁绊中，请解除后操作"), 1f);
                    }
                    else
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("该英雄处于{0}英雄羁绊中，请解除后操作"), fetterDef.name), 1f);
                    }
                }
                return false;
            }
            return true;
        }
        #endregion

        #region 英雄的回退
        [ReplaceFunction]
        private static void SetHeroFallBack(HeroInfo heroInfo)
        {
            // The stat reset only happens when a unit definition exists. Clearing the magic
            // library and raising the event below run in every case.
            var res = UnitDefined.GetInstance().GetUnitDefinition(heroInfo.unitId);

            // This snapshot only copies the rank, so `OnHeroFallback` subscribers can compare the
            // old rank with the new one. All other fields keep their defaults.
            HeroInfo oldInfo = new HeroInfo();
            oldInfo.rank = heroInfo.rank;
            if (res != null)
            {
                // Rank goes to the configured fallback value, and level and advance both go back
                // to 1. The skin lookup below uses the new rank.
                heroInfo.rank = HotProjectDefined.rankFallback;
                heroInfo.level = 1;
                heroInfo.advanced = 1;
                if (heroInfo.magicInfo != null)
                {
                    // The magic item is removed from the total equipment list, but `magicInfo`
                    // itself is not reset here.
                    heroInfo.equipTotalList.Remove(heroInfo.magicInfo);
                }
                // The skin is changed to the default for this unit, gender and new rank only when
                // the hero has no skin info. A skin the hero owns is kept.
                if (NewSkinManager.GetSkinInfo(heroInfo) == null)
                {
                    heroInfo.skinId = SkinDefined.GetInstance().GetDefaultSkinByUnitStauts(res.id, res.gender, heroInfo.rank);
                }
                if (heroInfo.energizeSkills != null)
                    heroInfo.energizeSkills.Clear();
                // Return info is set to null, so any hero-return records collected for this hero
                // are dropped.
                HotfixHeroManager.SetReturnInfo(heroInfo, null);
            }

            //重置魔力秘典
            if ((heroInfo as BaseGameHotFixInfoExtend).emptyHotObject != null)
                (heroInfo as BaseGameHotFixInfoExtend).emptyHotObject.Remove("MagicLib");

            // Subscribers are notified last, after every field above has been reset.
            DispathHeroHeroFallBack(heroInfo, oldInfo);
        }
        #endregion

        #region 英雄重置资源的算法
        /// <summary>
        /// Adds this hero's level-up and magic-growth costs into `result`, keyed by item id. The
        /// dictionary is only added to, never cleared, so the caller can combine the level, advance
        /// and rank-up calculations in one map.
        /// </summary>
        [ReplaceFunction]
        public static void CalcResetLevelResource(HeroInfo heroInfo, Dictionary<uint, long> result)
        {
            uint level = heroInfo.level;

            uint allLevelGold = 0;//全部精炼材料
            uint useExp = 0; //使用的用户经验

            #region 魔力秘典的情况
            // When the hero has a magic item, growth costs are refunded for every tier below the
            // current one.
            if (heroInfo.magicInfo != null)
            {
                EquipDefinition equipDef = null;

                // The tier comes from slot index 1 of the stored magic library when there is one.
                // Otherwise it comes from the magic item's own definition (see below).
                if ((heroInfo as BaseGameHotFixInfoExtend).emptyHotObject != null && (heroInfo as BaseGameHotFixInfoExtend).emptyHotObject.TryGetValue("MagicLib", out object magicObj))
                {
                    var magicList = magicObj as List<HeroMagicLibInfo>;
                    if (magicList != null)
                    {
                        var info = magicList.Find(p => { return p.index == 1; });
                        if (info != null)
                        {
                            equipDef = EquipDefined.GetInstance().GetEquipDefinition(info.id);
                        }
                    }
                }

                if (heroInfo.magicInfo.magicDef != null)
                {
                    if (equipDef == null)
                    {
                        equipDef = heroInfo.magicInfo.definition;
                    }

                    // Tiers are counted from 1 up to `magicId - 1`. For example, an item at
                    // `magicId` 3 adds the costs of the definitions with `magicId` 1 and 2. An
                    // item at `magicId` 1 adds nothing.
                    for (int i = 1; i < equipDef.magicId; i++)
                    {
                        EquipDefinition tmpDef = EquipDefined.GetInstance().list.Find(p => { return p.magicId == i; });

                        for (int j = 0; j < tmpDef.magicGrowCostId.Length; j++)
                        {
                            // Costs for the same item id are added together, so an item used by
                            // several tiers ends up as a single total.
                            if (result.ContainsKey(tmpDef.magicGrowCostId[j]))
                            {
                                result[tmpDef.magicGrowCostId[j]] += tmpDef.magicGrowCostNum[j];
                            }
                            else
                            {
                                result[tmpDef.magicGrowCostId[j]] = tmpDef.magicGrowCostNum[j];
                            }
                        }

                    }
                }
            }
            #endregion

            #region 英雄等级的资源
            // The loop runs from level 0 up to and including the current level. For example, at
            // level 2 it adds `needGold` from level definitions 0, 1 and 2. Missing definitions
            // add no gold.
            for (int i = 0; i <= level; i++)
            {
                var def = HeroUpgradeDefined.GetInstance().GetHeroLevelDefinition((uint)i);
                if (def != null)
                {
                    allLevelGold += def.needGold;
                }
                // Experience is not summed. It is taken as `totalExp` from the definition for the
                // current level, which already holds the running total.
                if (i == level)
                {
                    useExp = def.totalExp;
                }
            }

            // Gold goes under item id 1 and experience under item id 6. Each is added to any
            // amount already there and is written only when it is above zero.
            if (allLevelGold > 0)
            {
                if (result.ContainsKey(1u))
                {
                    result[1u] = result[1u] + allLevelGold;
                }
                else
                {
                    result[1u] = allLevelGold;
                }
            }
            if (useExp > 0)
            {
                if (result.ContainsKey(6u) && useExp > 0)
                {
                    result[6u] = result[6u] + useExp;
                }
                else
                {
                    result[6u] = useExp;
                }
            }

            #endregion
        }

        /// <summary>
        /// Adds the costs of each advance step from 1 up to the current advance level. For example,
        /// `advanced` 3 adds the costs of steps 1, 2 and 3 for this unit. An `advanced` of 0 adds
        /// nothing.
        /// </summary>
        [ReplaceFunction]
        public static void CalcResetAdvanceResource(HeroInfo heroInfo, Dictionary<uint, long> result)
        {
            uint advance = heroInfo.advanced;

            for (int i = 1; i <= advance; i++)
            {
                HeroAdvancedDefinition def = HeroUpgradeDefined.GetInstance().GetAdvancedDefinition(heroInfo.unitId, (uint)i);

                uint[] costItems = def.costItems;
                uint[] costNums = def.costNum;

                // A step is skipped if either array is missing or their lengths differ. Entries
                // with a count of 0 are also skipped, so they never create a zero entry in
                // `result`.
                if (costItems != null && costNums != null && costNums.Length == costItems.Length)
                {
                    for (int j = 0; j < costItems.Length; j++)
                    {
                        if (costNums[j] != 0)
                        {
                            if (result.ContainsKey(costItems[j]))
                            {
                                result[costItems[j]] += costNums[j];
                            }
                            else
                            {
                                result[costItems[j]] = costNums[j];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the item costs of a single rank-up definition into `result`. It silently does
        /// nothing when the costs are missing or the two arrays have different lengths. Only costs
        /// above zero are added.
        /// </summary>
        public static void CalcResetRankUpResource(HeroRankUpDefinition def, Dictionary<uint, long> result)
        {
            if (def.itemCosts == null)
            {
                return;
            }
            if (def.itemCosts.Length != def.itemIds.Length)
            {
                return;
            }
            for (int i = 0; i < def.itemCosts.Length; i++)
            {
                if (def.itemCosts[i] > 0)
                {
                    uint itemId = def.itemIds[i];
                    long costNum = def.itemCosts[i];
                    if (result.ContainsKey(itemId) && costNum > 0)
                    {
                        result[itemId] = result[itemId] + costNum;
                    }
                    else
                    {
                        result[itemId] = costNum;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns the first locking formation found, checked in this fixed order. For example, a
        /// team list [60, 23] returns 23, because 23 is checked before 60. A null or empty list
        /// returns 0, which means not locked.
        /// </summary>
        [ReplaceFunction]
        public static int LockTeam(List<int> team)
        {
            if (team == null || team.Count <= 0)
            {
                return 0;
            }

            if (team.IndexOf(14) != -1)
            {
                return 14;
            }

            if (team.IndexOf(23) != -1)
            {
                return 23;
            }

            if (team.IndexOf(24) != -1)
            {
                return 24;
            }

            if (team.IndexOf(25) != -1)
            {
                return 25;
            }

            // These four formations only lock the hero while the top arena handler says its
            // formation is locked. Otherwise the checks move on.
            if (team.IndexOf(37) != -1 && HotfixArenaManager.topArenaHandler.IsLockFormation())
            {
                return 37;
            }

            if (team.IndexOf(38) != -1 && HotfixArenaManager.topArenaHandler.IsLockFormation())
            {
                return 38;
            }

            if (team.IndexOf(39) != -1 && HotfixArenaManager.topArenaHandler.IsLockFormation())
            {
                return 39;
            }

            if (team.IndexOf(43) != -1 && HotfixArenaManager.topArenaHandler.IsLockFormation())
            {
                return 43;
            }

            if (team.IndexOf(60) != -1)
            {
                return 60;
            }

            return 0;
        }

        /// <summary>
        /// Builds a two-button alert from `str`. The confirm button ("提升上限") and the cancel button
        /// ("遣散") each open a different panel.
        /// </summary>
        [ReplaceFunction("__Hotfix_HeroLimitAlert_1")]
        private static void HeroLimitAlert(bool isCanGet, string str)
        {
            AlertInfo info = new AlertInfo();
            info.title = LangDefined.GetText("提示");
            info.message = str;
            info.OnConfirm = (o) =>
            {
                // `isCanGet` chooses the confirm target: the hero list when it is true, the pay
                // panel when it is false.
                if (isCanGet)
                {
                    UIManager.ShowModule("HeroListPanel");
                }
                else
                {
                    UIManager.ShowModule("PayPanel");
                }
            };
            info.OnCancel = (o) =>
            {
                UIManager.ShowModule("RecyclingCenterPanel");
            };
            info.confirmLabel = LangDefined.GetText("提升上限");
            info.cancelLabel = LangDefined.GetText("遣散");
            info.hideClose = false;
            UIManager.ShowAlert("DefaultConfirmAlertPanel", info);
        }

        [ReplaceFunction]
        public static void HeroStateListOper(SpRpcResult result)
        {
            // The rank map is cleared first, so ranks from an earlier response are not kept when
            // the new list is read.
            unitRankDict.Clear();

            // This is the same list object that `HeroManager` holds, so clearing and refilling it
            // here changes the shared list directly.
            List<HeroInfo> heroStateList = HeroManager.heroStateList;
            // If `RanksList` is missing, the map stays empty and every hero below is marked as
            // never activated.
            if (result.Data["RanksList"] != null)
            {
                SpObject[] ranksArray = SpUtil.ToSpObjectArray(result.Data["RanksList"]);
                for (int j = 0; j < ranksArray.Length; j++)
                {
                    SpObject spObject = ranksArray[j];
                    uint paramId = spObject["UnitId"].AsUint();
                    int rank = spObject["Rank"].AsInt();
                    // If the same unit id appears twice, the last entry wins.
                    unitRankDict[paramId] = rank;
                }
            }

            heroStateList.Clear();

            List<UnitDefinition> userHeroList = UnitDefined.GetInstance().userHeroList;
            for (int i = 0; i < userHeroList.Count; i++)
            {
                UnitDefinition def = userHeroList[i];
                // Hidden unit definitions are left out. Each visible one becomes an inactive
                // sample hero at its highest rank.
                if (!def.isHide)
                {
                    HeroInfo info = new HeroInfo();

                    byte maxRank = HeroUpgradeDefined.GetInstance().GetMaxRank(def.id);
                    HeroRankUpDefinition rankUpDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(def.id, maxRank);
                    info.unitId = def.id;
                    // The sample hero gets the level cap of its top rank and the highest advance
                    // allowed at that level. If there is no rank-up definition, the level is 0 and
                    // the advance keeps its default.
                    if (rankUpDef != null)
                    {
                        info.level = rankUpDef.levelMax;
                        info.advanced = HeroUpgradeDefined.GetInstance().GetMaxAdvancedByLevel(info.unitId, rankUpDef.levelMax, rankUpDef.rank);
                    }
                    else
                    {
                        info.level = 0;
                    }
                    // Whether the server reported a rank for this unit decides `isEverActived`.
                    if (unitRankDict.TryGetValue(def.id, out int rank))
                    {
                        info.rank = (byte)rank;
                        info.isEverActived = true;
                    }
                    else
                    {
                        info.rank = def.rank;
                        info.isEverActived = false;
                    }
                    // The rank that stays on the sample hero is the unit's maximum rank.
                    info.rank = maxRank;

                    info.isActive = false;

                    if (info.definition != null)
                    {
                        heroStateList.Add(info);//在使用带商店版本apk的时候，不存在的情况
                    }
                }
            }
        }
        /// <summary>
        /// 设置获得强化的技能
        /// </summary>
        /// <param name="info"></param>
        /// <param name="rank"></param>
        /// <param name="skillId"></param>
        public static void SetEnergizeSkill(HeroInfo info, byte rank, uint skillId)
        {
            // Ranks below the energize star get no energize skill. Slot 0 of the list belongs to
            // the energize star itself.
            if (rank < HeroStar.EnergizeStar)
            {
                return;
            }
            if (info.energizeSkills == null)
            {
                info.energizeSkills = new List<uint>();
            }

            // Slots are `rank - EnergizeStar`, and any gaps are filled with 0. For example, with
            // an empty list and rank = EnergizeStar + 2, the list becomes [0, 0, `skillId`]. An
            // existing slot is overwritten in place.
            int index = rank - HeroStar.EnergizeStar;
            if (info.energizeSkills.Count > index)
            {
                info.energizeSkills[index] = skillId;
            }
            else
            {
                for (int i = info.energizeSkills.Count; i < index; i++)
                {
                    info.energizeSkills.Add(0);
                }
                info.energizeSkills.Add(skillId);
            }
        }

        [ReplaceFunction]
        public static void OnUpRankServer(SpRpcResult result)
        {
            // The code reads the hero's rank before the replaced method runs, so rank + 1 is the
            // rank being reached.
            HeroInfo info = HeroManager.GetInfoByUid(result.Data["Uid"].AsUint());
            byte rank = (byte)(info.rank + 1);
            if (rank >= HeroStar.EnergizeStar)
            {
                HeroRankUpDefinition rankDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(info.unitId, rank);
                if (rankDef != null)
                {
                    uint[] def;
                    def = rankDef.energizeSkills;
                    // Only the first skill listed in the rank-up definition is stored.
                    if (def != null && def.Length > 0)
                    {
                        SetEnergizeSkill(info, rank, def[0]);
                    }
                }
            }
            // Each hero cost recorded for this rank-up is attached to the hero as return info.
            foreach (var item in heroRankUpCostTemp)
            {
                HotfixHeroManager.AddReturnInfo(info, item);
            }
            // The recorded rank for the unit only goes up. For example, a stored 5 and a new rank
            // 4 keep 5. A unit not yet in the map gets the new rank.
            if (unitRankDict.TryGetValue(info.unitId, out int r))
            {
                if (r < rank)
                {
                    unitRankDict[info.unitId] = rank;
                }
            }
            else
            {
                unitRankDict[info.unitId] = rank;
            }
            // The replaced handler runs last, after the energize skill, the return info and the
            // rank map are updated.
            __Hotfix_OnUpRankServer.Invoke(null, result);
        }

        /// <summary>
        /// Records heroes spent on a rank-up. Costs with the same camp and rank are merged. For
        /// example, calling (1, 3, 2) and then (1, 3, 1) leaves a single entry with `num` 3.
        /// </summary>
        public static void AddCostTemp(uint camp, uint rank, uint num)
        {
            CostHeroInfo info = heroRankUpCostTemp.Find((p) => { return (p.camp == camp && p.rank == rank); });
            if (info != null)
            {
                info.num = info.num + num;
            }
            else
            {
                info = new CostHeroInfo();
                info.rank = rank;
                info.camp = camp;
                info.num = num;
                heroRankUpCostTemp.Add(info);
            }
        }

        [ReplaceFunction]
        public static void ReqInitialize()
        {
            // Skin data is requested first. The replaced initialization only runs from the
            // callback, so it runs after the skin request completes.
            NewSkinManager.ReqInitialize(() =>
            {
                __Hotfix_ReqInitialize.Invoke(null);
            });
        }

        [ReplaceFunction]
        private static void SetHeroRenewal(HeroInfo heroInfo)
        {
            // The replaced renewal runs first. After it, the magic library is cleared.
            __Hotfix_SetHeroRenewal.Invoke(null, heroInfo);

            if (heroInfo != null)
            {
                //重置英雄需要重置魔力秘典
                if ((heroInfo as BaseGameHotFixInfoExtend).emptyHotObject != null)
                {
                    List<HeroMagicLibInfo> heroMagicLibList = null;
                    if ((heroInfo as BaseGameHotFixInfoExtend).emptyHotObject != null && (heroInfo as BaseGameHotFixInfoExtend).emptyHotObject.TryGetValue("MagicLib", out object magicObj))
                    {
                        heroMagicLibList = magicObj as List<HeroMagicLibInfo>;
                        if (heroMagicLibList != null)
                        {
                            // Each slot keeps its index but has its equipment id and attribute id
                            // set to 0, so slot positions survive the renewal.
                            for (int i = 0; i < heroMagicLibList.Count; i++)
                            {
                                heroMagicLibList[i].id = 0;
                                heroMagicLibList[i].magicAttrId = 0;
                            }
                        }
                    }
                }
            }
        }

        [ReplaceFunction]
        private static void HeroAddEquip(HeroInfo hInfo, uint equipId, uint attrId)
        {
            // This has to be captured before the replaced method runs, because that call can give
            // the hero a magic item.
            bool isNewMagic = false;
            if (hInfo != null && hInfo.magicInfo == null)
            {
                isNewMagic = true;
            }

            __Hotfix_HeroAddEquip.Invoke(null, hInfo, equipId, attrId);

            if (hInfo != null)
            {
                // The newly added equipment is found by equipment id in the hero's full equipment
                // list. If several items share the id, the first match is used.
                EquipInfo eInfo = hInfo.equipTotalList.Find((p) => { return p.equipId == equipId; });
                // Only parts 1 to 4 take gems. The hero's gem data for that part is attached to
                // the equipment under the "Gem" key.
                if (eInfo != null && eInfo.definition != null && eInfo.definition.part <= 4)
                {
                    if ((hInfo as BaseGameHotFixInfoExtend).emptyHotObject != null && (hInfo as BaseGameHotFixInfoExtend).emptyHotObject.TryGetValue("Gem", out object gemObj))
                    {
                        var emptyLevelList = gemObj as List<EquipGemstonePartInfo>;
                        EquipGemstonePartInfo epart = emptyLevelList.Find((p) => { return p.part == eInfo.definition.part; });
                        if (epart != null)
                        {
                            if ((eInfo as BaseGameHotFixInfoExtend).emptyHotObject == null)
                                (eInfo as BaseGameHotFixInfoExtend).emptyHotObject = new Dictionary<string, object>();

                            (eInfo as BaseGameHotFixInfoExtend).emptyHotObject["Gem"] = epart.list;
                        }
                    }
                }
            }

            // Only when this call gave the hero its first magic item is slot index 1 of the magic
            // library filled in.
            if (isNewMagic)
            {
                MagicInfo magicInfo = hInfo.magicInfo;
                if (magicInfo != null)
                {
                    if ((hInfo as BaseGameHotFixInfoExtend).emptyHotObject == null)
                        (hInfo as BaseGameHotFixInfoExtend).emptyHotObject = new Dictionary<string, object>();

                    List<HeroMagicLibInfo> magicLibList = null;

                    if ((hInfo as BaseGameHotFixInfoExtend).emptyHotObject.TryGetValue("MagicLib", out object magicObj))
                    {
                        magicLibList = magicObj as List<HeroMagicLibInfo>;
                    }

                    if (magicLibList == null)
                    {
                        magicLibList = new List<HeroMagicLibInfo>();
                        (hInfo as BaseGameHotFixInfoExtend).emptyHotObject["MagicLib"] = magicLibList;
                    }

                    // An empty library gets a new slot 1. If the library already has entries, slot
                    // 1 is updated if it exists, and other slots are left as they are.
                    if (magicLibList.Count <= 0)
                    {
                        HeroMagicLibInfo newInfo = new HeroMagicLibInfo();
                        newInfo.index = 1;
                        newInfo.id = magicInfo.equipId;
                        newInfo.magicAttrId = magicInfo.magicAttrId;
                        magicLibList.Add(newInfo);
                    }
                    else
                    {
                        var magicLib = magicLibList.Find(p => { return p.index == 1; });
                        if (magicLib != null)
                        {
                            magicLib.id = magicInfo.equipId;
                            magicLib.magicAttrId = magicInfo.magicAttrId;
                        }
                    }
                }
            }
        }

        [ReplaceFunction]
        private static void ReFillHeroStateList(HeroInfo hInfo)
        {
            // After the replaced refill runs, the rank map is raised to this hero's rank when the
            // hero's rank is higher.
            __Hotfix_ReFillHeroStateList.Invoke(null, hInfo);
            if (hInfo != null)
            {
                if (unitRankDict.TryGetValue(hInfo.unitId, out int rank))
                {
                    if (rank < hInfo.rank)
                    {
                        unitRankDict[hInfo.unitId] = hInfo.rank;
                    }
                }
                else
                {
                    unitRankDict[hInfo.unitId] = hInfo.rank;
                }
            }
        }

        [ReplaceFunction]
        private static void ReqChangeEnergizeSkill(uint uid, byte rank, uint skillId)
        {
            // Replaced with a body that only logs an error. No request is sent and the replaced
            // method is not called.
            UnityEngine.Debug.LogError("该方法已经弃用 HeroManager.ReqChangeEnergizeSkill(uint uid, byte rank, uint skillId)");
        }

        [ReplaceFunction]
        public static void HeroOneKeyWearEquip(HeroInfo heroInfo)
        {
            if (heroInfo != null)
            {
                EquipInfo newMagicCache = null;
                List<uint> reqList = new List<uint>();
                List<EquipInfo> tempUserList = new List<EquipInfo>();
                // Works on a copy of the player's equipment, so removing matched items while
                // scanning does not change `EquipManager.list`.
                tempUserList.AddRange(EquipManager.list);
                // Parts 1 to 6 are visited except part 5, which is skipped, so part-5 items are
                // never put on.
                for (byte j = 1; j <= 6; j++)
                {
                    if (j != 5)//戒指的判断
                    {
                        List<EquipInfo> partList = new List<EquipInfo>();
                        for (int i = 0; i < tempUserList.Count; i++)
                        {
                            EquipInfo equipInfo = tempUserList[i];
                            if (equipInfo.definition.part == j)
                            {
                                partList.Add(equipInfo);
                                // Matched items are moved out of the copy, which makes later
                                // passes shorter. The `i--` makes up for the removal so the next
                                // item is not skipped.
                                tempUserList.Remove(equipInfo);
                                i--;
                            }
                        }
                        if (partList.Count > 0)
                        {
                            // After the descending sort, the first item is the best candidate for
                            // this part. It is put on if the slot is empty, or if `IsBetterEquip`
                            // says it beats the current item.
                            partList.Sort(EquipSortUtil.SortQualityIdSortDown);
                            EquipInfo old = heroInfo.GetEquipInfoByPart(j);
                            EquipInfo current = partList[0];
                            if (old == null)
                            {
                                // For a part-6 item, a value copy is made and given its first
                                // sorted inscription, then sent with the request. If more than one
                                // part-6 item qualified, the last one would win.
                                if (current.definition.part == 6)   //新的铭文
                                {
                                    EquipInscriptionGroupInfo inscriptionGroupInfo = current.GetEquipInscriptionGroupInfo();
                                    if (inscriptionGroupInfo != null)
                                    {
                                        List<EquipInscriptionInfo> inscriptionInfoList = inscriptionGroupInfo.GetListAndSort();
                                        if (inscriptionInfoList.Count > 0)
                                        {
                                            newMagicCache = EquipInfo.CopyValueOnly(current);
                                            HotEquipInfoUtil.SetEquipInscriptionInfo(newMagicCache, inscriptionInfoList[0]);
                                        }
                                    }
                                }
                                reqList.Add(current.equipId);
                            }
                            else if (EquipUtil.IsBetterEquip(current, old))
                            {
                                if (current.definition.part == 6)   //新的铭文
                                {
                                    EquipInscriptionGroupInfo inscriptionGroupInfo = current.GetEquipInscriptionGroupInfo();
                                    if (inscriptionGroupInfo != null)
                                    {
                                        List<EquipInscriptionInfo> inscriptionInfoList = inscriptionGroupInfo.GetListAndSort();
                                        if (inscriptionInfoList.Count > 0)
                                        {
                                            newMagicCache = EquipInfo.CopyValueOnly(current);
                                            HotEquipInfoUtil.SetEquipInscriptionInfo(newMagicCache, inscriptionInfoList[0]);
                                        }
                                    }
                                }
                                reqList.Add(current.equipId);
                            }
                        }
                    }
                }
                // All chosen items go out in a single wear request. If nothing was chosen, a tip
                // is shown instead.
                if (reqList.Count > 0)
                {
                    HotfixHeroManager.HotfixReqEquipWear(heroInfo, newMagicCache, reqList);
                }
                else
                    UIManager.ShowFloatTips(LangDefined.GetText("当前没有装备可以穿戴！"), 1f);
            }
        }

        /// <summary>
        /// The replacement has an empty body, so calling it changes nothing.
        /// </summary>
        [ReplaceFunction]
        public static void ClearPreviewSkin(HeroInfo info)
        {

        }

        /// <summary>
        /// The replacement has an empty body, so the given `skinId` is ignored and nothing is set.
        /// </summary>
        [ReplaceFunction]
        public static void SetPreviewSkin(HeroInfo info, uint skinId)
        {

        }
    }
}
