/*
 * Adds to the item tips panel. Init first runs the panel's own Init through the __Hotfix_Init
 * handle. It then shows an expiry time for items that have one, and fills activity loot
 * descriptions with a per-drop amount taken from the current fight. GetItemInfoList builds the
 * reward rows for card packs and gift packs itself, appending them to the panel's private
 * _infoList. It passes every other section to the panel's own method through
 * __Hotfix_GetItemInfoList. All private fields are reached by name through ClassPrivateTool, so
 * renaming them on ItemTipsSkin breaks these lookups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using wxb;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Cache;
using Dalnoro.App.Utils;
using Dalnoro.Module;
using Dalnoro.App.Duplicate;
namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.ItemTipsSkin))]
    class HotItemTipsSkin
    {
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_GetItemInfoList;

        [ReplaceFunction]
        public static void Init(Dalnoro.Module.ItemTipsSkin source, object obj = null, bool isResume = false)
        {
            __Hotfix_Init.Invoke(source, obj, isResume);
            // The label is hidden on every call, so a tip reused for an item without an end time
            // does not keep the previous item's date.
            UILabel _expireLabel = source.transform.Find("Grid/TipsPanel/ExpireLabel").GetComponent<UILabel>();
            _expireLabel.gameObject.SetActive(false);
            // Callers may pass the item wrapped in an object array; only its first element is
            // used.
            if (obj is object[])
            {
                obj = (obj as object[])[0];
            }
            if (obj != null && obj is ItemInfo)
            {
                ItemInfo newInfo = obj as ItemInfo;
                // DateTime.MaxValue and DateTime.MinValue both mean no expiry and leave the label
                // hidden; any other end time is shown in yyyy-MM-dd HH:mm form.
                if (newInfo != null && newInfo.endTime != DateTime.MaxValue && newInfo.endTime != DateTime.MinValue)
                {
                    _expireLabel.gameObject.SetActive(true);
                    _expireLabel.text = newInfo.endTime.ToString("yyyy-MM-dd HH:mm");
                }
            }
            // itemDef is read after the panel's own Init has run, so it belongs to the item now
            // being shown.
            ItemDefinition itemDef = ClassPrivateTool.GetPrivateField(source, "itemDef") as ItemDefinition;
            // 战利品活动
            if (itemDef != null && itemDef.section == (int)ItemSection.ACTIVITY_30)
            {
                UILabel _desLabel = ClassPrivateTool.GetPrivateField(source, "_desLabel") as UILabel;
                var currentFightDef = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
                for (int i = 0; i < currentFightDef.income.Count; i++)
                {
                    // An income entry matches when its type equals effectNum1 and its id equals
                    // effectNum2; only the first match is used.
                    if (itemDef.effectNum1 == currentFightDef.income[i].type && itemDef.effectNum2 == currentFightDef.income[i].id)
                    {
                        long buffCount = itemDef.effectNum3;
                        // The shown amount scales the entry's count by effectNum3 and divides by
                        // the fight's dropTime, e.g. count 10, effectNum3 3 and dropTime 5 give 10
                        // * 3 / 5 = 6.
                        int showNum = (int)(currentFightDef.income[i].count * buffCount / currentFightDef.dropTime);
                        string itemName = ItemDefined.GetInstance().GetItemName(currentFightDef.income[i].id);
                        // Only text that still holds a {0} placeholder is formatted; once filled
                        // it holds none, so the description is filled once.
                        if (_desLabel.text.Contains("{0}"))
                        {
                            _desLabel.text = string.Format(_desLabel.text, TextUtil.ShowGetNum(showNum));
                        }
                        break;
                    }
                }
            }
        }

        [ReplaceFunction]
        public static void GetItemInfoList(Dalnoro.Module.ItemTipsSkin source)
        {
            // With no item definition nothing is added, and the panel's own method is not called
            // either.
            ItemDefinition itemDef = ClassPrivateTool.GetPrivateField(source, "itemDef") as ItemDefinition;
            if (itemDef == null)
            {
                return;
            }
            // 卡包
            if (itemDef.section == (int)ItemSection.CARDPACK_2)
            {
                var _infoList = (ClassPrivateTool.GetPrivateField(source, "_infoList")) as List<BagInformationBoxInfo>;
                // 根据dropId统计列表
                List<DropDefinition> dropList = new List<DropDefinition>();
                List<DropDefinition> dropList1 = DropDefined.GetInstance().GetDropDefinitionList((uint)itemDef.effectNum1);
                if (dropList1 != null && dropList1.Count > 0)
                {
                    dropList.AddRange(dropList1);
                }
                // weightMap holds the total weight of each drop group; it is summed before any row
                // is dropped, so entries with itemId 0 still count toward their group's total.
                Dictionary<uint, int> weightMap = new Dictionary<uint, int>();
                for (int index = 0; index < dropList.Count; index++)
                {
                    var dropData = dropList[index].GetDropDefinitionSpecificData();
                    if (!weightMap.ContainsKey(dropData.group))
                    {
                        weightMap[dropData.group] = 0;
                    }
                    weightMap[dropData.group] += dropData.weight;
                    // 让表现变得逻辑统一
                    if (dropData.itemId == 0)
                    {
                        // Rows with itemId 0 are removed from display, and index is stepped back
                        // so the row that slid into this slot is not skipped.
                        dropList.RemoveAt(index);
                        index--;
                    }
                }
                for (int index = 0; index < dropList.Count; index++)
                {
                    var dropData = dropList[index].GetDropDefinitionSpecificData();
                    BagInformationBoxInfo info = new BagInformationBoxInfo(dropData.type, dropData.itemId, dropData.number);
                    // Each row shows its weight as a share of its group's total: weight 30 in a
                    // group where an itemId 0 row adds 70 gives 30 / 100 * 100 = "30%", and
                    // "0.###" keeps up to three decimals, so 1 of 3 shows "33.333%".
                    info.des = ((dropData.weight) / (float)weightMap[dropData.group] * 100).ToString("0.###") + "%";
                    _infoList.Add(info);
                }
                // Returning here keeps the panel's own list building from also running for card
                // packs.
                return;
            }
            // 礼包
            else if (itemDef.section == (int)ItemSection.GIFT_21)
            {
                var _infoList = (ClassPrivateTool.GetPrivateField(source, "_infoList")) as List<BagInformationBoxInfo>;
                var effectArray1 = itemDef.effectDef.effectArray1;
                var effectArray2 = itemDef.effectDef.effectArray2;
                var effectArray3 = itemDef.effectDef.effectArray3;
                int count = 0;
                if (effectArray1 != null && effectArray2 != null && effectArray3 != null)
                {
                    // Rows are built from the three effect arrays taken together (type, id,
                    // amount), up to the length of the shortest; if any array is null, no row is
                    // added.
                    count = Math.Min(effectArray3.Length, Math.Min(effectArray2.Length, effectArray1.Length));
                }
                for (int index = 0; index < count; index++)
                {
                    BagInformationBoxInfo info = new BagInformationBoxInfo((byte)effectArray1[index], effectArray2[index], effectArray3[index]);
                    _infoList.Add(info);
                }
                return;
            }
            // Sections other than card packs and gift packs use the panel's own list building.
            __Hotfix_GetItemInfoList.Invoke(source);
        }

    }
}
