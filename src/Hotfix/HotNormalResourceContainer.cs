/*
 * Adds a daily shop red-dot tip to the resource container's add-diamond button and sends that
 * button to the pay panel. Awake builds the tip through AddBar after ReplaceOldFunction.
 */
using wxb;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.App.Statistics;
using UnityEngine;
using Dalnoro.Util;
using Dalnoro.App.Misc;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(NormalResourceContainer))]
    [AutoInitAndRelease]
    internal class HotNormalResourceContainer
    {
        [ReplaceFunction]
        static void Awake(NormalResourceContainer source)
        {
            source.ReplaceOldFunction();
            AddBar(source);
        }

        public static void AddBar(NormalResourceContainer source)
        {
            var info = ActivityManager.GetActivityInfoByteType(HotfixActivityType.DailyShop, true);
            // Without a DailyShop activity info no tip is created. The widget key joins the
            // DailyShopRedDot number with the container's type name.
            if (info != null)
            {
                var notify = new NotifyInfo();
                var notifyType = (int)NotifyType.DailyShopRedDot;
                var _addDiamonBtn = (GameObject)source.GetPrivateField("_addDiamonBtn");
                notify.attachObject = _addDiamonBtn;
                notify.type = notifyType;
                notify.offsetX = 20;
                notify.offsetY = 20;
                UIManager.ShowWidget("NotifyRoundTip", notifyType + typeof(NormalResourceContainer).Name, new object[] { info.id, notify });
            }
        }

        [ReplaceFunction]
        static void OnClickAddDiamon(NormalResourceContainer source, GameObject go)
        {
            // The click source is recorded on TDEventStatistics before PayPanel opens, and both
            // use the same PayPanelType value.
            TDEventStatistics.ClickPayPanelType = (byte)PayPanelType.InNormalResourceContainer;
            UIManager.ShowModule(PanelName.PayPanel, (byte)PayPanelType.InNormalResourceContainer);
        }
    }
}
