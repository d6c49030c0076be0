/*
 * Keeps a shared multi-select list, chooseTemp, of business entries for batch buying. A click
 * toggles an entry's membership, but refuses the addition if the chosen entries' combined award
 * costs exceed the items owned. It then syncs the item's ToggleButton and raises
 * DeadlyTrainBusinessBatchBuyGroup.RefreshEvent. RefreshUI restores the toggle from the list after
 * the replaced refresh, and the panel empties the list when it is disabled.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.Defined;
using wxb;
using UnityEngine;
using Dalnoro.Util;
using Dalnoro.App.UI;
using Dalnoro.App.Pet;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.Mount;
using Dalnoro.Module;


namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(DeadlyTrainBusinessItem))]
    [AutoInitAndRelease]
    public static class HotDeadlyTrainBusinessItem
    {
        /// <summary>
        /// Static, so every item and the panel share one selection. Contains and Remove use the
        /// list's equality on the info objects.
        /// </summary>
        public static List<DeadlyTrainBusinessInfo> chooseTemp = new List<DeadlyTrainBusinessInfo>();

        private static wxb.Hotfix __Hotfix_RefreshUI;
        
        [ReplaceFunction]
        static void OnDestroy(DeadlyTrainBusinessItem item)
        {
        }

        [ReplaceFunction]
        static void RefreshUI(DeadlyTrainBusinessItem item)
        {
            __Hotfix_RefreshUI.Invoke(item);
            var toggle = item.GetComponent<ToggleButton>();
            if (toggle != null)
            {
                toggle.selected = chooseTemp.Contains(item.Info);
            }
        }

        [ReplaceFunction]
        public static void OnItemClick(DeadlyTrainBusinessItem item,GameObject go)
        {
            if (chooseTemp.Contains(item.Info))
            {
                chooseTemp.Remove(item.Info);
            }
            else
            {
                chooseTemp.Add(item.Info);

                // Costs are summed per item id over all chosen entries, including the one just
                // added. Two entries each costing 30 of item 7 are checked as 60 against the owned
                // count.
                Dictionary<uint, long> myCost = new Dictionary<uint, long>();

                for (int i = 0; i < chooseTemp.Count; i++)
                {
                    DeadlyTrainBusinessInfo p = chooseTemp[i];

                    AwardDefinition f = AwardDefined.GetInstance().GetAwardDefinition((uint)p.awardId);

                    for (int j = 0; j < f.cost.Count; j++)
                    {
                        AwardInfoDefinition info = f.cost[j];
                        if (myCost.ContainsKey(info.id))
                        {
                            myCost[info.id] += info.count;
                        }
                        else
                        {
                            // Totals are kept as long, so summing several costs for one id does
                            // not overflow an int.
                            myCost[info.id] = (long)info.count;
                        }
                    }
                }

                foreach (var item1 in myCost)
                {
                    if (ItemManager.GetItemCount(item1.Key) < item1.Value)
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}数量不足!"), ItemDefined.GetInstance().GetItemName(item1.Key)));
                        // Only the entry just added is dropped; earlier picks stay selected.
                        chooseTemp.Remove(item.Info);
                        
                        // The check stops at the first shortfall, so one tip is shown per click.
                        break;
                    }
                }

            }
            
            var toggle = item.GetComponent<ToggleButton>();
            if (toggle != null)
            {
                toggle.selected = chooseTemp.Contains(item.Info);
            }

           // The event is copied to a local before the null check, and the copy is the one
           // invoked.
           Action action = DeadlyTrainBusinessBatchBuyGroup.RefreshEvent;
            if (null != action) {
                action();
            }
        }
    }
}
