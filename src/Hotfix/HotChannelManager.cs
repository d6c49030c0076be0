/*
 * Replaces parts of ChannelManager's permission, payment and login flow. PaySend checks the
 * purchase limit, then either opens a confirm panel listing the pay entries tied to the award or
 * goes straight to HotfixPaySend. HotfixPaySend either sends the purchase down the replaced pay
 * path, stops on closed pay or anti-addiction checks, or opens a payment-package module. The
 * two-argument overload performs the purchase: it opens a web pay page or calls the channel's
 * PaySendNew by reflection with the chosen sdk type. AwardCheck sends a request and passes the
 * returned award id to OnAwardCheck subscribers.
 */
using UnityEngine;
using Dalnoro.App.User;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using System;
using System.Collections.Generic;
using System.Collections;
using Dalnoro.App.UI;
using Dalnoro.App.Award;
using Qingame.Sproto;
using wxb;
using Dalnoro.App.Version;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ChannelManager))]
    public class HotChannelManager
    {
        private static wxb.Hotfix __Hotfix_RequestPermission;
        private static wxb.Hotfix __Hotfix_PaySend;
        private static wxb.Hotfix __Hotfix_Login;

        /// <summary>
        /// Any server id above 1000 gives false; at 1000 or below, the result depends only on the
        /// channel type string.
        /// </summary>
        public static bool IsHideSkin
        {
            get
            {
                if (UserManager.serverId > 1000)
                {
                    return false;
                }
                return ChannelManager.channelType == "org_and~douyin";
            }
        }
        [ReplaceFunction]
        public static void RequestPermission(string name)
        {
            // RECORD_AUDIO requests are dropped without notice; every other permission name goes
            // to the replaced request.
            if (name != AndPermissionType.RECORD_AUDIO)
            {
                __Hotfix_RequestPermission.Invoke(null, name);
            }
        }
        [ReplaceFunction]
        public static void PaySend(uint awardId)
        {
            // A purchase is blocked when showTime is set and the value from GetAwardIsLimit is not
            // above GetTimes; 3 against 3 shows the limit alert and stops.
            int num = AwardManager.GetAwardIsLimit(awardId, out bool showTime);
            int num2 = AwardManager.GetTimes(awardId);
            if (showTime && num <= num2)
            {
                UIManager.ShowAlert("DefaultAlertPanel", LangDefined.GetText("该充值项已达到购买上限,如有疑问请联系客服"), null, null, null, null, null, null, null);
                return;
            }
            // Collects the award definitions in the pay table whose SourceAwardId maps back to
            // awardId; if any exist, the confirm panel receives the id and that list instead of
            // paying now.
            List<PayDefinition> allPayList = PayDefined.GetInstance().GetAllPayList();
            List<AwardDefinition> list = new List<AwardDefinition>();

            for (int i = 0; i < allPayList.Count; i++)
            {
                AwardDefinition definition = AwardDefined.GetInstance().GetAwardDefinition(allPayList[i].awardId);
                if (definition != null && HotAwardDefinitionUtil.SourceAwardId(definition) == awardId)
                {
                    list.Add(definition);
                }
            }
            if (list.Count > 0)
            {
                UIManager.ShowModule(HotfixUIModuleName.PayConfirmPanel, new object[] { awardId, list });
            }
            else
            {
                HotfixPaySend(awardId);
            }
        }
        /// <summary>
        /// Subscribers receive the award ids returned in AwardCheck responses.
        /// </summary>
        public static Action<uint> OnAwardCheck;
        /// <summary>
        /// Repeats PaySend's limit check, so a direct call is gated as well.
        /// </summary>
        public static void HotfixPaySend(uint awardId)
        {
            int num = AwardManager.GetAwardIsLimit(awardId, out bool showTime);
            int num2 = AwardManager.GetTimes(awardId);
            if (showTime && num <= num2)
            {
                UIManager.ShowAlert("DefaultAlertPanel", LangDefined.GetText("该充值项已达到购买上限,如有疑问请联系客服"), null, null, null, null, null, null, null);
                return;
            }
            // Any platform other than Android, or a pay type of Pay, runs the replaced pay path;
            // the checks below are reached only on Android when HotfixGetPayType returns other
            // flags.
            if (HotfixGetPayType() == HotfixPayType.Pay || Application.platform != RuntimePlatform.Android)
            {
                __Hotfix_PaySend.Invoke(null, awardId);
                return;
            }
            if (App.Version.VersionManager.closePay)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("充值功能尚未开放"), 1f);
                return;
            }
            // When anti-addiction is enabled and CheckPay returns true, the purchase stops here
            // and this method shows no message.
            if (Dalnoro.App.Addict.AddictManager.IsEnable() && Dalnoro.App.Addict.AddictManager.CheckPay(awardId))
            {
                return;
            }
            UIManager.ShowModule("WeChatPayPackagePayment", awardId);
        }
        /// <summary>
        /// Performs the purchase for a chosen sdk value, which reaches the channel as
        /// extendParams["payType"].
        /// </summary>
        public static void HotfixPaySend(uint awardId, int sdk)
        {
            if (Dalnoro.App.Addict.AddictManager.IsEnable() && Dalnoro.App.Addict.AddictManager.CheckPay(awardId))
            {
                return;
            }
            if (App.User.UserManager.hideDiamondPanel)
            {
                App.Property.PropertyManager.enabledShowDiamond = true;
            }
            App.Property.PropertyManager.Clear();
            ChannelManager.SetChannelStatistics(5);
            // The order id is used only on the SDK path below; ExecWebPay does not receive it.
            string order = ChannelUtil.GenerateOrder(awardId, App.Version.VersionManager.isClientTest);
            AwardDefinition awardDefinition = AwardDefined.GetInstance().GetAwardDefinition(awardId);
            string name = awardDefinition.name;
            // Web payment is used when VIP is not closed and payState is 1; an empty webPayUrl
            // shows an error tip and stops.
            if (!App.Version.VersionManager.isCloseVip && App.Version.VersionManager.payState == 1)
            {
                string webPayUrl = PlatSettingDefined.GetInstance().webPayUrl;
                if (string.IsNullOrEmpty(webPayUrl))
                {
                    UIManager.ShowFloatTips("支付地址错误", 1f);
                    return;
                }
                // The web path passes cost[0].count unchanged, so a count of 600 is sent as 600.
                float moneyRMB = awardDefinition.cost[0].count;
                ChannelUtil.ExecWebPay(webPayUrl, moneyRMB, awardId, name, ChannelManager.GetApplicationName(), ChannelManager.channelType);
                return;
            }
            UIManager.ShowModule("PayMaskPanel");
            // The SDK path divides the same count by 100, so 600 becomes 6.0.
            float moneyRMB2 = awardDefinition.cost[0].count / 100f;
            uint groupIdByAwardId = PayDefined.GetInstance().GetGroupIdByAwardId(awardId);
            Hashtable extendParams = new Hashtable();
            extendParams["payType"] = sdk;
            // The channel object is read from ChannelManager's non-public static _channel, and
            // PaySendNew gets server id, award id, order, amount, name, 0, pay group id and
            // extendParams.
            var _channel = (ClassPrivateTool.GetStaticNoPublicField(typeof(ChannelManager), "_channel")) as ChannelBase;
            ClassPrivateTool.CallpublicMethod(_channel, "PaySendNew", new object[] { UserManager.serverId, awardId, order, moneyRMB2, name, 0, groupIdByAwardId, extendParams });
            Debug.LogWarning("Select Pay---------------------------- type:" + sdk);
        }
        public static int HotfixGetPayType()
        {
            int result = HotfixPayType.Pay;
            // Only the org platform on Android gets the combined app-pay flags; everything else
            // keeps Pay.
            if ("org" == OperatePlatform.GetCurrent() && Application.platform == RuntimePlatform.Android)
            {
                result = HotfixPayType.AliPay_App | HotfixPayType.WeixinPay_App;
            }
            return result;
        }
        [ReplaceFunction]
        public static void Login(string loginType, bool isAutoLogin = false)
        {
            // Any exception while reading tokenLogin is swallowed and falls through to the normal
            // login; when the flag is true, TokenPanel opens and login is skipped.
            try
            {
                if (Dalnoro.App.Version.HotfixVersionManager.tokenLogin)
                {
                    Dalnoro.App.UI.UIManager.ShowModule("TokenPanel");
                    return;
                }
            }
            catch
            { }
            __Hotfix_Login.Invoke(null, loginType, isAutoLogin);
        }
        public static void AwardCheck(uint id)
        {
            // Forwards the AwardId from the reply rather than the requested id, and does nothing
            // when Data or AwardId is missing.
            var callback = new System.Action<SpRpcResult>((result) =>
           {
               if (result.Data != null && result.Data["AwardId"] != null)
               {
                   var _id = result.Data["AwardId"].AsUint();
                   DispatchAwardCheck(_id);
               }
           });
            App.Net.SocketConnection.SendAsyncDiscRetry("c4505", new SpTable("AwardId", id), callback);
        }
        private static void DispatchAwardCheck(uint id)
        {
            // With no subscribers, the id is dropped.
            if(OnAwardCheck!=null)
            {
                OnAwardCheck(id);
            }
        }
    }
}
