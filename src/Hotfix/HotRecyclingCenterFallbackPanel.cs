/*
 * Replaces methods of RecyclingCenterFallbackPanel, reading and writing the panel's private fields
 * by name. Init resets the panel's hero count, stores the hero and binds the icons, then runs
 * SetItemListInfo. SetItemListInfo fills the panel's resource dictionary and renewalInfoList for
 * every rank above the fallback rank, and ends with RefreshItemList, which splits multi-count hero
 * entries before invoking the stored handle. OnRenewalButton checks the selection, rank limits,
 * cost item and hero count before calling Renewal, which sends the fallback request once the
 * player confirms. The static lists checkCamp0Temp and herosTemp are scratch space that is cleared
 * and reused on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Each ReplaceFunction method takes the same name as a RecyclingCenterFallbackPanel method and
    /// receives the panel instance as source.
    /// </summary>
    [ReplaceType(typeof(RecyclingCenterFallbackPanel))]
    [AutoInitAndRelease]
    public class HotRecyclingCenterFallbackPanel
    {
        /// <summary>
        /// Nothing in this class assigns this handle, but RefreshItemList calls Invoke on it after
        /// reshaping renewalInfoList, so it must be bound before that runs.
        /// </summary>
        private static wxb.Hotfix __Hotfix_RefreshItemList;

        /// <summary>
        /// Runs in three passes over the same rank range: it collects the generic materials
        /// required, checks them against what the hero actually spent, then fills the display list
        /// either from the spent records or from the panel's SetDefinitionInfo. The resources
        /// returned by level, advance and magic library are added after that.
        /// </summary>
        [ReplaceFunction]
        private static void SetItemListInfo(RecyclingCenterFallbackPanel source)
        {
            // Init calls this only with a non-null hero, and the code below dereferences _heroInfo
            // without a check.
            HeroInfo _heroInfo = source.GetPrivateField("_heroInfo") as HeroInfo;

            var rankUpDefinitions = HeroUpgradeDefined.GetInstance().GetRankUpDefiendList(_heroInfo.unitId);
            var definition = UnitDefined.GetInstance().GetUnitDefinition(_heroInfo.unitId);


            var result =
                source.GetPrivateField("resetResourceResult") as Dictionary<uint, long>;
            // The dictionary is filled by accumulation, so clearing it stops the totals for a
            // previously shown hero from carrying over.
            result.Clear();

            // checkCamp0Temp is static and shared, so it must be empty before
            // AddDefinitionInfoToCheck adds to it.
            checkCamp0Temp.Clear();

            if (rankUpDefinitions != null && definition != null)
            {
                // Walks down from the current rank and stops before rankFallback. For example,
                // rank 7 with rankFallback 5 visits 7 and 6. Ranks that have no definition are
                // skipped.
                for (var i = _heroInfo.rank; i > HotProjectDefined.rankFallback; i--)
                {
                    var tmp = rankUpDefinitions.Find((p) => p.rank == i);
                    if (tmp != null)
                    {
                        AddDefinitionInfoToCheck(source, tmp);
                    }
                }
            }

            bool haveEnoughResource = true;
            // A null cost record counts as not enough, which sends the code to the
            // SetDefinitionInfo branch below.
            var heroRankUpCostInfo = HotfixHeroManager.GetReturnInfo(_heroInfo);
            if (heroRankUpCostInfo == null)
            {
                haveEnoughResource = false;
            }
            else
            {
                // This subtracts from the entries of checkCamp0Temp, so the list is only valid for
                // one check per fill.
                haveEnoughResource = HaveEnoughtCostReturn(heroRankUpCostInfo);
            }

            if (haveEnoughResource)
            {
                var renewalInfoList = source.GetPrivateField("renewalInfoList") as List<HeroRenewalInfo>;
                if (rankUpDefinitions != null && definition != null)
                {
                    for (var i = _heroInfo.rank; i > HotProjectDefined.rankFallback; i--)
                    {
                        var tmp = rankUpDefinitions.Find((p) => p.rank == i);
                        if (tmp != null)
                        {
                            AddDefinitionInfoToShow(source, tmp);
                            // Adds each rank's returned resources into result, alongside the
                            // display entries.
                            HotHeroManager.CalcResetRankUpResource(tmp, result);
                        }
                    }
                }


                // Moves counts from the generic entries (matching rank, camp 0, heroId 0) to
                // entries that carry the camp the hero actually spent. Example: a record of rank
                // 5, camp 2, num 3 against a generic entry of 5 leaves the generic entry at 2 and
                // adds (5, 2, 0) with 3. Against a generic entry of 2, the whole 2 moves to camp
                // 2, the generic entry is removed and checkNum drops to 1.
                foreach (var costLog in heroRankUpCostInfo.costHeroInfos)
                {
                    long checkNum = costLog.num;

                    var costHeroRenewalInfoList = renewalInfoList.FindAll((p) =>
                        p.rank == costLog.rank && p.camp == 0 && p.heroId == 0);
                    // Matches are consumed from last to first, and the loop stops early once one
                    // entry alone covers the remaining checkNum.
                    for (int i = costHeroRenewalInfoList.Count - 1; i >= 0; i--)
                    {
                        if (costHeroRenewalInfoList[i].num > checkNum)
                        {
                            costHeroRenewalInfoList[i].num -= checkNum;
                            AddRenewalInfo(renewalInfoList, costLog.rank, costLog.camp, 0, checkNum);
                            break;
                        }

                        checkNum -= costHeroRenewalInfoList[i].num;
                        AddRenewalInfo(renewalInfoList, costLog.rank, costLog.camp, 0, costHeroRenewalInfoList[i].num);
                        renewalInfoList.Remove(costHeroRenewalInfoList[i]);
                    }
                }
            }
            else if (rankUpDefinitions != null && definition != null)
            {
                // The fallback path lets the panel's own SetDefinitionInfo build the display for
                // each rank. Resources are still added to result the same way.
                for (var i = _heroInfo.rank; i > HotProjectDefined.rankFallback; i--)
                {
                    var tmp = rankUpDefinitions.Find((p) => p.rank == i);
                    if (tmp != null)
                    {
                        source.CallPrivateMethod("SetDefinitionInfo", tmp);
                        HotHeroManager.CalcResetRankUpResource(tmp, result);
                    }
                }
            }

            // All of these add into the same result dictionary, so their order does not change the
            // totals. RefreshItemList comes last because it reshapes the list that was built
            // above.
            HeroManager.CalcResetLevelResource(_heroInfo, result);
            HeroManager.CalcResetAdvanceResource(_heroInfo, result);
            HotfixMagicLibResource(_heroInfo, result);
            RefreshItemList(source);
        }

        /// <summary>
        /// Holds the generic materials (camp 0, heroId 0) that the rank-up definitions require, one
        /// entry per rank. AddDefinitionInfoToCheck fills it and HaveEnoughtCostReturn drains it.
        /// </summary>
        public static List<HeroRenewalInfo> checkCamp0Temp = new List<HeroRenewalInfo>();

        /// <summary>
        /// Adds the cost of each magic library extension except the last entry of the list. For
        /// example, 3 library entries add the costs at indices 0 and 1. Indices beyond
        /// magicExtendCostIds are skipped, and magicExtendCostNums must be at least as long as
        /// magicExtendCostIds.
        /// </summary>
        public static void HotfixMagicLibResource(HeroInfo heroInfo, Dictionary<uint, long> result)
        {
            List<HeroMagicLibInfo> cacheLibInfo = null;
            object jsonMagicLibInfo;
            if (heroInfo.emptyHotObject != null  &&
                heroInfo.emptyHotObject.TryGetValue("MagicLib", out jsonMagicLibInfo))
            {
                // If the stored value is not a List of HeroMagicLibInfo, the cast yields null and
                // nothing is added.
                cacheLibInfo = jsonMagicLibInfo as List<HeroMagicLibInfo>;
                if (cacheLibInfo != null)
                {
                    // len is Count minus one, so an empty list gives -1 and a single entry gives
                    // 0, and neither runs the loop.
                    for(int i= 0,len=cacheLibInfo.Count-1;i<len;i++)
                    {
                        if (i < HotProjectDefined.magicExtendCostIds.Count)
                        {
                            uint costItemId = HotProjectDefined.magicExtendCostIds[i];
                            int costNum =  HotProjectDefined.magicExtendCostNums[i];
                            if (result.ContainsKey(costItemId))
                            {
                                result[costItemId]+= costNum;
                            }
                            else
                            {
                                result[costItemId]= costNum;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Records only the generic slots of a rank-up definition. The slots used are the first N,
        /// where N is the count returned by the panel's private GetMin for def. Slots of the same
        /// rank merge into one entry through AddRenewalInfo.
        /// </summary>
        public static void AddDefinitionInfoToCheck(RecyclingCenterFallbackPanel source, HeroRankUpDefinition def)
        {
            int slotCount = (int) source.CallPrivateMethod("GetMin", def);
            for (int i = 0; i < slotCount; i++)
            {
                uint costId = def.heroIds[i];
                uint costCamp = def.heroCamps[i];
                uint costRank = def.heroRanks[i];
                // A slot with camp 0 and id 0 asks for any hero of that rank. Slots that name a
                // camp or a hero are left out of the check.
                if (costCamp == 0 && costId == 0)
                {
                    AddRenewalInfo(checkCamp0Temp, costRank, 0, 0, (long) def.costs[i]);
                }
            }
        }

        /// <summary>
        /// Adds every slot of the definition to the panel's renewalInfoList. Slots that name a
        /// specific hero also add their cost to _heroCount, which OnRenewalButton later passes to
        /// HeroManager.VerifyHeroCount.
        /// </summary>
        public static void AddDefinitionInfoToShow(RecyclingCenterFallbackPanel source, HeroRankUpDefinition def)
        {
            var renewalInfoList = source.GetPrivateField("renewalInfoList") as List<HeroRenewalInfo>;

            int slotCount = (int) source.CallPrivateMethod("GetMin", def);
            for (int i = 0; i < slotCount; i++)
            {
                uint costId = def.heroIds[i];
                uint costCamp = def.heroCamps[i];
                uint costRank = def.heroRanks[i];

                AddRenewalInfo(renewalInfoList, costRank, costCamp, costId, (long) def.costs[i]);

                if (costId != 0)
                {
                    // The count is read back from the panel on each slot, so increments from
                    // earlier slots and earlier ranks add up.
                    long _heroCount = (long) source.GetPrivateField("_heroCount");
                    source.SetPrivateField("_heroCount", _heroCount + def.costs[i]);
                }
            }
        }

        /// <summary>
        /// Subtracts each spent record's num from the checkCamp0Temp entry of the same rank,
        /// ignoring camp. It then reports false if any rank still has a positive remainder.
        /// Example: rank 5 needs 4 and the records spent 3, so 1 remains and the result is false.
        /// An empty checkCamp0Temp gives true, and records whose rank is not listed are ignored.
        /// </summary>
        public static bool HaveEnoughtCostReturn(HeroRankUpCostInfo costInfo)
        {
            //计算可得材料
            bool result = true;
            foreach (var costLog in costInfo.costHeroInfos)
            {
                var cost = checkCamp0Temp.Find((p) => p.rank == costLog.rank);
                if (cost != null)
                {
                    cost.num -= costLog.num;
                }
            }

            foreach (var r in checkCamp0Temp)
            {
                if (r.num > 0)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }


        /// <summary>
        /// Merges by the key (rank, camp, heroId). The first call for a key appends an entry
        /// starting at 0, and later calls add to it. For example, adding 2 and then 3 for the same
        /// key gives one entry of 5.
        /// </summary>
        public static void AddRenewalInfo(List<HeroRenewalInfo> renewalInfoList, uint rank, uint camp, uint heroId,
            long num)
        {
            var value = renewalInfoList.Find((p) => p.rank == rank && p.camp == camp && p.heroId == heroId);
            if (value == null)
            {
                value = new HeroRenewalInfo();
                value.heroId = heroId;
                // Camp and rank are stored as bytes on the entry, while the Find above compares
                // them with the uint arguments.
                value.camp = (byte) camp;
                value.rank = (byte) rank;
                renewalInfoList.Add(value);
                value.num = 0;
            }

            value.num += num;
        }


        /// <summary>
        /// Static scratch list for RefreshItemList, cleared at the start of each call.
        /// </summary>
        public static List<HeroRenewalInfo> herosTemp = new List<HeroRenewalInfo>();

        /// <summary>
        ///  刷新NGUI列表
        /// </summary>
        /// <param name="source"></param>
        [ReplaceFunction]
        private static void RefreshItemList(RecyclingCenterFallbackPanel source)
        {
            // Splits each hero-specific entry with num above 1 into that many entries of 1, in
            // place. Example: heroId 9 with num 3 at index 2 becomes three entries of 1 at indices
            // 2 to 4, and the original is removed. Entries with heroId 0 or num 1 are kept
            // unchanged.
            herosTemp.Clear();
            var renewalInfoList   = source.GetPrivateField("renewalInfoList") as List<HeroRenewalInfo>;
            for (int index = 0; index < renewalInfoList.Count; index++)
            {
                if (renewalInfoList[index].heroId != 0 && renewalInfoList[index].num  > 1)
                {
                    // Candidates are gathered first because the expansion below inserts into and
                    // removes from renewalInfoList.
                    herosTemp.Add(renewalInfoList[index]);
                }
            }

            for (int index = 0; index < herosTemp.Count; index++)
            {
                // The index is taken once. Each insert at that index pushes the original one place
                // further along, so the copies land where it stood.
                var worldIndex = renewalInfoList.IndexOf(herosTemp[index]);
                for (int i = 0; i < herosTemp[index].num; i++)
                {
         
                    var tempInfo = new HeroRenewalInfo();
                    tempInfo.heroId = herosTemp[index].heroId;
                    tempInfo.num = 1;
                    tempInfo.camp = herosTemp[index].camp;
                    tempInfo.rank = herosTemp[index].rank;
                    renewalInfoList.Insert(worldIndex,tempInfo);
                }

                // Removes the original entry by reference, leaving only the single-count copies.
                renewalInfoList.Remove(herosTemp[index]);
                
            }
            // The handle runs with the list already expanded.
            __Hotfix_RefreshItemList.Invoke(source);
        }

        /// <summary>
        /// Resets _heroCount and stores the hero before SetItemListInfo recomputes from them. The
        /// pooled icon components are assigned to locals, so they are written back to the panel's
        /// fields before use.
        /// </summary>
        [ReplaceFunction]
        public static void Init(RecyclingCenterFallbackPanel source, HeroInfo heroInfo)
        {
            source.SetPrivateField("_heroCount", 0);
            source.SetPrivateField("_heroInfo", heroInfo);

            var renewalInfoList = source.GetPrivateField("renewalInfoList") as List<HeroRenewalInfo>;

            GameObject _emptyContent = source.GetPrivateField("_emptyContent") as GameObject;
            GameObject _renewalResult = source.GetPrivateField("_renewalResult") as GameObject;
            CommonIcon _heroIcon = source.GetPrivateField("_heroIcon") as CommonIcon;
            CommonIcon _costIcon = source.GetPrivateField("_costIcon") as CommonIcon;
            UILabel _costLabel = source.GetPrivateField("_costLabel") as UILabel;

            // Both icons come from the shared icon cache and are then sized. Assigning a local
            // does not update the panel, which is why SetPrivateField follows.
            _costIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(
                source.transform.Find("resetBtn/Consumption/Icon").gameObject, _costIcon);
            _costIcon.SetSize(40, 40, false);


            _heroIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(
                _renewalResult.transform.Find("heroIcon").gameObject, _heroIcon);
            _heroIcon.SetSize(100, 100, false);

            source.SetPrivateField("_costIcon", _costIcon);
            source.SetPrivateField("_heroIcon", _heroIcon);

            // The list must be empty before SetItemListInfo adds to it. With no hero it stays
            // empty.
            renewalInfoList.Clear();
            _emptyContent.SetActive(heroInfo == null);
            _renewalResult.SetActive(heroInfo != null);
            if (heroInfo != null)
            {
                SetItemListInfo(source);
                _heroIcon.Init(heroInfo);
                // A cost item id of -1 means there is no cost for this rank. In that case the cost
                // icon and label are left in whatever state they already had.
                var costItmeId = HotProjectDefined.heroFallBackCost.GetCostItemId(heroInfo.rank);
                if (costItmeId != -1)
                {
                    _costIcon.gameObject.SetActive(true);
                    _costLabel.gameObject.SetActive(true);
                    _costIcon.Init(ItemDefinition.ITEM_TYPE, (uint) costItmeId);
                    _costIcon.isShowBorder = false;

                    _costLabel.text =
                        HotProjectDefined.heroFallBackCost.GetCostItemCount(heroInfo.rank)
                            .ToString();
                }
            }
            else
            {
                _costIcon.gameObject.SetActive(false);
                _costLabel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Checks run in order: a hero is selected, its rank lies within the inclusive min and max
        /// limits, the cost item count is enough, and the hero count passes
        /// HeroManager.VerifyHeroCount. Only then is Renewal called. Example: with limits 5 and 10,
        /// rank 4 and rank 11 each stop with a tip.
        /// </summary>
        [ReplaceFunction]
        private static void OnRenewalButton(RecyclingCenterFallbackPanel source, GameObject go)
        {
            HeroInfo _heroInfo = source.GetPrivateField("_heroInfo") as HeroInfo;

            if (_heroInfo == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请先选择英雄"), 1f);
                return;
            }

            if (_heroInfo.rank < ProjectDefined.GetInstance().heroFallbackRankMinLimit)
            {
                UIManager.ShowFloatTips(
                    string.Format(LangDefined.GetText("{0}星及以上英雄才能回退"),
                        ProjectDefined.GetInstance().heroFallbackRankMinLimit),
                    1f);
                return;
            }

            if (_heroInfo.rank > ProjectDefined.GetInstance().heroFallbackRankMaxLimit)
            {
                UIManager.ShowFloatTips(
                    string.Format(LangDefined.GetText("{0}星及以下英雄才能回退"),
                        ProjectDefined.GetInstance().heroFallbackRankMaxLimit),
                    1f);
                return;
            }


            // When the cost item is short, the get-item alert opens for ProjectDefined's
            // heroFallbackItemId rather than for the cost item id checked here.
            if (ItemManager.GetItemCount((uint) HotProjectDefined.heroFallBackCost.GetCostItemId(_heroInfo.rank)) <
                HotProjectDefined.heroFallBackCost.GetCostItemCount(_heroInfo.rank))
            {
                UIUtil.ShowGetItemAlertPanel(ProjectDefined.GetInstance().heroFallbackItemId);
                return;
            }


            // The value accumulated by AddDefinitionInfoToShow during SetItemListInfo.
            long _heroCount = (long) source.GetPrivateField("_heroCount");
            if (!HeroManager.VerifyHeroCount(_heroCount, true))
            {
                return;
            }

            source.CallPrivateMethod("Renewal");
        }

        

        /// <summary>
        /// The hero is read when the alert opens and captured by the callback.
        /// HeroManager.ReqHeroFallback is sent only from the confirm callback.
        /// </summary>
        [ReplaceFunction]
        private static void Renewal(RecyclingCenterFallbackPanel source)
        {
            HeroInfo _heroInfo = source.GetPrivateField("_heroInfo") as HeroInfo;
            UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("是否回退该英雄?"), (o) => { 
                
                HeroManager.ReqHeroFallback(_heroInfo); },
                null, null, null, null);
        }
    }
}
