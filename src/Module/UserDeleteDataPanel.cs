/*
 * Runs a two-step account-deletion request. Init always starts on the agreement page with the
 * toggle cleared and the button text set to apply. A ticked Confirm first switches to the info
 * page. A second Confirm checks the entered role ID and name against UserManager.roleId and
 * nickname, then sends HotfixUserManager.ReqUserDelete. While the panel is enabled, the server's
 * answer arrives through HotfixUserManager.OnUserDelete, which shows a notice alert and hides the
 * panel.
 */
using System;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
namespace Dalnoro.Module
{
    /// <summary>
    /// 用户注销同意面板
    /// </summary>
    public class UserDeleteDataPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Opened by OnUserAgreementClick when the agreement link is clicked.
        /// </summary>
        string agreementUrl = "https://docs.studio.example/company/delete.html";

        /// <summary>
        /// _agreement and _infoSet are the two pages. Init and OnConfirmClick always keep exactly
        /// one of them active, and OnConfirmClick reads _agreement.activeSelf to tell which step it
        /// is on.
        /// </summary>
        private GameObject _agreement;
        private GameObject _userAgreement;
        private ToggleButton _toggle;
        private GameObject _infoSet;
        private UIInput _idInput;
        private UIInput _nameInput;
        private GameObject _confirmButton;
        /// <summary>
        /// Its text changes per step: one label on the agreement page and another on the info page.
        /// </summary>
        private UILabel _confirmLabel;
        private GameObject _cancelButton;

        /// <summary>
        /// 重写默认无参Awake方法
        /// </summary>
        public override void Awake()
        {
            maskClickClose = false;
            _agreement = transform.Find("Agreement").gameObject;
            // The link and toggle are looked up under _agreement and the inputs under _infoSet, so
            // the prefab's nesting must match these paths.
            _userAgreement = _agreement.transform.Find("UserAgreement").gameObject;
            _toggle = _agreement.transform.Find("UserToggle").GetComponent<ToggleButton>();

            _infoSet = transform.Find("InfoSet").gameObject;
            _idInput = _infoSet.transform.Find("IdInput").GetComponent<UIInput>();
            _nameInput = _infoSet.transform.Find("NameInput").GetComponent<UIInput>();
            _confirmButton = transform.Find("ConfirmButton").gameObject;
            _confirmLabel = _confirmButton.transform.Find("ConfirmLabel").GetComponent<UILabel>();
            _cancelButton = transform.Find("CancelButton").gameObject;
        }

        /// <summary>
        /// 重写默认Init方法
        /// </summary>
        /// <param name="obj">object类型参数(可转换参数)</param>
        /// <param name="isResume">bool类型参数</param>
        public override void Init(object obj = null, bool isResume = false)
        {
            // Every Init returns to step one, so a reopened panel never resumes on the info page
            // with old input.
            _toggle.selected = false;
            _agreement.SetActive(true);
            _infoSet.SetActive(false);
            _confirmLabel.text = LangDefined.GetText("申请注销");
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
            UIEventListener.Get(_userAgreement).onClick -= OnUserAgreementClick;
            UIEventListener.Get(_toggle.gameObject).onClick -= OnToggleClick;
            UIEventListener.Get(_confirmButton).onClick -= OnConfirmClick;
            UIEventListener.Get(_cancelButton).onClick -= OnCancelClick;
            // OnUserDelete is a static event, so a disabled panel left subscribed would still show
            // the alert and call HideModule when a result arrives.
            HotfixUserManager.OnUserDelete -= OnUserDelete;
        }

        /// <summary>
        /// 重写面板内物体管理启用方法(关注开闭)
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_userAgreement).onClick += OnUserAgreementClick;
            UIEventListener.Get(_toggle.gameObject).onClick += OnToggleClick;
            UIEventListener.Get(_confirmButton).onClick += OnConfirmClick;
            UIEventListener.Get(_cancelButton).onClick += OnCancelClick;
            HotfixUserManager.OnUserDelete += OnUserDelete;
        }

        /// <summary>
        /// 重写默认无参Start方法
        /// </summary>
        public override void Start()
        {
        }

        void OnUserDelete()
        {
            // The last two arguments are the button texts for continue and quit. The second
            // delegate logs out with ChannelManager.Logout(false), and the first does nothing, so
            // that choice only closes the alert.
            UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("您的注销申请已提交成功，为确保注销的顺利完成，请您在约定的帐号注销申请处理期间内不要使用该帐号登录本游戏或服务"),delegate(object q)
            {

            },delegate(object q)
            {
                //退出游戏
                ChannelManager.Logout(false);
            },null,null,null,LangDefined.GetText("继续游戏"),LangDefined.GetText("退出游戏"));
            // Hidden right after the alert is shown, so the alert is left on screen once the panel
            // is gone.
            UIManager.HideModule(HotfixUIModuleName.UserDeleteDataPanel, true);
        }

        void OnCancelClick(GameObject go)
        {
            // Cancel hides the panel without confirming, and input typed so far is set aside
            // because Init resets to the agreement page.
            UIManager.HideModule(HotfixUIModuleName.UserDeleteDataPanel, true);
        }

        void OnConfirmClick(GameObject go)
        {
            if (_toggle.selected)
            {
                // An active agreement page means this is the first Confirm, which only advances to
                // the info page.
                if (_agreement.activeSelf)
                {
                    _agreement.SetActive(false);
                    _infoSet.SetActive(true);
                    _confirmLabel.text = LangDefined.GetText("确认提交");
                }
                else
                {
                    // Both fields are checked for emptiness first, so the conversion and
                    // comparisons below only see entered text.
                    if (string.IsNullOrEmpty(_idInput.value) ||string.IsNullOrEmpty(_nameInput.value))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("需先填写相关信息,才能提交"), 1);
                        return;
                    }

                    // The role ID is compared as a number against UserManager.roleId, not as text.
                    uint roleId = _idInput.value.ToUInt32();
                    string name = _nameInput.value;
                    if (roleId != UserManager.roleId)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("角色ID不正确"), 1);
                        return;
                    }

                    // The name is rejected only when both the raw and the trimmed forms differ;
                    // for example " Hero " against nickname "Hero" fails the raw test but matches
                    // once trimmed, so it passes.
                    if (name != UserManager.nickname && name.Trim() != UserManager.nickname.Trim())
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("角色名不正确"), 1);
                        return;
                    }
                    // The panel stays open after the request and closes in OnUserDelete once the
                    // result event fires.
                    HotfixUserManager.ReqUserDelete();
                }
            }
            else
            {
                // Without the tick, neither step advances, and the player only gets a tip.
                UIManager.ShowFloatTips(LangDefined.GetText("勾选同意《帐号注销协议》,才能进行申请"), 1);
            }
        }

        void OnToggleClick(GameObject go)
        {
            // The selected state is flipped by hand on each click of the toggle object.
            _toggle.selected = !_toggle.selected;
        }

        void OnUserAgreementClick(GameObject go)
        {
            Application.OpenURL(agreementUrl);
        }
    }
}
