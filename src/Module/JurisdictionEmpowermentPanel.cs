/*
 * Shows the permission and agreement prompt. Three click areas each open one of the agreement URLs
 * held on UserAgreementUpdatePanel. The two buttons record the user's answer in the
 * App.UserAgreement2 preference. Awake finds all five objects by child name, so the prefab must
 * contain each of those names.
 */
using UnityEngine;
using Dalnoro.App.Prefs;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class JurisdictionEmpowermentPanel : IGameHotFixPanelInterface
    {
        public GameObject clickArea1;
        public GameObject clickArea2;
        public GameObject clickArea3;
        public GameObject AgreeBtn;
        public GameObject DisagreenBtn;
        public override void Awake()
        {
            this.clickArea1 = transform.Find("clickArea1").gameObject;
            this.clickArea2 = transform.Find("clickArea2").gameObject;
            this.clickArea3 = transform.Find("clickArea3").gameObject;
            this.AgreeBtn = transform.Find("btnAgree").gameObject;
            this.DisagreenBtn = transform.Find("btnDisagree").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// Handlers are added on every enable and removed in OnDisable.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(clickArea1).onClick += OnClickArea1;
            UIEventListener.Get(clickArea2).onClick += OnClickArea2;
            UIEventListener.Get(clickArea3).onClick += OnClickArea3;
            UIEventListener.Get(AgreeBtn).onClick += OnClickAgree;
            UIEventListener.Get(DisagreenBtn).onClick += OnClickDisagree;
        }

        void OnClickArea1(GameObject go)
        {
            // The URL is read on each click, so the current static value on
            // UserAgreementUpdatePanel is the one opened.
            Application.OpenURL(UserAgreementUpdatePanel.agreementUrl1);
        }

        void OnClickArea2(GameObject go)
        {
            Application.OpenURL(UserAgreementUpdatePanel.agreementUrl2);
        }

        void OnClickArea3(GameObject go)
        {
            Application.OpenURL(UserAgreementUpdatePanel.agreementUrl3);
        }
        void OnClickAgree(GameObject go)
        {
            // Agreeing only stores true. This handler neither closes the panel nor moves on
            // anywhere.
            PrefsManager.SetBool("App.UserAgreement2", true);
        }
        void OnClickDisagree(GameObject go)
        {
            // Disagreeing asks for confirmation first. The alert's cancel action stores false. The
            // confirm action has no handler here, so choosing it leaves the preference as it was.
            var alertInfo = new AlertInfo();
            alertInfo.message = LangDefined.GetText("不同意此协议,我们将无法为您提供服务,并将立刻退出游戏");
            alertInfo.cancelLabel = LangDefined.GetText("不同意并退出");
            alertInfo.confirmLabel = LangDefined.GetText("同意");
            alertInfo.OnCancel = (o) =>
            {
                PrefsManager.SetBool("App.UserAgreement2",false);
            };
            UIManager.ShowAlert("DefaultConfirmAlertPanel", alertInfo);
        }

        /// <summary>
        /// This must remove exactly the handlers OnEnable added. Otherwise each re-enable would
        /// stack another copy of every click handler.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(clickArea1).onClick -= OnClickArea1;
            UIEventListener.Get(clickArea2).onClick -= OnClickArea2;
            UIEventListener.Get(clickArea3).onClick -= OnClickArea3;
            UIEventListener.Get(AgreeBtn).onClick -= OnClickAgree;
            UIEventListener.Get(DisagreenBtn).onClick -= OnClickDisagree;
        }
    }
}
