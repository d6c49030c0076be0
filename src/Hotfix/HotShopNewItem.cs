/*
 * Extends ShopNewItem with a check before purchase, display of address items and a batch selection
 * mode whose state is shared through HotfixShopNewPanelGroup. Each lifecycle method here calls the
 * item's own version first and then adds its own work. While isBatchMode is on, clicking an item
 * toggles its ShopInfo in BatchSelect. An addition is kept only if the player holds enough of
 * every item needed to pay for all selected entries together, and each kept change is saved
 * through Save2LocalbatchChoose. RefreshBatchSelectShow then shows membership on the _selectSprite
 * child and turns the icon's trigger off in batch mode.
 */
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Shop;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Module;
using Dalnoro.App.Util;

namespace Dalnoro.Hotfix {

    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(ShopNewItem))]
    class HotShopNewItem {
        [wxb.ReplaceFunction]
        static void Awake(ShopNewItem source) {
            source.Awake();
            // The ShopNewItemEx added to the Tween child keeps a reference back to this item in
            // parentScript.
            HotfixUIUtil.AddHotfixItemComponent<ShopNewItemEx>(source.transform.Find("Tween")).parentScript = source;
        }

        [wxb.ReplaceFunction]
        static void OnBuyClick(ShopNewItem source, GameObject go) {

            var awardDef = source.Info.awardDef;
            // Only the first cost entry is checked; an empty cost list skips the check.
            var cost = awardDef.cost.Count > 0 ? awardDef.cost[0] : null;
            if (cost != null) {
                if (cost.type == (byte)PropertyType.Item) {
                    var count = ItemManager.GetItemCount(cost.id);
                    if (count < cost.count) {
                        UIManager.ShowFloatTips(string.Format(
                                LangDefined.GetText("当前{0}数量不足!"), ItemDefined.GetInstance().GetItemName(cost.id)),
                            1f);
                        return;
                    }
                }
            }

            // Reached only when the cost check passed, and the item's own OnBuyClick then carries
            // on with the purchase.
            source.OnBuyClick(go);
        }

        [wxb.ReplaceFunction]
        public static void RefreshUI(ShopNewItem source) {
            UILabel disCountLabel = source.GetPrivateField("_disCountLabel") as UILabel;
            if (disCountLabel != null) {
                // The discount label is made active before the item's own refresh, which can still
                // change it.
                disCountLabel.gameObject.SetActive(true);
            }

            source.RefreshUI();

            var info = source.Info;
            if (info != null) {
                string addressItemValue = null;
                if (info.definition != null &&
                    info.definition.passHotData.TryGetValue("addressItem", out addressItemValue))
                {
                    UInt32 itemId = 0;
                    // addressItem holds an item id as text, and if it does not parse as an
                    // unsigned integer, the icon and name set by the normal refresh are kept.
                    if (UInt32.TryParse(addressItemValue, out itemId))
                    {
                        var icon = source.GetPrivateField("_icon") as CommonIcon;
                        var def = UIUtil.UpdateIcon(icon, itemId, (byte)PropertyType.Item, 1, false, true, 90,
                            icon.gameObject, TipsTriggerType.OnClick, (byte)1);
                        // The returned definition supplies the name label text, so the address
                        // item's name replaces the shop entry's name.
                        if (def != null) {
                            var _nameLabel = source.GetPrivateField("_nameLabel") as UILabel;
                            _nameLabel.text = (def as BasePropertyDefinition).name;
                        }
                    }
                }

                RefreshBatchSelectShow(source);
            }
        }

        [wxb.ReplaceFunction]
        static void OnEnable(ShopNewItem source) {
            source.OnEnable();
            // Paired with the removal in OnDisable, because without it each enable would add
            // OnClickSelf again and one click would toggle several times.
            UIEventListener.Get(source.gameObject).onClick += OnClickSelf;
        }


        [wxb.ReplaceFunction]
        static void OnDisable(ShopNewItem source) {
            source.OnDisable();
            UIEventListener.Get(source.gameObject).onClick -= OnClickSelf;
        }

        public static void RefreshBatchSelectShow(ShopNewItem source) {
            var icon = source.GetPrivateField("_icon") as CommonIcon;
            var _selectSprite = source.transform.Find("Tween/_selectSprite").gameObject;

            // In batch mode the icon trigger is off and the sprite shows whether this Info is in
            // BatchSelect. Outside batch mode the sprite is always hidden.
            if (HotfixShopNewPanelGroup.isBatchMode) {
                _selectSprite.gameObject.SetActive(HotfixShopNewPanelGroup.BatchSelect.Contains((source as LoopBaseItem<ShopInfo>).Info));
                if (icon != null) {
                    icon.isTrigger = false;
                }
            }
            else {
                if (icon != null) {
                    icon.isTrigger = true;
                }
                _selectSprite.gameObject.SetActive(false);
            }
        }

        public static void OnClickSelf(GameObject btn) {
            // Clicks are ignored here unless batch mode is on.
            if (HotfixShopNewPanelGroup.isBatchMode == false)
                return;
            
            var item = btn.GetComponent<ShopNewItem>();
            // Removing a selected entry needs no cost check and is saved right away.
            if (HotfixShopNewPanelGroup.BatchSelect.Contains((item as LoopBaseItem<ShopInfo>).Info)) {
                HotfixShopNewPanelGroup.BatchSelect.Remove((item as LoopBaseItem<ShopInfo>).Info);
                HotfixShopNewPanelGroup.Save2LocalbatchChoose();
            }
            else {
                // The totals include the entry just added. For example, two selected entries each
                // costing 5 of item 100 give batchCosDict[100] = 10, and holding 8 rejects the new
                // one.
                Dictionary<uint, long> batchCosDict = new Dictionary<uint, long>();
                HotfixShopNewPanelGroup.BatchSelect.Add((item as LoopBaseItem<ShopInfo>).Info);
                for (int i = 0; i < HotfixShopNewPanelGroup.BatchSelect.Count; i++) {
                    var itemInfo = HotfixShopNewPanelGroup.BatchSelect[i];
                    var targetInfo = itemInfo.awardDef.cost;
                    for (int j = 0; j < targetInfo.Count; j++) {
                        var consunInfo = targetInfo[j];
                        // Only item costs are summed by id, and every id is then checked against
                        // the item count.
                        if (consunInfo.type != (byte)PropertyType.Item) {
                            continue;
                        }
                        if (batchCosDict.ContainsKey(consunInfo.id)) {
                            batchCosDict[consunInfo.id] += consunInfo.count;
                        }
                        else {
                            batchCosDict[consunInfo.id] = consunInfo.count;
                        }
                    }
                }

                foreach (var keyValue in batchCosDict) {
                    if (ItemManager.GetItemCount(keyValue.Key) < keyValue.Value) {
                        UIManager.ShowFloatTips(string.Format(
                                LangDefined.GetText("当前{0}数量不足!"), ItemDefined.GetInstance().GetItemName(keyValue.Key)),
                            1f);
                        // A rejected entry is removed again and nothing is saved, so BatchSelect
                        // is left as it was before the click.
                        HotfixShopNewPanelGroup.BatchSelect.Remove((item as LoopBaseItem<ShopInfo>).Info);
                        return;
                    }
                }

                HotfixShopNewPanelGroup.Save2LocalbatchChoose();
            }

            // Only the clicked item's sprite is updated, and this step is skipped when an addition
            // was rejected.
            RefreshBatchSelectShow(item);
        }
    }
}
