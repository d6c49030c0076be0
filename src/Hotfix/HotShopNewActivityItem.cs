/*
 * Adds stock checks and icon handling around ShopNewActivityItem. OnBuyClick stops when the
 * activity award is already used up and reads the first cost entry, either from the award
 * definition when awardId is set or from the item's own costList. If that cost is an item the
 * player holds too few of, it shows a tip and does not open the buy panel. RefreshUI first runs
 * the item's own refresh. Then, when showIconId is 0, it redraws the private _icon from the first
 * reward entry, taken from the same two sources.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;
using Dalnoro.Module;
using Dalnoro.App.Property;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix {

    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(ShopNewActivityItem))]
    class HotShopNewActivityItem {

        [wxb.ReplaceFunction]
        private static void OnBuyClick(ShopNewActivityItem item, GameObject go) {
            if (ActivityManager.IsGetAwardOver(item.Info)) {
                return;
            }

            AwardInfoDefinition itemInfo = null;
            // A nonzero awardId makes the award definition the cost source, and costList is used
            // only when awardId is 0.
            if (item.Info.awardId != 0) {
                var data = AwardDefined.GetInstance().GetAwardDefinition(item.Info.awardId);
                if (data != null && data.cost.Count > 0) {
                    itemInfo = data.cost[0];
                }
            }
            else {
                if (item.Info.costList.list.Count > 0) {
                    itemInfo = item.Info.costList.list[0];
                }
            }

            // Only item-type costs are compared with the bag. For example, a cost of 5 with 3 held
            // shows the shortage tip and the buy panel stays closed.
            if (itemInfo != null && itemInfo.type == (byte)PropertyType.Item) {
                var count = ItemManager.GetItemCount(itemInfo.id);
                if (count < itemInfo.count) {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}数量不足!"),
                        ItemDefined.GetInstance().GetItemName(itemInfo.id)), 1f);
                    return;
                }
            }

            // The panel receives item.Info itself, not the chosen cost entry.
            UIManager.ShowModule(ModuleDefined.ShopBuyPanel, item.Info);
        }

        [wxb.ReplaceFunction]
        public static void RefreshUI(ShopNewActivityItem item) {
            // The item's own refresh runs first so the icon drawn below replaces whatever it set.
            item.RefreshUI();
            // getList must be non-null even on the awardId path, though that path reads rewards
            // from the award definition instead.
            if (item.Info.getList != null) {
                if (item.Info.awardId != 0) {
                    var data = AwardDefined.GetInstance().GetAwardDefinition(item.Info.awardId);
                    if (data != null && data.reward.Count > 0) {
                        AwardInfoDefinition itemInfo = data.reward[0];
                        if (item.Info.showIconId == 0) {
                            var icon = item.GetPrivateField("_icon") as CommonIcon;
                            if (icon != null) {
                                UIUtil.UpdateIcon(icon, itemInfo.id, (byte)itemInfo.type, itemInfo.count, true, true,
                                    90, icon.gameObject, TipsTriggerType.OnClick, (byte)1);
                                // Checked first so that repeated refreshes add at most one
                                // UIDragScrollView to the icon.
                                if (icon.GetComponent<UIDragScrollView>() == null) {
                                    icon.AddComponent<UIDragScrollView>();
                                }
                            }
                        }
                    }
                }
                else {
                    if (item.Info.getList.list.Count > 0) {
                        var tmpInfo = item.Info.getList.list[0];
                        //设置了具体的道具了，道具Icon禁止点击展示
                        if (item.Info.showIconId == 0) {
                            var icon = item.GetPrivateField("_icon") as CommonIcon;
                            if (icon != null) {
                                UIUtil.UpdateIcon(icon, tmpInfo.id, (byte)tmpInfo.type, tmpInfo.count, true, true, 90, icon.gameObject,
                                    TipsTriggerType.OnClick, (byte)1);
                                if (icon.GetComponent<UIDragScrollView>() == null) {
                                    icon.AddComponent<UIDragScrollView>();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

}
