/*
 * Replaces methods of the module's PlayerInfoPanel at runtime through the wxb hotfix attributes,
 * and adds title, honor, formation and signature handling on top of the panel's own behaviour.
 * OnEnable records the active panel in the shared static _panel, subscribes to the
 * HotfixUserManager title and honor events and wires the button clicks. OnDisable removes the same
 * handlers and clears _panel. The update callbacks and the title and honor click handlers check
 * _panel first, so they do nothing while no panel is enabled. UpdatePanelView and the signature
 * event both rebuild the description label from the user's signature through IntroductionDefined.
 */
using System;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.User;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// The ReplaceType attribute binds these static methods to PlayerInfoPanel, and each
    /// ReplaceFunction method receives the panel instance as its first argument.
    /// </summary>
    [wxb.AutoInitAndRelease, wxb.ReplaceType(typeof(Dalnoro.Module.PlayerInfoPanel))]
    class HotPlayerInfoPanel
    {
        /// <summary>
        /// When this is set, UpdatePanelView prefixes the edition label with the application
        /// version through SetV; nothing in this class sets it.
        /// </summary>
        public static bool isShowV;
        /// <summary>
        /// Only one panel is tracked at a time; it is set in OnEnable and cleared in OnDisable, and
        /// the event handlers rely on that null state.
        /// </summary>
        static Module.PlayerInfoPanel _panel;
        /// <summary>
        /// These hold handles to the replaced methods; each override invokes its handle so the
        /// panel's own behaviour still runs.
        /// </summary>
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnChangeDesButtonClick;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_UpdatePanelView;

        [wxb.ReplaceFunction]
        static void Awake(Module.PlayerInfoPanel source)
        {
            // The handle runs first, and only then does the Extend child get a HotfixItem
            // initialised with the PlayerInfoPanelExtend type name.
            __Hotfix_Awake.Invoke(source);
            TransformExtend.AddComponent<Module.HotfixItem>(source.transform.Find("Extend")).InitWithHotfixName(typeof(Module.PlayerInfoPanelExtend).Name);
        }

        [wxb.ReplaceFunction]
        static void OnEnable(Module.PlayerInfoPanel source)
        {
            // The top-champion request goes out before _panel is set and before the handle for
            // OnEnable is invoked.
            HotfixUserManager.ReqGetTopChampion();
            _panel = source;
            __Hotfix_OnEnable.Invoke(source);
            // These subscriptions must stay paired with the removals in OnDisable, because
            // subscribing twice would fire each handler twice per update.
            HotfixUserManager.OnTitleUpdate += OnTitleUpdate;
            HotfixUserManager.OnHonorUpdate += OnHonorUpdate;
            Transform titleButton = _panel.transform.Find("PanellContainer/NormalContainer/TitleButton");
            if (titleButton != null)
            {
                UIEventListener.Get(titleButton.gameObject).onClick += OnTitleClick;
                // Long press is hooked only in debug builds on servers whose id is below 3000.
                // OnDisable removes it unconditionally, which does nothing when it was never
                // added.
                if (App.Version.VersionManager.isDebug && App.User.UserManager.serverId<3000)
                {
                    UIEventListener.Get(titleButton.gameObject).onLongPress += OnTitleLongPress;
                }
            }
            Transform honorButton = _panel.transform.Find("PanellContainer/NormalContainer/HonorButton");
            if (honorButton != null)
            {
                UIEventListener.Get(honorButton.gameObject).onClick += OnHonorClick;
            }
            Transform codeGrop = source.transform.Find("CodeGroup");
            if (codeGrop != null)
            {
                // The code group and the HuaZhi (2) decoration are shown only for the three listed
                // operate platforms and hidden for all others. Nothing changes if CodeGroup is
                // missing.
                if (Enums.OperatePlatform.GetCurrent() == "qin_qd" || Enums.OperatePlatform.GetCurrent() == "org" || Enums.OperatePlatform.GetCurrent() == "qin")
                {
                    Transform zizhi = source.transform.Find("bg/HuaZhi (2)");
                    if (zizhi != null)
                    {
                        zizhi.gameObject.SetActive(true);
                    }
                    codeGrop.gameObject.SetActive(true);
                }
                else
                {
                    Transform zizhi = source.transform.Find("bg/HuaZhi (2)");
                    if (zizhi != null)
                    {
                        zizhi.gameObject.SetActive(false);
                    }
                    codeGrop.gameObject.SetActive(false);
                }
            }
            Transform _fomationBtn = source.transform.Find("PanellContainer/FormationBtn");
            if (_fomationBtn != null)
            {
                UIEventListener.Get(_fomationBtn.gameObject).onClick += OnClickFormationManage;
            }

        }

        static void OnClickFormationManage(GameObject go)
        {
            App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.FormationManagePanel);
        }

        [wxb.ReplaceFunction]
        static void OnChangeCallBack(Module.PlayerInfoPanel source, object obj)
        {
            // The input is filtered through ForbiddenDefined and then trimmed. If nothing remains,
            // a one-second tip is shown and no request is sent.
            string content = obj.ToString();
            content = ForbiddenDefined.GetInstance().GetSafeText(content, false).Trim();
            if (string.IsNullOrEmpty(content))
            {
                App.UI.UIManager.ShowFloatTips(LangDefined.GetText("签名不能为空"), 1f);
                return;
            }
            UserManager.ReqSetSignature(content);
        }

        [wxb.ReplaceFunction]
        static void OnChangeDesButtonClick(Module.PlayerInfoPanel source, GameObject go)
        {
            // When only-select chat is active, free text gives way to a chooser: picking an entry
            // sends its key as the signature and hides the chooser.
            if (HotChatPanel.isOnlySelectChat)
            {
                var parm = Module.OpenChooseDesPanelParm.GetData(3u);
                parm.chooseCallback = (data) => 
                {
                    UserManager.ReqSetSignature(data.key);
                    App.UI.UIManager.HideModule("ChooseDesPanel", true);
                };
                App.UI.UIManager.ShowModule("ChooseDesPanel", parm);
            }
            else
            {
                // Otherwise the stored signature is replaced by its description text, written into
                // UserManager's non-public static property by reflection, before the handle for
                // this method runs.
                string fu = IntroductionDefined.Instance().GetDes(UserManager.signature, 3u).des;
                if (fu != UserManager.signature)
                {
                    typeof(UserManager).SetStaticNoPublicProperty("signature", fu);
                }
                __Hotfix_OnChangeDesButtonClick.Invoke(source, go);
            }
        }

        [wxb.ReplaceFunction]
        static void OnDisable(Module.PlayerInfoPanel source)
        {
            // The handle runs before the handlers are removed. The button lookups go through
            // _panel, which OnEnable set.
            __Hotfix_OnDisable.Invoke(source);
            HotfixUserManager.OnTitleUpdate -= OnTitleUpdate;
            HotfixUserManager.OnHonorUpdate -= OnHonorUpdate;
            Transform titleButton = _panel.transform.Find("PanellContainer/NormalContainer/TitleButton");
            if (titleButton != null)
            {
                UIEventListener.Get(titleButton.gameObject).onClick -= OnTitleClick;
                UIEventListener.Get(titleButton.gameObject).onLongPress -= OnTitleLongPress;
            }
            Transform honorButton = _panel.transform.Find("PanellContainer/NormalContainer/HonorButton");
            if (honorButton != null)
            {
                UIEventListener.Get(honorButton.gameObject).onClick -= OnHonorClick;
            }
            Transform _fomationBtn = source.transform.Find("PanellContainer/FormationBtn");
            if (_fomationBtn != null)
            {
                UIEventListener.Get(_fomationBtn.gameObject).onClick -= OnClickFormationManage;
            }
            // Clearing _panel turns later title and honor updates and clicks into no-ops.
            _panel = null;
        }

        /// <summary>
        /// Only the press (state true) runs the debug test; the release is ignored.
        /// </summary>
        private static void OnTitleLongPress(GameObject go, bool state)
        {
            if (state)
            {
                App.Util.DebugTestUtil.Text();
            }
        }

        static void OnHonorUpdate(uint obj)
        {
            if (_panel == null)
            {
                return;
            }
            Transform noHonorLab = _panel.transform.Find("PanellContainer/NormalContainer/NoHonorLabel");
            if (noHonorLab != null)
            {
                // The no-honor label shows exactly when honorId is 0, and AddHonor then redraws
                // the honor display with the current id.
                noHonorLab.gameObject.SetActive(HotfixUserManager.honorId == 0);
            }
            App.Util.HotfixUIUtil.AddHonor(_panel.transform.Find("PanellContainer/NormalContainer/HonorShowExtend"), HotfixUserManager.honorId, false, 2, 1);
        }

        private static void OnHonorClick(GameObject go)
        {
            // This opens HeadImgChangePanel with argument 5 only when an honor is held. The title
            // click passes 4 and has no such check.
            if (_panel != null && HotfixUserManager.honorId != 0)
            {
                App.UI.UIManager.ShowModule("HeadImgChangePanel", (byte)5);
            }
        }

        private static void OnTitleClick(GameObject go)
        {
            if (_panel != null)
            {
                App.UI.UIManager.ShowModule("HeadImgChangePanel", (byte)4);
            }
        }

        [wxb.ReplaceFunction]
        static void UpdatePanelView(Module.PlayerInfoPanel source)
        {
            // After the handle runs, the honor and title displays are rebuilt from
            // HotfixUserManager, and the edition label is set to "Game" plus the view version. The
            // private _desLabel field is then read by reflection and set from the signature.
            __Hotfix_UpdatePanelView.Invoke(source);
            Transform noHonorLab = _panel.transform.Find("PanellContainer/NormalContainer/NoHonorLabel");
            if (noHonorLab != null)
            {
                noHonorLab.gameObject.SetActive(HotfixUserManager.honorId == 0);
            }
            App.Util.HotfixUIUtil.AddHonor(_panel.transform.Find("PanellContainer/NormalContainer/HonorShowExtend"), HotfixUserManager.honorId, false, 2, 1);
            App.UI.UIUtil.AddTitle(_panel.transform.Find("PanellContainer/NormalContainer/TitleShowExtend"), HotfixUserManager.titleId, false,2, 1);
            Transform editionLabel = source.transform.Find("PanellContainer/EditionLabel");
            if (editionLabel != null)
            {
                UILabel editionLab = editionLabel.GetComponent<UILabel>();
                editionLab.text = string.Format("Game{0}", App.Version.VersionManager.GetViewVersion());
                if (isShowV)
                {
                    SetV(editionLab);
                }
            }
            ((source as MonoBehaviour).GetPrivateField("_desLabel") as UILabel).text = IntroductionDefined.Instance().GetDes(UserManager.signature, 3u).des;
        }

        /// <summary>
        /// For example, Application.version 1.2 with view version 3 gives "V1.2 Game3".
        /// </summary>
        static void SetV(UILabel iLabel)
        {
            iLabel.text = string.Format("V{0} Game{1}", Application.version, App.Version.VersionManager.GetViewVersion());
        }

        /// <summary>
        /// Redraws only the title display from titleId, and is ignored while no panel is enabled.
        /// </summary>
        static void OnTitleUpdate(uint obj)
        {
            if (_panel == null)
            {
                return;
            }
            App.UI.UIUtil.AddTitle(_panel.transform.Find("PanellContainer/NormalContainer/TitleShowExtend"), HotfixUserManager.titleId, false, 2, 1);
        }

        [wxb.ReplaceFunction]
        static void UserManager_OnSetSignatureEvent(Module.PlayerInfoPanel source)
        {
            // Reads the private _desLabel by reflection, logs the raw signature as a warning, and
            // shows the signature's description text.
            UILabel _desLabel = (source as MonoBehaviour).GetPrivateField("_desLabel") as UILabel;
            Debug.LogWarning(UserManager.signature);
            _desLabel.text = IntroductionDefined.Instance().GetDes(UserManager.signature, 3u).des;
        }
    }
}
