/*
 * Shows a consent panel for the user agreement, privacy policy and third-party SDK list, and
 * blocks entry until the player ticks the toggle and confirms. Awake caches the child objects.
 * Each Init clears the toggle. OnEnable and OnDisable attach and detach the click handlers and a
 * NotifyNewPanel "OnOpen" listener, which calls ShowModule for this panel again. A ticked Confirm
 * saves HotfixVersionManager.privacyDate as the accepted agreement time, hides the panel and drops
 * that listener. Cancel opens an alert whose cancel path exits through ChannelManager.Exit.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Version;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
namespace Dalnoro.Module
{
    /// <summary>
    /// 用户协议同意面板
    /// </summary>
    public class UserAgreementUpdatePanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// 用户协议1
        /// </summary>
        public static string agreementUrl1 = "https://docs.studio.example/game/agreement.html";

        /// <summary>
        /// 隐私政策
        /// </summary>
        public static string agreementUrl2 = "https://docs.studio.example/game/privacy.html";

        /// <summary>
        /// 第三方SDK清单
        /// </summary>
        public static string agreementUrl3 = "https://docs.studio.example/game/sdk.html";

        private GameObject _userAgreement1;

        private GameObject _userAgreement2;

        private GameObject _userAgreement3;
        /// <summary>
        /// The selected flag is the only gate OnConfirmClick checks, and OnToggleClick flips it on
        /// each click.
        /// </summary>
        private ToggleButton _toggle;
        private GameObject _confirmButton;
        private GameObject _cancelButton;

        /// <summary>
        /// 重写默认无参Awake方法
        /// </summary>
        public override void Awake()
        {
            // Turns off the base panel's maskClickClose behaviour, so the panel's own buttons are
            // the way out of it.
            maskClickClose = false;
            // Child names must match the prefab exactly, because Transform.Find returns null for a
            // missing child and .gameObject then throws during Awake.
            _userAgreement1 = transform.Find("UserAgreement1").gameObject;
            _userAgreement2 = transform.Find("UserAgreement2").gameObject;
            _userAgreement3 = transform.Find("UserAgreement3").gameObject;
            _toggle = transform.Find("UserToggle").GetComponent<ToggleButton>();
            _confirmButton = transform.Find("ConfirmButton").gameObject;
            _cancelButton = transform.Find("CancelButton").gameObject;
        }

        /// <summary>
        /// 重写默认Init方法
        /// </summary>
        /// <param name="obj">object类型参数(可转换参数)</param>
        /// <param name="isResume">bool类型参数</param>
        public override void Init(object obj = null, bool isResume = false)
        {
            // Reset on every Init, so a reopened panel starts unticked and Confirm needs a fresh
            // tick.
            _toggle.selected = false;
        }

        /// <summary>
        /// 销毁面板 响应关闭按钮回调方法
        /// </summary>
        /// <param name="button">触发关闭的按钮</param>
        public override void OnClose(GameObject button = null)
        {

        }

        /// <summary>
        /// 重写销毁方法
        /// </summary>
        public override void OnDestory()
        {
        }

        /// <summary>
        /// 重写面板内物体管理禁用方法(关注开闭)
        /// </summary>
        public override void OnDisable()
        {
            // Mirrors OnEnable one to one; if any -= is missing, repeated enable cycles stack that
            // handler and it fires more than once per click.
            UIEventListener.Get(_toggle.gameObject).onClick -= OnToggleClick;
            UIEventListener.Get(_confirmButton).onClick -= OnConfirmClick;
            UIEventListener.Get(_cancelButton).onClick -= OnCancelClick;
            UIEventListener.Get(_userAgreement1).onClick -= OnUserAgreementClick1;
            UIEventListener.Get(_userAgreement2).onClick -= OnUserAgreementClick2;
            UIEventListener.Get(_userAgreement3).onClick -= OnUserAgreementClick3;
            UIManager.RemoveEventListener(HotfixUIModuleName.NotifyNewPanel, "OnOpen", OnNotifyPanelOpen);
        }

        /// <summary>
        /// 重写面板内物体管理启用方法(关注开闭)
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_toggle.gameObject).onClick += OnToggleClick;
            UIEventListener.Get(_confirmButton).onClick += OnConfirmClick;
            UIEventListener.Get(_cancelButton).onClick += OnCancelClick;
            UIEventListener.Get(_userAgreement1).onClick += OnUserAgreementClick1;
            UIEventListener.Get(_userAgreement2).onClick += OnUserAgreementClick2;
            UIEventListener.Get(_userAgreement3).onClick += OnUserAgreementClick3;
            // While the panel is enabled, any NotifyNewPanel "OnOpen" event routes to
            // OnNotifyPanelOpen, which shows this panel again.
            UIManager.AddEventListener(HotfixUIModuleName.NotifyNewPanel, "OnOpen", OnNotifyPanelOpen);
        }

        /// <summary>
        /// The event payload is ignored; the handler only re-shows this panel by its module name.
        /// </summary>
        private void OnNotifyPanelOpen(object obj)
        {
            UIManager.ShowModule(HotfixUIModuleName.UserAgreementUpdatePanel);
        }

        /// <summary>
        /// 重写默认无参Start方法
        /// </summary>
        public override void Start()
        {
        }

        private void OnCancelClick(GameObject go)
        {
            // Cancel does not close the panel itself. Choosing the alert's cancel label exits the
            // game, and its confirm callback is empty, so the panel stays open and can still be
            // ticked and confirmed.
            AlertInfo alertInfo = new AlertInfo();
            alertInfo.message = LangDefined.GetText("不同意此协议，我们将无法为您提供服务，并将立刻退出游戏。");
            alertInfo.cancelLabel = LangDefined.GetText("不同意并退出");
            alertInfo.confirmLabel = LangDefined.GetText("同意");
            alertInfo.OnCancel = (o) =>
            {
                ChannelManager.Exit();
            };
            alertInfo.OnConfirm = (o) =>
            {

            };
            UIManager.ShowAlert("DefaultConfirmAlertPanel", alertInfo);

        }

        private void OnConfirmClick(GameObject go)
        {
            if (_toggle.selected)
            {
                // The acceptance time is saved before the panel is hidden.
                HotfixPlayerPrefsUtil.SetUserAgreementTime(HotfixVersionManager.privacyDate);
                UIManager.HideModule(HotfixUIModuleName.UserAgreementUpdatePanel, true);
                // Also removed here, not only in OnDisable, so that a NotifyNewPanel "OnOpen"
                // event cannot re-show the panel once consent is saved.
                UIManager.RemoveEventListener(HotfixUIModuleName.NotifyNewPanel, "OnOpen", OnNotifyPanelOpen);
            }
            else
            {
                // An unticked Confirm only shows a tip, and nothing is saved.
                UIManager.ShowFloatTips(LangDefined.GetText("勾选同意《用户协议》、《隐私政策》和《第三方SDK清单》,才可进入游戏"), 1);
            }
        }

        private void OnToggleClick(GameObject go)
        {
            // The toggle state is kept by hand on each click rather than read from any input
            // event.
            _toggle.selected = !_toggle.selected;
            Debug.LogWarning($"_toggle.selected:{_toggle.selected}");
        }

        private void OnUserAgreementClick1(GameObject go)
        {
            // Application.OpenURL hands the address to the platform, which normally opens it in an
            // external browser.
            Application.OpenURL(agreementUrl1);
        }

        private void OnUserAgreementClick2(GameObject go)
        {
            Application.OpenURL(agreementUrl2);
        }

        private void OnUserAgreementClick3(GameObject go)
        {
            Application.OpenURL(agreementUrl3);
        }
    }
}
