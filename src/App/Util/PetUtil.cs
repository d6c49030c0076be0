/*
 * Decides whether a pet's material costs can be paid from current item counts, and simulates
 * repeated advance and level-up steps to find how far a one-click upgrade can go.
 * isNewPetCanLevelUp stops at the first short item. Depending on isShow and a per-day suppression
 * key, it may show a buy prompt, an alert offering a get-way panel, or a float tip.
 * CanOneClickLevelUp works on a copy of the pet and adds every step's costs to costInfos. Each
 * later step is checked against owned counts minus everything already committed.
 * GetPetFromArenaDefenceInfo reads the first pet from an arena defence record.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Prefs;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.App.Util
{
    /// <summary>
    /// 宠物工具类
    /// </summary>
    public static class PetUtil
    {
        /// <summary>
        /// 宠物是否可以进阶
        /// </summary>
        public static bool isNewPetCanLevelUp(List<AwardInfoDefinition> list, bool isShow = true)
        {
            // A null or empty cost list means nothing has to be paid, so the result is true.
            if ((list != null) && (list.Count > 0))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    AwardInfoDefinition award = list[i];
                    // Only the first short item decides the prompt; later items in the list are
                    // not checked.
                    if (ItemManager.GetItemCount(award.id) < award.count) 
                    {
                        ItemDefinition itemDef = ItemDefined.GetInstance().GetItemDefinition(award.id);
                        if (itemDef != null)
                        {
                            // Item id 1 goes to CostManager.ShowBuyGold instead of the alert.
                            if (itemDef.id == 1)
                            {
                                if (isShow)
                                {
                                    CostManager.ShowBuyGold(null);
                                }
                            }
                            else
                            {
                                if (isShow)
                                {
                                    // The alert appears only if the no-alert time stored under key
                                    // 106 is not today; otherwise a short float tip is shown.
                                    if (!TimeManager.IsInTodayTimeLocal(PrefsManager.GetNoAlertTime((byte)106)))
                                    {
                                        string message = string.Format(LangDefined.GetText("{0}不足,无法进阶,是否前往快速获得?"), itemDef.name);
                                        AlertInfo info = new AlertInfo();
                                        info.title = LangDefined.GetText("提示");
                                        // Key 106 travels with the "don't remind today" text, and
                                        // it is the same key read by the check above.
                                        info.extraData = new object[]
                                        {
                                            LangDefined.GetText("今日不再提示"),
                                            (byte)106
                                        };
                                        info.message = message;
                                        // Confirming opens GetWayPanel for the missing item, with
                                        // two false flags.
                                        info.OnConfirm = delegate(object p)
                                        {
                                            UIManager.ShowModule("GetWayPanel", new object[]
                                            {
                                                        itemDef,
                                                        false,
                                                        false
                                            });
                                        };
                                        UIManager.ShowAlert("CanSetStateAlertPanel", info);
                                    }
                                    else
                                    {
                                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), itemDef.name), 1f);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (isShow)
                            {
                                UIManager.ShowFloatTips(LangDefined.GetText("材料不足,无法进阶"), 1f);
                            }
                        }
                        // The result is false whether or not any prompt was shown.
                        return false;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// 宠物是否一键升级/进阶
        /// </summary>
        public static OneClickLevelUpData<PetNewInfo> CanOneClickLevelUp(PetNewInfo info)
        {
            bool isCan = false;//是否可以一键升级/进阶
            PetNewInfo temInfo = null;
            Dictionary<uint, AwardInfoDefinition> costInfos = new Dictionary<uint, AwardInfoDefinition>();
            List<int> types = new List<int>();
            List<int> breaths = new List<int>();
            byte state = 0;//0:不知道 1:升级 2:进阶

            if (info != null)
            {
                // Only five fields are copied, so the simulation never changes the caller's pet.
                temInfo = new PetNewInfo();
                temInfo.uid = info.uid;
                temInfo.petId = info.petId;
                temInfo.level = info.level;
                temInfo.advance = info.advance;
                temInfo.quality = info.quality;
                // On each pass, advancing is tried before levelling up. The loop ends when neither
                // is possible or when a cost cannot be covered.
                while (true)
                {
                    bool tempIsCan;
                    if (temInfo.isAdvance(false))
                    {
                        tempIsCan = true;
                        var nextLevelDef = PetUpgradeDefined.GetInstance().GetPetDefinedByIdAndPhase(temInfo.petId, temInfo.advance + 1);
                        for (int i = 0; i < nextLevelDef.costAwards.Count; i++)
                        {
                            // With 10 owned, 6 already committed and 5 needed, 10 < 11 fails and
                            // the simulation stops.
                            var currCost = ItemInfoHelper.GetCount(costInfos, nextLevelDef.costAwards[i].id);
                            if (ItemManager.GetItemCount(nextLevelDef.costAwards[i].id) < currCost + nextLevelDef.costAwards[i].count)
                            {
                                tempIsCan = false;
                                break;
                            }
                        }
                        if (!tempIsCan)
                        {
                            break;
                        }

                        // Each advance records its own step, with type 2 and a count of 0.
                        state = 2;
                        types.Add(2);
                        breaths.Add(0);

                        isCan = true;
                        for (int i = 0; i < nextLevelDef.costAwards.Count; i++)
                        {
                            ItemInfoHelper.AddCount(costInfos, nextLevelDef.costAwards[i].id, nextLevelDef.costAwards[i].count);
                        }
                        temInfo.advance++;
                    }
                    else if (temInfo.isLevelUp)
                    {
                        // The level cost depends on both the current level and the quality.
                        var currLevelDef = PetUpgradeDefined.GetInstance().GetPetLevelDefinedByLevelId(temInfo.level, temInfo.quality);

                        //合成判断是否可以升级
                        tempIsCan = true;
                        for (int i = 0; i < currLevelDef.costAwards.Count; i++)
                        {
                            var currCost = ItemInfoHelper.GetCount(costInfos, currLevelDef.costAwards[i].id);
                            if (ItemManager.GetItemCount(currLevelDef.costAwards[i].id) < currCost + currLevelDef.costAwards[i].count)
                            {
                                tempIsCan = false;
                                break;
                            }
                        }
                        if (!tempIsCan)
                        {
                            break;
                        }

                        // Consecutive level-ups share one entry whose count grows. For example,
                        // level, level, advance, level gives types [1, 2, 1] and breaths [2, 0,
                        // 1].
                        if (state != 1)
                        {
                            types.Add(1);
                            breaths.Add(1);
                        }
                        else
                        {
                            breaths[breaths.Count - 1] = breaths[breaths.Count - 1] + 1;
                        }
                        state = 1;
                        isCan = true;
                        for (int i = 0; i < currLevelDef.costAwards.Count; i++)
                        {
                            ItemInfoHelper.AddCount(costInfos, currLevelDef.costAwards[i].id, currLevelDef.costAwards[i].count);
                        }
                        temInfo.level++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            
            // Costs are merged per item id. temInfo holds the last state the simulation reached,
            // or null when info was null.
            return new OneClickLevelUpData<PetNewInfo>(isCan, temInfo, new List<AwardInfoDefinition>(costInfos.Values), types, breaths);
        }

        /// <summary>
        /// Extension method that reads the "PetList" entry from emptyHotObject and returns its
        /// first pet, or null when the entry is absent or empty.
        /// </summary>
        public static PetNewInfo GetPetFromArenaDefenceInfo(this ArenaDefenceInfo defenceInfo)
        {
            if(defenceInfo.emptyHotObject != null && defenceInfo.emptyHotObject["PetList"] != null)
            {
                var petList = defenceInfo.emptyHotObject["PetList"] as List<PetNewInfo>;
                if(petList.Count > 0)
                {
                    return petList[0];
                }
            }
            return null;
        }
    }
}
