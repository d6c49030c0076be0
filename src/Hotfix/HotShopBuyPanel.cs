/*
 * Replaces parts of ShopBuyPanel. Most replacements run the stored handle for the same method and
 * add behaviour before or after it. OnEnable and OnDisable keep the active panel in the static
 * _panel and drop any pending address alert. RefreshPrize shows the item named by the shop
 * definition's "addressItem" hot data. OnBuyClick sends such purchases through the AddressPanel
 * module, whose confirm callback OnAddressBack finishes the purchase against _panel. Other shop
 * and activity purchases go through a confirm alert, and a counter at zero shows a shortage tip.
 * Because the state is static, only one panel and one pending address alert are tracked at a time.
 */
using UnityEngine;
using wxb;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Shop;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ShopBuyPanel))]
    [AutoInitAndRelease]
    class HotShopBuyPanel
    {
        /// <summary>
        /// The alert passed to AddressPanel. Its OnConfirm points at OnAddressBack until OnDisable
        /// clears it.
        /// </summary>
        static AlertInfo _addressAlertInfo;
        /// <summary>
        /// Set in OnEnable and cleared in OnDisable. OnAddressBack does nothing while it is null.
        /// </summary>
        static ShopBuyPanel _panel;
        /// <summary>
        /// Handles invoked with the panel. Awake, OnEnable and OnDisable call theirs first, while
        /// RefreshPrize calls its handle last.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_RefreshPrize;

        [ReplaceFunction]
        private static void Awake(ShopBuyPanel source)
        {
            __Hotfix_Awake.Invoke(source);

            var batchCounter =
                source.GetPrivateField("_batchCounter") as BatchCounter;
            // Set after the handle runs, so that any minimum applied during it is replaced with 1.
            batchCounter.minCount = 1;
        }

        [ReplaceFunction]
        private static void OnEnable(ShopBuyPanel source)
        {
            __Hotfix_OnEnable.Invoke(source);
            _panel = source;
        }

        [ReplaceFunction]
        private static void OnDisable(ShopBuyPanel source)
        {
            __Hotfix_OnDisable.Invoke(source);
            _panel = null;

            // Clearing OnConfirm means a confirm that arrives after the panel closes no longer
            // reaches OnAddressBack.
            if (_addressAlertInfo != null)
            {
                _addressAlertInfo.OnConfirm = null;
                _addressAlertInfo = null;
            }
        }

        /// <summary>
        /// When the shop definition carries "addressItem", its value is parsed as an item id and
        /// shown in the icon, name and description. Values that are not numbers are ignored. The
        /// handle runs afterwards in every case.
        /// </summary>
        [ReplaceFunction]
        private static void RefreshPrize(ShopBuyPanel source)
        {
            ShopInfo _shopInfo = source.GetPrivateField("_shopInfo") as ShopInfo;
            if (_shopInfo != null)
            {
                string addressItemValue = null;
                if (_shopInfo.definition != null && _shopInfo.definition.passHotData.TryGetValue("addressItem", out addressItemValue))
                {
                    uint addressItemId = 0;
                    if (uint.TryParse(addressItemValue, out addressItemId))
                    {
                        CommonIcon _icon = source.GetPrivateField("_icon") as CommonIcon;

                        var def = UIUtil.UpdateIconShow(_icon, addressItemId, 5, 1, false, null,
                            TipsTriggerType.ITEM);
                        // When no definition comes back, the name and description labels are not
                        // touched.
                        if (def != null)
                        {
                            var  _itemNameLabel = source.GetPrivateField("_itemNameLabel") as UILabel;
                            var   _desLabel = source.GetPrivateField("_desLabel") as UILabel;
                            _itemNameLabel.text = def.name;
                            _desLabel.text = def.des;
                        }
                    }
                }
            }

            __Hotfix_RefreshPrize.Invoke(source);
        }

        [ReplaceFunction]
        private static void OnBuyClick(ShopBuyPanel source, GameObject go)
        {
            BatchCounter _batchCounter = source.GetPrivateField("_batchCounter") as BatchCounter;
            ShopInfo _shopInfo = source.GetPrivateField("_shopInfo") as ShopInfo;
            ActivityInfo _activityInfo = source.GetPrivateField("_activityInfo") as ActivityInfo;
            ActivityShopDefinition _activityShopDef =
                source.GetPrivateField("_activityShopDef") as ActivityShopDefinition;
            // A counter value of zero or less goes to the else branch, which reports the cost item
            // as insufficient.
            if (_batchCounter.CurrentValue > 0)
            {
                if (_shopInfo != null)
                {
                    string addressItemValue = null;
                    // Address-item entries skip the confirm here. The purchase continues in
                    // OnAddressBack once AddressPanel confirms.
                    if (_shopInfo.definition != null && _shopInfo.definition.passHotData.TryGetValue("addressItem", out addressItemValue))
                    {
                        _addressAlertInfo = new AlertInfo();
                        _addressAlertInfo.OnConfirm = OnAddressBack;
                        UIManager.ShowModule("AddressPanel", _addressAlertInfo);
                    }
                    else
                    {
                        // The lambda reads the counter when the player confirms, not when the
                        // alert opens.
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("是否确认购买"),
                            (o) =>
                            {
                                ShopManager.BuyShopItem(_shopInfo.shopId,
                                    _batchCounter.CurrentValue);
                                UIManager.HideModule("ShopBuyPanel", true);
                            }, null, null, null, null);
                    }
                }
                else if (_activityInfo != null)
                {
                    // An award that has a pay definition joins the activity directly. The panel's
                    // private OnJoinActivityEvent and OnJionActivityErrorEvent methods are
                    // subscribed to handle the result.
                    if (_activityShopDef.awardId != 0)
                    {
                        var payInfo = PayDefined.GetInstance().GetPayDefinitionByAwardId(_activityShopDef.awardId);
                        if (payInfo != null)
                        {
                            // The same handlers are removed before they are added, so repeated
                            // clicks do not stack subscriptions.
                            ActivityManager.OnJoinActivityEvent -=
                                ClassPrivateTool.GetDelegate(typeof(System.Action<uint, uint, string, int?>),
                                    "OnJoinActivityEvent", source.GetType(), source) as System.Action<uint, uint, string, int?>;
                            ActivityManager.OnJionActivityErrorEvent -=
                                ClassPrivateTool.GetDelegate(typeof(System.Action<uint>), "OnJionActivityErrorEvent",
                                    source.GetType(), source) as System.Action<uint>;

                            ActivityManager.OnJoinActivityEvent +=
                                ClassPrivateTool.GetDelegate(typeof(System.Action<uint, uint, string, int?>),
                                    "OnJoinActivityEvent", source.GetType(), source) as System.Action<uint, uint, string, int?>;
                            ActivityManager.OnJionActivityErrorEvent +=
                                ClassPrivateTool.GetDelegate(typeof(System.Action<uint>), "OnJionActivityErrorEvent",
                                    source.GetType(), source) as System.Action<uint>;

                            ActivityManager.ReqJoinActivity(_activityShopDef.id, _activityShopDef.subId, null, null,
                                false, null);
                        }
                        else
                        {
                            // An award id that has no pay definition is claimed as an award after
                            // confirmation, the same as the branch with no award id.
                            UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("是否确认购买"),
                                (o) =>
                                {
                                    ActivityManager.ReqGetActivityAward(_activityShopDef.id, _activityShopDef.subId, null,
                                        _batchCounter.CurrentValue);
                                    UIManager.HideModule("ShopBuyPanel", true);
                                }, null, null, null, null);
                        }
                    }
                    else
                    {
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("是否确认购买"),
                            (o) =>
                            {
                                ActivityManager.ReqGetActivityAward(_activityShopDef.id, _activityShopDef.subId, null,
                                    _batchCounter.CurrentValue);
                                UIManager.HideModule("ShopBuyPanel", true);
                            }, null, null, null, null);
                    }
                }
            }
            else
            {
                // Picks the item to name in the shortage tip. For a shop entry it is the first
                // cost of its award. For an activity it is the pay definition id, or the award's
                // first cost, or the first entry of costList. If none applies, costId stays 0 and
                // a generic item word is used.
                uint costId = 0;
                if (_shopInfo != null)
                {
                    // This assumes the shop award has at least one cost, because index 0 is read
                    // without a check.
                    costId = _shopInfo.awardDef.cost[0].id;
                }
                else if (_activityShopDef != null)
                {
                    if (_activityShopDef.awardId != 0)
                    {
                        var payInfo = PayDefined.GetInstance().GetPayDefinitionByAwardId(_activityShopDef.awardId);
                        if (payInfo != null)
                        {
                            costId = payInfo.id;
                        }
                        else
                        {
                            var award = AwardDefined.GetInstance().GetAwardDefinition(_activityShopDef.awardId);
                            if (award != null && award.cost.Count > 0)
                            {
                                costId = award.cost[0].id;
                            }
                        }
                    }
                    else
                    {
                        if (_activityShopDef.costList.list.Count > 0)
                            costId = _activityShopDef.costList.list[0].id;
                    }
                }

                // The item name, or the generic word when costId is 0, is joined with the suffix
                // before the text lookup.
                UIManager.ShowFloatTips(
                    LangDefined.GetText((costId == 0 ? "道具" : ItemDefined.GetInstance().GetItemName(costId)) +
                                        "不足"), 1f);
            }
        }

        /// <summary>
        /// Called by AddressPanel's confirm. It re-reads the counter and shop info from the live
        /// _panel, and does nothing if the panel is closed, the purchase is not a shop item or the
        /// counter is 0. Otherwise it shows the same purchase confirm as the plain shop path.
        /// </summary>
        private static void OnAddressBack(object obj)
        {
            if (_panel != null)
            {
                var _batchCounter = _panel.GetPrivateField("_batchCounter") as BatchCounter;
                ShopInfo _shopInfo = _panel.GetPrivateField("_shopInfo") as ShopInfo;
                if (_shopInfo != null)
                {
                    if (_batchCounter.CurrentValue > 0)
                    {
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("是否确认购买"),
                            (o) =>
                            {
                                ShopManager.BuyShopItem(_shopInfo.shopId,
                                    _batchCounter.CurrentValue);
                                UIManager.HideModule("ShopBuyPanel", true);
                            }, null, null, null, null);
                    }
                }
            }
        }
    }
}
