/*
 * Replaces several methods of PlayerSettingPanel through the wxb hotfix attributes, and most
 * replacements first run the replaced body and then add their own steps. Init brings the quality
 * tabs, the detail toggles, the sound toggle and the debug account button in line with the saved
 * settings. OnEnable finds child buttons by path and subscribes static click handlers, and
 * OnDisable removes the same handlers, so the two must stay paired. Those handlers open modules,
 * alerts or agreement pages. The two detail toggles reach their panel through the listener
 * parameter that OnEnable stores. OnPushSelect and OnLogoutClick replace their originals
 * completely.
 */
using System;
using Dalnoro.App.Prefs;
using Dalnoro.App.Sound;
using Dalnoro.Module;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.User;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.App.Login;
using Dalnoro.Defined;
using Dalnoro.App.Popup;
using Dalnoro.App.Misc;
using Dalnoro.App.Version;
using Dalnoro.Channel;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 玩家设置界面热更代码
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(Module.PlayerSettingPanel))]
    class HotPlayerSettingPanel
    {
        /// <summary>
        /// Each static wxb.Hotfix field is paired by name with a replaced method, and calling
        /// Invoke on it runs that method's replaced body. A replacement that never calls Invoke, as
        /// OnQualitySelect does not, fully takes over that behaviour.
        /// </summary>
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnQualitySelect;
        static wxb.Hotfix __Hotfix_OnGameSoundClick;
        static wxb.Hotfix __Hotfix_OnBackSoundClick;
        static wxb.Hotfix __Hotfix_OnTaskSoundClick;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_OnExchangeClick;

        /// <summary>
        /// 添加角标
        /// </summary>
        /// <param name="go"></param>
        /// <param name="type"></param>
        static void HotAddRedPoint(GameObject go, int type, int x = 32, int y = 44)
        {
            // Builds a badge anchored to go at offset (x, y) and shows it as a NotifyRoundTip
            // widget. The widget key is type followed by "PlayerInfoPanel", so the type 10057 used
            // in OnEnable gives the key "10057PlayerInfoPanel".
            Dalnoro.App.Notify.NotifyInfo notifyInfo = new Dalnoro.App.Notify.NotifyInfo();
            notifyInfo.attachObject = go;
            notifyInfo.type = type;
            notifyInfo.offsetX = x;
            notifyInfo.offsetY = y;

            UIManager.ShowWidget("NotifyRoundTip", type + "PlayerInfoPanel", notifyInfo, "c", 0F, 0F);
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        [ReplaceFunction]
        public static void Init(PlayerSettingPanel panel)
        {
            // Runs the replaced Init first; everything below adjusts the panel on top of what it
            // set up.
            __Hotfix_Init.Invoke(panel);

            // Reads the private field by name through reflection, so renaming _qualityBar in
            // PlayerSettingPanel breaks this lookup. The same holds for _gameSoundBtn, _accountBtn
            // and _pushBar further down.
            var _qualityBar = ClassPrivateTool.GetPrivateField(panel, "_qualityBar") as TabBar;
            // The saved frame-rate code maps to a tab: code 2 selects tab 1, and any other code,
            // including 1, selects tab 0.
            if (HotfixQualityManager.frameRate == 2)
            {
                // This mapping is the inverse of OnQualitySelect, which saves code 1 for tab 0 and
                // code 2 for tab 1, so a saved choice comes back as the same tab.
                _qualityBar.ChangeIndex(1);
            }
            else
            {
                _qualityBar.ChangeIndex(0);
            }

            var heroDetailShowTran = panel.transform.Find("DownBtnGrid/heroDetailShowBtn");
            if (heroDetailShowTran != null)
            {
                // The toggle shows the visible state, so it is selected when the hero detail is
                // not hidden; the Find guard lets a prefab without this button skip the step.
                heroDetailShowTran.GetComponent<ToggleButton>().selected = !App.User.HotfixUserManager.IsHideHeroDetail;

            }
            var houseDetailShowTran = panel.transform.Find("DownBtnGrid2/HouseDetailShowBtn");
            if (houseDetailShowTran != null)
            {
                houseDetailShowTran.GetComponent<ToggleButton>().selected = !App.User.HotfixUserManager.IsHideHouseDetail;
            }

            var _gameSoundBtn = (ToggleButton)(ClassPrivateTool.GetPrivateField(panel, "_gameSoundBtn"));
            // Sound counts as on only above 0.001, so a stored volume of 0.0005 leaves the toggle
            // deselected.
            _gameSoundBtn.selected = PrefsManager.soundEffectVolume > 0.001F ? true : false;

            // Logs the platform on every Init.
            Debug.LogWarning("Application.platform:" + Application.platform);
            if (Application.platform == RuntimePlatform.WindowsPlayer
                || Application.platform == RuntimePlatform.WindowsEditor)
            {
                // The account button is shown only in the Windows player or editor, with a
                // non-empty account uid and a debug build. Everywhere else its visibility stays as
                // the replaced Init left it.
                if (!string.IsNullOrEmpty(Qingame.Account.AccountManager.uid) && VersionManager.isDebug)
                {
                    var _accountBtn = ClassPrivateTool.GetPrivateField(panel, "_accountBtn") as GameObject;
                    _accountBtn.SetActive(true);
                }
            }

            // Lays the button grid out again after the visibility changes above.
            var uiGrid = panel.transform.Find("Btns").GetComponent<UIGrid>();
            if (uiGrid != null)
            {
                uiGrid.Reposition();
            }
        }

        #region 画面质量
        /// <summary>
        /// 画面质量选择
        /// </summary>
        [ReplaceFunction]
        public static void OnQualitySelect(PlayerSettingPanel panel, int index)
        {
            // Both branches overwrite the value read here, so only index matters. Index 0 gives
            // code 1, and every other index gives code 2.
            var fr = HotfixQualityManager.frameRate;
            if (index == 0)
            {
                fr = 1;
            }
            else
            {
                fr = 2;
            }

            // Applies the frame rate at once through GetFrameRate and then saves the code, so the
            // next Init selects the matching tab.
            Application.targetFrameRate = HotfixFrameRateType.GetFrameRate(fr);
            App.HotfixPlayerPrefsUtil.SetFrameRate(fr);
        }

        /// <summary>
        /// BGM选择
        /// </summary>
        [ReplaceFunction]
        private static void OnGameSoundClick(PlayerSettingPanel panel, GameObject go)
        {
            // After the replaced handler runs, copies the stored effect volume into SoundManager
            // so playback follows the preference as it stands after the click.
            __Hotfix_OnGameSoundClick.Invoke(panel, go);
            Dalnoro.App.Sound.SoundManager.effectVolume = Dalnoro.App.Prefs.PrefsManager.soundEffectVolume;
        }

        /// <summary>
        /// 背景BGM选择
        /// </summary>
        [ReplaceFunction]
        private static void OnBackSoundClick(PlayerSettingPanel panel, GameObject go)
        {
            __Hotfix_OnBackSoundClick.Invoke(panel, go);
            // Same pattern as the effect toggle, for the music volume.
            Dalnoro.App.Sound.SoundManager.musicVolume = Dalnoro.App.Prefs.PrefsManager.musicVolume;
        }

        /// <summary>
        /// 任务BGM选择
        /// </summary>
        [ReplaceFunction]
        private static void OnTaskSoundClick(PlayerSettingPanel panel, GameObject go)
        {
            __Hotfix_OnTaskSoundClick.Invoke(panel, go);
            // Same pattern, for the dialog volume.
            Dalnoro.App.Sound.SoundManager.soundDialogVolume = Dalnoro.App.Prefs.PrefsManager.soundDialogVolume;
        }
        #endregion

        [ReplaceFunction]
        static void OnEnable(PlayerSettingPanel panel)
        {
            // Runs the replaced OnEnable, then subscribes eleven click handlers to buttons found
            // by path. OnDisable removes the same eleven, so every += here needs a matching -=
            // there, or handlers pile up on each enable.
            __Hotfix_OnEnable.Invoke(panel);

            var _qqGroupBtnTf = panel.transform.Find("Btns/QQ");
            if (_qqGroupBtnTf != null)
            {
                //2021.1.25 数值模板更新： 玩家设置需添加QQ群按钮
                if (HotPlatSettingDefined.HotfixIsJoinGroup())
                {
                    _qqGroupBtnTf.gameObject.SetActive(true);
                    // Subscribed only while the button is shown. OnDisable still removes it every
                    // time, and removing a delegate that was never added does nothing.
                    UIEventListener.Get(_qqGroupBtnTf.gameObject).onClick += OnJoinQQGroup;
                }
                else
                {
                    _qqGroupBtnTf.gameObject.SetActive(false);
                }
            }

            Transform _invitationTf = panel.transform.Find("Btns/Invitation");
            if (_invitationTf != null)
            {
                // The badge is added each time the panel is enabled. The listener stays attached
                // even when isCloseVip hides the button below.
                HotAddRedPoint(_invitationTf.gameObject, 10057, 32, 44);
                UIEventListener.Get(_invitationTf.gameObject).onClick += OnInvitationClick;

                if (VersionManager.isCloseVip)
                {
                    _invitationTf.gameObject.SetActive(false);
                }
            }
            //勋章
            var medalTf = panel.transform.Find("MedalButton");
            if (medalTf != null)
            {
                UIEventListener.Get(medalTf.gameObject).onClick += OnMedalClick;
            }


            //账户删除
            var deleteTf = panel.transform.Find("Btns/DeleteButton");
            if (deleteTf != null)
            {
                UIEventListener.Get(deleteTf.gameObject).onClick += OnDeleteClick;
            }

            var heroDetailShowTran = panel.transform.Find("DownBtnGrid/heroDetailShowBtn");
            if (heroDetailShowTran != null)
            {
                // Stores the panel on the listener so the static handler can find it;
                // OnHideHeroDetailSelect reads it back from the parameter.
                UIEventListener.Get(heroDetailShowTran.gameObject).parameter = panel;
                UIEventListener.Get(heroDetailShowTran.gameObject).onClick += OnHideHeroDetailSelect;
            }
            var houseDetailShowTran = panel.transform.Find("DownBtnGrid2/HouseDetailShowBtn");
            if (houseDetailShowTran != null)
            {
                // Same as for the hero toggle; OnHideHouseDetailSelect reads the panel back from
                // the parameter.
                UIEventListener.Get(houseDetailShowTran.gameObject).parameter = panel;
                UIEventListener.Get(houseDetailShowTran.gameObject).onClick += OnHideHouseDetailSelect;
            }
            var playerAgreementButton = panel.transform.Find("Btns/PlayerAgreementButton");
            if (playerAgreementButton != null)
            {
                UIEventListener.Get(playerAgreementButton.gameObject).onClick += OnClickPlayerAgreementButton;
            }

            var privacyPolicyButtonTf = panel.transform.Find("Btns/PrivacyPolicyButton");
            if(privacyPolicyButtonTf != null)
            {
                UIEventListener.Get(privacyPolicyButtonTf.gameObject).onClick += OnClickPrivacyPolicyButton;
            }

            var privacyJurisdictionButtonTf = panel.transform.Find("Btns/PrivacyJurisdictionButton");
            if (privacyJurisdictionButtonTf != null)
            {
                UIEventListener.Get(privacyJurisdictionButtonTf.gameObject).onClick += OnClickPrivacyJurisdictionButton;
            }

            Transform _SettingBirthDayTf = panel.transform.Find("Btns/SettingBirthDayButton");
            if (_SettingBirthDayTf != null)
            {
                UIEventListener.Get(_SettingBirthDayTf.gameObject).onClick += OnClickSettingBirthDay;
            }



            //切换服务器按钮绑定监听
            Transform _serverChoiceTf = panel.transform.Find("Btns/ServerButton");
            if (_serverChoiceTf != null)
            {
                UIEventListener.Get(_serverChoiceTf.gameObject).onClick += OnServerClick;
            }

            // Lays the grid out again, because the group and invitation buttons may have been
            // shown or hidden above.
            var uiGrid = panel.transform.Find("Btns").GetComponent<UIGrid>();
            if (uiGrid != null)
            {
                uiGrid.Reposition();
            }
        }
        static void OnClickSettingBirthDay(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.DateModifyPanel);
        }

        static void OnHideHeroDetailSelect(GameObject go)
        {


            // The panel comes from the listener parameter set in OnEnable.
            var panel = UIEventListener.Get(go).parameter as Dalnoro.Module.PlayerSettingPanel;
            Action<bool> callBack = (b) =>
            {
                var heroDetailShowTran = panel.transform.Find("DownBtnGrid/heroDetailShowBtn");
                if (heroDetailShowTran != null)
                {
                    heroDetailShowTran.GetComponent<ToggleButton>().selected = !App.User.HotfixUserManager.IsHideHeroDetail;
                }
            };
            // Requests the flipped hidden state, and the toggle refreshes only in the callback.
            // The callback ignores its bool and re-reads IsHideHeroDetail. For example, if the
            // flag is false, true is requested; if the manager then reports true, the toggle is
            // deselected.
            App.User.HotfixUserManager.ReqSetHideHero(!App.User.HotfixUserManager.IsHideHeroDetail, callBack);

        }
        static void OnHideHouseDetailSelect(GameObject go)
        {


            var panel = UIEventListener.Get(go).parameter as Dalnoro.Module.PlayerSettingPanel;
            Action<bool> callBack = (b) =>
            {
                var heroDetailShowTran = panel.transform.Find("DownBtnGrid2/HouseDetailShowBtn");
                if (heroDetailShowTran != null)
                {
                    heroDetailShowTran.GetComponent<ToggleButton>().selected = !App.User.HotfixUserManager.IsHideHouseDetail;
                }
            };
            // Same request-then-refresh pattern as the hero toggle, using IsHideHouseDetail and
            // its own button path.
            App.User.HotfixUserManager.ReqSetHideHouse(!App.User.HotfixUserManager.IsHideHouseDetail, callBack);

        }
        [ReplaceFunction]
        static void OnDisable(PlayerSettingPanel panel)
        {
            // Runs the replaced OnDisable, then removes each handler OnEnable added, looking up
            // the same paths, so a button missing at enable is skipped here as well.
            __Hotfix_OnDisable.Invoke(panel);

            var _qqGroupBtnTf = panel.transform.Find("Btns/QQ");
            if (_qqGroupBtnTf != null)
            {
                UIEventListener.Get(_qqGroupBtnTf.gameObject).onClick -= OnJoinQQGroup;
            }

            Transform _invitationTf = panel.transform.Find("Btns/Invitation");
            if (_invitationTf != null)
            {
                UIEventListener.Get(_invitationTf.gameObject).onClick -= OnInvitationClick;
            }
            //勋章
            var medalTf = panel.transform.Find("MedalButton");
            if (medalTf != null)
            {
                UIEventListener.Get(medalTf.gameObject).onClick -= OnMedalClick;
                
            }

            //账户删除
            var deleteTf = panel.transform.Find("Btns/DeleteButton");
            if (deleteTf != null)
            {
                UIEventListener.Get(deleteTf.gameObject).onClick -= OnDeleteClick;
            }

            var heroDetailShowTran = panel.transform.Find("DownBtnGrid/heroDetailShowBtn");
            if (heroDetailShowTran != null)
            {
                UIEventListener.Get(heroDetailShowTran.gameObject).parameter = panel;
                UIEventListener.Get(heroDetailShowTran.gameObject).onClick -= OnHideHeroDetailSelect;
            }
            var houseDetailShowTran = panel.transform.Find("DownBtnGrid2/HouseDetailShowBtn");
            if (houseDetailShowTran != null)
            {
                UIEventListener.Get(houseDetailShowTran.gameObject).parameter = panel;
                UIEventListener.Get(houseDetailShowTran.gameObject).onClick -= OnHideHouseDetailSelect;
            }
            var playerAgreementButton = panel.transform.Find("Btns/PlayerAgreementButton");
            if (playerAgreementButton != null)
            {
                UIEventListener.Get(playerAgreementButton.gameObject).onClick -= OnClickPlayerAgreementButton;
            }

            var privacyPolicyButtonTf = panel.transform.Find("Btns/PrivacyPolicyButton");
            if (privacyPolicyButtonTf != null)
            {
                UIEventListener.Get(privacyPolicyButtonTf.gameObject).onClick -= OnClickPrivacyPolicyButton;
            }

            var privacyJurisdictionButtonTf = panel.transform.Find("Btns/PrivacyJurisdictionButton");
            if (privacyJurisdictionButtonTf != null)
            {
                UIEventListener.Get(privacyJurisdictionButtonTf.gameObject).onClick -= OnClickPrivacyJurisdictionButton;
            }

            Transform _SettingBirthDayTf = panel.transform.Find("Btns/SettingBirthDayButton");
            if (_SettingBirthDayTf != null)
            {
                UIEventListener.Get(_SettingBirthDayTf.gameObject).onClick -= OnClickSettingBirthDay;
            }

            //切换服务器按钮绑定监听
            Transform _serverChoiceTf = panel.transform.Find("Btns/ServerButton");
            if (_serverChoiceTf != null)
            {
                UIEventListener.Get(_serverChoiceTf.gameObject).onClick -= OnServerClick;
            }
        }

        static void OnServerClick(GameObject go)
        {
            // Opens the server list module and passes it the current login info.
            Dalnoro.App.UI.UIManager.ShowModule("ServerListPanel", Dalnoro.App.Login.LoginManager.loginInfo);
        }

        private static void OnClickPlayerAgreementButton(GameObject go)
        {
            // Opens the first agreement address held by UserAgreementUpdatePanel through
            // Application.OpenURL.
            Application.OpenURL(UserAgreementUpdatePanel.agreementUrl1);
        }
        private static void OnClickPrivacyPolicyButton(GameObject go)
        {
            // Opens the second agreement address held by UserAgreementUpdatePanel.
            Application.OpenURL(UserAgreementUpdatePanel.agreementUrl2);
        }
        private static void OnClickPrivacyJurisdictionButton(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.JurisdictionPanel);
        }
        private static void OnDeleteClick(GameObject go)
        {
            // Shows a confirmation alert, and only its OK callback opens the deletion request
            // panel; any other close leaves nothing changed.
            UIManager.ShowAlert("DefaultConfirmAlertPanel", Dalnoro.Defined.LangDefined.GetText("一旦删除帐号，该帐号以及帐号下所有角色再也无法登录游戏，确定前往删除帐号申请界面吗？"),
                (q) =>    //绑定ok按钮
                {
                    UIManager.ShowModule(HotfixUIModuleName.UserDeleteDataPanel);
                });
        }
        private static void OnMedalClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.MedalSetPanel);
        }

        private static void OnInvitationClick(GameObject go)
        {
            UIManager.ShowModule("InvitationPanel");
        }

        private static void OnJoinQQGroup(GameObject go)
        {
            // The group button only shows PopupManager's text notify; it opens nothing else.
            Dalnoro.App.Popup.PopupManager.textNotify.ShowTextNotify();
        }

        //begin AY_2021/6/25 AY-000817- 增加显示屏蔽
        /// <summary>
        /// 兑换选择
        /// </summary>
        [ReplaceFunction]
        static void OnExchangeClick(PlayerSettingPanel panel, GameObject go)
        {
            //兑换码系统开启、关闭功能-根据功能开启等级屏蔽兑换码按钮
            if (Dalnoro.App.User.LevelOpenVerify.IsOpen((FuncFixedId)77, true))
            {
                // The replaced exchange handler runs only when LevelOpenVerify reports the
                // function open; otherwise the click does nothing.
                __Hotfix_OnExchangeClick.Invoke(panel, go);
            }
        }
        //end AY_2021/6/25 AY-000817- 增加显示屏蔽


        //解决推送勾选功能，点击后应该是自动切换状态，现在是只有点击文字的时候会刷新显示，点击对勾等控件的时候，不切换勾选状态
        /// <summary>
        /// 推送选择
        /// </summary>
        [ReplaceFunction]
        static void OnPushSelect(PlayerSettingPanel panel, GameObject go)
        {
            // A full replacement that never calls the replaced body. It flips the stored push
            // flag, then sets the toggle from the new value, so the toggle always shows the stored
            // state, whichever part of it was clicked.
            var _pushBar = ClassPrivateTool.GetPrivateField(panel, "_pushBar") as ToggleButton;
            App.Prefs.PrefsManager.enabledLocalPush = !App.Prefs.PrefsManager.enabledLocalPush;
            _pushBar.selected = App.Prefs.PrefsManager.enabledLocalPush;
        }

        //begin AY_2021/6/25 AY-000817- 增加显示屏蔽
        /// <summary>
        /// 退出游戏
        /// </summary>
        [ReplaceFunction]
        private static void OnLogoutClick(GameObject go)
        {
            // A full replacement: it logs out through ChannelManager. On the "org" operate
            // platform only, it then sets the auto-login and agreement flags to false, so both
            // read false at the next login.
            ChannelManager.Logout(false);
            //清除登陆界面同意协议的标志
            if (OperatePlatform.GetCurrent() == "org")
            {
                PrefsManager.SetBool("App.AllowAutoLogin", false);
                PrefsManager.SetBool("App.UserAgreement2", false);
            }
        }
        //end AY_2021/6/25 AY-000817- 增加显示屏蔽
    }
}
