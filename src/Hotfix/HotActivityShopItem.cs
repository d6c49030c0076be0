/*
 * Hot-patches the activity shop list item. Each replacing method takes the item instance and reads
 * its private fields by name through ClassPrivateTool. Some methods run the original through a
 * stored hook and then add to it; ShowTimes and OnBuyClick supply a new body instead. The buy path
 * checks eligibility and costs in sequence, then either sends the award request or opens the
 * exchange module. ShowTimes and RefreshList share one rule for the compact layout: definition
 * param 1 or 2, or a SmallWindowShop key in passHotData.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using wxb;
using Dalnoro.Module;
using Dalnoro.App.Property;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityShopItem))]
    class HotActivityShopItem
    {
        /// <summary>
        /// These hooks hold the replaced implementations, and calling Invoke on one runs the
        /// original method.
        /// </summary>
        static wxb.Hotfix __Hotfix_Awake = null;
        static wxb.Hotfix __Hotfix_ShowTimes = null;
        static wxb.Hotfix __Hotfix_RefreshList = null;

        [ReplaceFunction]
        static void Awake(ActivityShopItem panel)
        {
            // The original Awake runs before the sorting changes below.
            __Hotfix_Awake.Invoke(panel);
            // Both scroll views are fetched by their private field names. The as-casts yield null
            // if the result is not a UIScrollView.
            UIScrollView mainScrollView = ClassPrivateTool.GetPrivateField(panel, "_uiSv") as UIScrollView;
            UIScrollView subScrollView = ClassPrivateTool.GetPrivateField(panel, "_commoditySv") as UIScrollView;
            // Both scroll views' UIPanels get addOrder 5, but only when the item sits under some
            // UIPanel.
            if (panel.GetComponentInParent<UIPanel>() != null)
            {
                mainScrollView.GetComponent<UIPanel>().addOrder = 5;
                subScrollView.GetComponent<UIPanel>().addOrder = 5;
            }
        }



        /// <summary>
        /// The checks run in a fixed order, and the first one that fails ends the click. The order
        /// is: missing definition, the mutex group, the activity not being open, the award limit
        /// being reached, the hero cost, and finally each item or equipment cost against what the
        /// player owns.
        /// </summary>
        [ReplaceFunction]
        static void OnBuyClick(ActivityShopItem source, GameObject go)
        {
            if (source.Info.activityDef == null)
                return;
            // The third argument here is true; ShowTimes makes the same check with false.
            if (!HotActivityShopHandler.VerifyMutexGroup(source.Info.activityInfo, source.Info.activityDef, true))
            {
                return;
            }
            if (ActivityManager.GetActivityOpenState(source.Info.activityInfo) != ActivityOpenState.OPENED)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                return;
            }
            if (ActivityManager.IsGetAwardOver(source.Info.activityInfo, source.Info.activityDef))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已达上限"));
                return;
            }

            // HeroCost fills param1, which is later passed to ReqGetActivityAward. A false result
            // ends the click silently.
            string param1;
            if (!ActivityManager.activityShopHandler.HeroCost(source.Info.activityDef, out param1))
                return;

            // Only ITEM and EQUIP cost types are compared with owned counts; any other type
            // passes. For example, a cost of 3 of an item when 2 are owned shows the shortage tip
            // and stops.
            List<AwardInfoDefinition> costList = source.Info.activityDef.costList.list;
            for (int i = 0; i < costList.Count; i++)
            {
                AwardInfoDefinition costAwardInfo = costList[i];
                if (costAwardInfo.type == (int)DisplayGetType.ITEM)
                {
                    if (costAwardInfo.count > ItemManager.GetItemCount(costAwardInfo.id))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换"));
                        return;
                    }
                }
                else if (costAwardInfo.type == (int)DisplayGetType.EQUIP)
                {
                    int livingEquipCount = EquipManager.GetEquipCount(costAwardInfo.id);
                    if (costAwardInfo.count > livingEquipCount)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换"));
                        return;
                    }
                }
            }

            // GetMin is a private method of the item, called by reflection; its boxed result is
            // cast to int. A value above 0 requests the award directly, and 0 or less opens
            // ActivityShopExchangePanel with the definition.
            int needHeros = (int)ClassPrivateTool.CallPrivateMethod(source,"GetMin",source.Info.activityDef);
            // A non-zero choose group first asks for confirmation, with the definition's des
            // filling both placeholders. The same request-or-exchange choice then runs inside
            // OnConfirm. A zero group runs that choice at once.
            if(HotActivityShopDefinition.GetChoseGroup(source.Info.activityDef)!=0){
                AlertInfo info = new AlertInfo();
                info.title =LangDefined.GetText("提示");
                info.message = string.Format(LangDefined.GetText("是否确认使用{0}进行兑换，兑换后将仅可使用{1}进行兑换"),source.Info.activityDef.des,source.Info.activityDef.des);
                info.OnConfirm = o =>{
                    if (needHeros > 0)
                        ActivityManager.ReqGetActivityAward(source.Info.activityDef.id, source.Info.activityDef.subId, param1);
                    else
                        UIManager.ShowModule("ActivityShopExchangePanel", source.Info.activityDef);
                };
                UIManager.ShowAlert("DefaultConfirmAlertPanel", info);
            }else{
                if (needHeros > 0)
                    ActivityManager.ReqGetActivityAward(source.Info.activityDef.id, source.Info.activityDef.subId, param1);
                else
                    UIManager.ShowModule("ActivityShopExchangePanel", source.Info.activityDef);
            }
        }

        /// <summary>
        /// This method recomputes the times label and the buy button's grey state without calling
        /// the original.
        /// </summary>
        [ReplaceFunction]
        static void ShowTimes(ActivityShopItem source)
        {
            bool unlimitedBuy = false;
            // mutexGrayShow is true when the mutex check fails.
            bool mutexGrayShow = !HotActivityShopHandler.VerifyMutexGroup(source.Info.activityInfo, source.Info.activityDef, false); 
            int leftTimes = ActivityManager.GetAwardLeftTimes(source.Info.activityInfo, source.Info.activityDef, out unlimitedBuy);
            
            UILabel _timesLabel = ClassPrivateTool.GetPrivateField(source, "_timesLabel") as UILabel;
            UISprite buyButton = ClassPrivateTool.GetPrivateField(source, "_buyButton") as UISprite;
            // When the out flag is true, the label shows leftTimes and the button greys at 0 or
            // below, or on a mutex conflict. Otherwise the label shows fixed localized text and
            // only the mutex result greys the button. For example, flag true with leftTimes 0
            // gives the label "0" and a grey button.
            if (unlimitedBuy)
            {
                _timesLabel.text = leftTimes.ToString();
                buyButton.SetGray(leftTimes <= 0 || mutexGrayShow);
            }
            else
            {
                _timesLabel.text = LangDefined.GetText("无限购");
                buyButton.SetGray(mutexGrayShow);
            }
            if (source.Info != null && source.Info.activityInfo != null && source.Info.activityInfo.definition != null)
            {
                if(source.Info.activityInfo.definition.param == 1 || source.Info.activityInfo.definition.param == 2 || source.Info.activityInfo.passHotData.ContainsKey("SmallWindowShop"))
                {
                    // NumLabel under BuyButton is hidden first. It is shown again only when the
                    // definition has a first cost entry, and then it displays that entry's count;
                    // any further cost entries are not shown.
                    Transform tran = source.transform.Find("BuyButton/NumLabel");
                    if (tran != null)
                    {
                        tran.gameObject.SetActive(false);
                        UILabel numLabel = tran.GetComponent<UILabel>();
                        if (numLabel != null && source.Info.activityDef != null && source.Info.activityDef.costList != null && source.Info.activityDef.costList.list.Count > 0)
                        {
                            List<AwardInfoDefinition> costList = source.Info.activityDef.costList.list;
                            tran.gameObject.SetActive(true);
                            numLabel.text = costList[0].count.ToString();
                        }
                    }
                }
            }
        }

        [ReplaceFunction]
        static void RefreshList(ActivityShopItem source)
        {
            // The original refresh runs first. After it, in the compact layout, each currency
            // item's icon count text is emptied.
            __Hotfix_RefreshList.Invoke(source);

            if (source.Info != null && source.Info.activityInfo != null && source.Info.activityInfo.definition != null)
            {
                if (source.Info.activityInfo.definition.param == 1 || source.Info.activityInfo.definition.param == 2 || source.Info.activityInfo.passHotData.ContainsKey("SmallWindowShop"))
                {
                    // Both _itemList and each entry's _icon are read by their private names, and
                    // entries whose icon is null are skipped.
                    List<ActivityShopCurrencyItem> _itemList = ClassPrivateTool.GetPrivateField(source, "_itemList") as List<ActivityShopCurrencyItem>;
                    for (int i = 0; i < _itemList.Count; i++)
                    {
                        CommonIcon icon = ClassPrivateTool.GetPrivateField(_itemList[i], "_icon") as CommonIcon;
                        if (icon != null)
                        {
                            icon.numLabel = "";
                        }
                    }
                }
            }
        }
    }
}
