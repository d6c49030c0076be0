/*
 * Replaces methods of PayRewardsItem so that, after or before the item's own logic runs, extra
 * rules apply. The subscription awards show an expiry time, and a second subscription is refused
 * while one is still running. The experience figure comes from the second reward entry, and the
 * main icon loads from the Magatama shop path. Private fields are read by name through
 * ClassPrivateTool, and the VIP-closed version setting hides the experience and first-charge
 * elements.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using wxb;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Award;
using Dalnoro.App.Version;
using Dalnoro.Module;
using Dalnoro.App.TimeDate;


namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Module.PayRewardsItem))]
    class HotPayRewardsItem
    {
        /// <summary>
        /// Handles used to run each replaced method's own implementation.
        /// </summary>
        static wxb.Hotfix __Hotfix_RefreshUI;
        static wxb.Hotfix __Hotfix_OnItemClick;
        static wxb.Hotfix __Hotfix_SetAwardInfo;

        /// <summary>
        /// (RePlace)刷新payrewardsitem信息
        /// </summary>
        /// <param name="source"></param>
        [wxb.ReplaceFunction]
        public static void RefreshUI(PayRewardsItem source)
        {
            __Hotfix_RefreshUI.Invoke(source);
          
           

            UILabel _expireLabel = ClassPrivateTool.GetPrivateField(source, "_expireLabel") as UILabel;
            AwardDefinition _awardDef = ClassPrivateTool.GetPrivateField(source, "_awardDef") as AwardDefinition;
            if (_awardDef == null)
                return;

            // Awards 818 and 820 share the expiry stored under exchange record 818; the label is
            // shown only while that time is still in the future.
            if (_awardDef.id == 818 || _awardDef.id == 820)
            {
                AwardTimesInfo timeInfo = AwardManager.GetExchangeInfo(818);
                if (timeInfo == null || timeInfo.lastTime < TimeManager.GetServerLocalDateTime())
                {
                    _expireLabel.gameObject.SetActive(false);
                }
                else
                {
                    _expireLabel.gameObject.SetActive(true);
                    // The localized format string supplies both the date layout and the suffix
                    // text.
                    _expireLabel.text = timeInfo.lastTime.ToString(LangDefined.GetText( "yyyy-MM-dd HH:mm\r过期") );
                }
            }
            else
            {
                _expireLabel.gameObject.SetActive(false);
            }

            GameObject _firstIcon = (GameObject)ClassPrivateTool.GetPrivateField(source, "_firstIcon");
            GameObject _pjrchaseObj = (GameObject)ClassPrivateTool.GetPrivateField(source, "_pjrchaseObj");
            // The purchase marker shows only while the first-charge icon is hidden, unless VIP is
            // closed, which hides it regardless.
            _pjrchaseObj.SetActive(!_firstIcon.activeSelf);

            if (VersionManager.isCloseVip)
            {

                source.transform.Find("Tween/expLabel").gameObject.SetActive(false);
                source.transform.Find("Tween/FirstChargeLabel").gameObject.SetActive(false);
                _pjrchaseObj.SetActive(false);
            }
        }

        /// <summary>
        /// (RePlace)点击item
        /// </summary>
        /// <param name="source"></param>
        /// <param name="obj"></param>
        [wxb.ReplaceFunction]
        public static void OnItemClick(PayRewardsItem source, GameObject obj)
        {

            AwardDefinition _awardDef = ClassPrivateTool.GetPrivateField(source, "_awardDef") as AwardDefinition;
            if (_awardDef != null)
            {
                // If the item needs the subscription window and record 818 has not yet expired, a
                // tip is shown and the original click is skipped.
                if ((bool)ClassPrivateTool.CallPrivateMethod(source, "NeedToShowSubscripeWindow", _awardDef.id))
                {
                    AwardTimesInfo timeInfo = AwardManager.GetExchangeInfo(818);
                    if (timeInfo != null && timeInfo.lastTime > TimeManager.GetServerLocalDateTime())
                    {
                        UIManager.ShowFloatTips("已订阅，无法重复订阅！");
                        return;
                    }
                }
            }

            __Hotfix_OnItemClick.Invoke(source, obj);
        }


        [wxb.ReplaceFunction]
        static void SetAwardInfo(PayRewardsItem source, AwardDefinition def)
        {
               __Hotfix_SetAwardInfo.Invoke(source, def);
       
            UILabel _expNumLabel = (UILabel)ClassPrivateTool.GetPrivateField(source, "_expNumLabel");
            // With at least three reward entries, the experience label shows the count of the
            // entry at index 1; e.g. rewards a, b, c show b's count.
            if(def.reward.Count >= 3)
            {
               AwardInfoDefinition temp =  def.reward[1];
                _expNumLabel.text = temp.count.ToString();
            }
        }

        /// <summary>
        /// Loads the main icon by the definition's icon name from the Magatama shop asset path; the
        /// original is not invoked.
        /// </summary>
        [wxb.ReplaceFunction]
        static void ShowIcon(PayRewardsItem source)
        {
            (ClassPrivateTool.GetPrivateField(source, "_mainIcon") as IconLoad).Init(HotfixAssetChildPath.MagatamaShop, source.Info.definition.iconName);
        }
    }
}
