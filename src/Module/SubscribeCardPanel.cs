/*
 * Runs the subscription card screen. RefreshUI fills prices for award ids 818 and 820, a
 * head-border icon and a description text, then the remaining-days label. OnEnable hooks the
 * buttons and a once-per-second tick that keeps the remaining time current, and OnDisable unhooks
 * them. Button clicks route through Pay. Depending on the operating platform and runtime, Pay
 * shows a confirmation alert, shows a long subscription-terms alert, or sends the payment
 * directly. OnCost performs the actual send.
 */
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Award;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Version;
using Dalnoro.App.Utils;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class SubscribeCardPanel : IGameHotFixItemInterface
    {
        private GameObject _helpButton;
        private GameObject _monthButton;
        private GameObject _seasonButton;
        private UILabel _monthLabel;
        private UILabel _seasonLabel;
        private UILabel _dayLabel;
        private PlayerHeadIcon _headIcon;

        private UILabel _desLabel;

        public override void Awake()
        {
            _helpButton = transform.Find("Up/HelpButton").gameObject;
            _monthButton = transform.Find("Right/MonthButton").gameObject;
            _seasonButton = transform.Find("Right/SeasonButton").gameObject;
            _monthLabel = _monthButton.transform.Find("MoneyLabel").GetComponent<UILabel>();
            _seasonLabel = _seasonButton.transform.Find("MoneyLabel").GetComponent<UILabel>();
            _dayLabel = transform.Find("Right/DayLabel").GetComponent<UILabel>();

            _headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Left/Gift/Icon").gameObject);
            _desLabel = transform.Find("Left/ScrollView/Grid/DesLabel").GetComponent<UILabel>();
        }

        public void Init()
        {
            // Init is the only entry point that fills the screen. The per-second tick refreshes
            // just the time label, not the prices.
            RefreshUI();
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        private void RefreshUI()
        {
            // Both price labels are updated only when both award definitions and both pay
            // definitions exist. Otherwise the labels keep whatever text they already had.
            var monthDef = AwardDefined.GetInstance().GetAwardDefinition(818);
            var seasonDef = AwardDefined.GetInstance().GetAwardDefinition(820);
            if (monthDef != null && seasonDef != null)
            {
                var monthPayDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(818);
                var seasonPayDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(820);
                if (monthPayDef != null && seasonPayDef != null)
                {
                    _monthLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), monthPayDef);
                    _seasonLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), seasonPayDef);
                }
            }

            // The head icon is filled only when the subscription manager provides a border
            // definition; the icon type passed is 0.
            var bdef = SubscribeManager.hearBorderDef;
            if (bdef != null)
            {
                _headIcon.Init(0, bdef.itemId);
            }
            // A missing text definition leaves the description empty through the null-conditional.
            _desLabel.text = TextDefined.GetInstance().GetDefinition("SubscribeVipDes")?.text;
            RefreshTime();
        }

        /// <summary>
        /// Remaining time is read from award 818's exchange record, even though two awards are
        /// offered. A missing record or a past expiry shows "0 days".
        /// </summary>
        private void RefreshTime()
        {
            var info = AwardManager.GetExchangeInfo(818);
            if (info == null || info.lastTime < TimeManager.GetServerLocalDateTime())
            {
                _dayLabel.text = String.Format(LangDefined.GetText("{0}天"), 0);
            }
            else
            {
                // The span is truncated to whole seconds for the formatter. For example, 1 day and
                // 2.7 seconds becomes 86402 seconds.
                TimeSpan timeLeft = info.lastTime - TimeManager.GetServerLocalDateTime();
                _dayLabel.text = TimeUtil.GetShortDesOffsetString((int)timeLeft.TotalSeconds);
            }
        }

        /// <summary>
        /// 销毁物体
        /// </summary>
        public override void OnDestory()
        {
        }

        /// <summary>
        /// 物体禁用
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_helpButton).onClick -= OnHelpButtonClick;
            UIEventListener.Get(_monthButton).onClick -= OnMonthButtonClick;
            UIEventListener.Get(_seasonButton).onClick -= OnSeasonButtonClick;
            Tick.RemoveSecondsInvoke(OnSecond);
        }

        /// <summary>
        /// 物体显示
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_helpButton).onClick += OnHelpButtonClick;
            UIEventListener.Get(_monthButton).onClick += OnMonthButtonClick;
            UIEventListener.Get(_seasonButton).onClick += OnSeasonButtonClick;
            // The seconds tick is registered here and removed in OnDisable, so the countdown runs
            // only while the panel is active.
            Tick.AddSecondsInvoke(OnSecond);
        }

        private void OnSecond()
        {
            RefreshTime();
        }

        private void OnHelpButtonClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("SubscribeCardHelp"));
        }

        private void OnMonthButtonClick(GameObject go)
        {
            var awardDef = AwardDefined.GetInstance().GetAwardDefinition(818);
            var payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(818);
            Pay(awardDef, payDef);
        }

        private void OnSeasonButtonClick(GameObject go)
        {
            var awardDef = AwardDefined.GetInstance().GetAwardDefinition(820);
            var payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(820);
            Pay(awardDef, payDef);
        }

        /// <summary>
        /// A missing award definition stops the purchase with a tip. The pay definition is not
        /// checked here before its use in the branches below.
        /// </summary>
        private void Pay(AwardDefinition awardDef, PayDefinition payDef)
        {
            if (awardDef == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("充值选项未配置！"));
                return;
            }

            // For the two platform names checked here, the player sees a confirmation alert with
            // the configured price cue, and confirming calls OnCost with the pay definition.
            if (OperatePlatform.GetCurrent() == "qin" || OperatePlatform.GetCurrent() == "qin_review")
            {
                var cue = PayDefined.GetInstance().GetPayCue(ChannelManager.GetCountryCode(), payDef);
                // When the version switches VIP off, award 801's cue is built with the "gift pack"
                // wording instead.
                if (VersionManager.isCloseVip && payDef.awardId == 801)
                {
                    cue = PayDefined.GetInstance().GetPayCue(ChannelManager.GetCountryCode(), payDef, LangDefined.GetText("礼包"));
                }
                UIManager.ShowAlert("DefaultConfirmAlertPanel", cue, OnCost, null, payDef);
            }
            else
            {
                // On other platforms, only the two subscription awards on iPhone get the large
                // terms alert before payment. Everything else pays immediately.
                if (NeedToShowSubscripeWindow(awardDef.id))
                {
                    string descString = "苹果将对所有通过iTunes进行的支付操作进行监控和管理\r\n付款将在确认购买时从iTunes账户中扣除\r\n除非在当前期间结束前至少24小时关闭自动续订，订阅将自动续订\r\n账户将在当前期间结束前24小时内收取续订费用，并确定自动续费费用\r\n订阅可以由用户管理，并且可以在购买后前往账号设置内取消自动续订\r\n如果适用，任何在免费试用期提供但未使用的部分将在用户购买该发行的订阅时被没收";
                    UIManager.ShowAlert("DefaultConfirmBigAlertPanel", descString, OnCost, null, payDef);
                }
                else
                {
                    OnCost(payDef);
                }
            }

        }

        /// <summary>
        /// True only when running on iPhone and the id is 818 or 820.
        /// </summary>
        private bool NeedToShowSubscripeWindow(uint id)
        {
            var rtp = UnityEngine.Application.platform;
            if (rtp == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                if (id == 818 || id == 820)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Alerts pass their extra argument back here, so the object is the pay definition given to
        /// ShowAlert. Anything else is ignored, and the payment goes out under the pay definition's
        /// award id.
        /// </summary>
        private void OnCost(object obj)
        {
            var payDef = obj as PayDefinition;
            if (payDef != null)
            {
                ChannelManager.PaySend(payDef.awardId);
            }
        }

        public override void Start()
        {
        }
    }
}
