/*
 * Replaces parts of EnterLoginPanel around the user agreement toggle and the login choice. Init
 * runs __Hotfix_Init, then restores the toggle from the saved "App.UserAgreement2" preference,
 * widens its hit area, relabels the panel and hides the LoginBar module. OnEnable and OnDisable
 * add and remove the click handlers in matching pairs, and set or clear the static _panel that the
 * toggle coroutine reads. ParseUserSelect lets login continue only when the agreement is accepted
 * or its toggle is hidden, and may first ask whether to log in by token.
 */
using System.Collections;
using UnityEngine;
using wxb;
using Dalnoro.App.Version;
using Dalnoro.App.UI;
using Dalnoro.App.Prefs;
using Dalnoro.Module;
using Dalnoro.Defined;
using Qingame.Utils;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(EnterLoginPanel))]
	class HotEnterLoginPanel
	{
		/// <summary>
		/// The panel that is currently enabled. It is null while the panel is disabled, which the
		/// coroutine checks after its one-frame wait.
		/// </summary>
		private static EnterLoginPanel _panel;

		private static wxb.Hotfix __Hotfix_Init;
		private static wxb.Hotfix __Hotfix_OnEnable;
		private static wxb.Hotfix __Hotfix_OnDisable;
		private static wxb.Hotfix __Hotfix_ParseUserSelect;

		[ReplaceFunction]
		public static void Init(EnterLoginPanel panel, object obj = null)
		{
			__Hotfix_Init.Invoke(panel, obj);
            UIToggle toggle = panel.GetPrivateField("_userToggle") as UIToggle;
            toggle.value = PrefsManager.GetBool("App.UserAgreement2");
            // With auto-resize off, NGUI no longer fits the collider to the texture, so the fixed
            // 110 by 110 size set on the next line stays in place.
            toggle.GetComponent<UITexture>().autoResizeBoxCollider = false;
            toggle.GetComponent<BoxCollider>().size = new Vector3(110, 110);
            panel.transform.Find("Sprite/Label").GetComponent<UILabel>().text = LangDefined.GetText("选择登录");
            UIManager.HideModule("LoginBar");
            // Both Init and ParseUserSelect clear tokenLogin, so it is true only after the user
            // confirms the token prompt.
            HotfixVersionManager.tokenLogin = false;
		}

		[ReplaceFunction]
		private static void OnEnable(EnterLoginPanel panel)
		{
			__Hotfix_OnEnable.Invoke(panel);
			_panel = panel;

            UIToggle toggle = panel.GetPrivateField("_userToggle") as UIToggle;
            // Subscribing on each enable relies on the matching removal in OnDisable; without it,
            // every re-enable would add another handler.
            UIEventListener.Get(toggle.gameObject).onClick += OnToggleClick;

            // Only UserAgreement1 is looked up as a guard; UserAgreement2 and UserAgreement3 are
            // expected to exist whenever it does.
            if (panel.transform.Find("UserAgreement1") != null)
            {
                UIEventListener.Get(panel.transform.Find("UserAgreement1").gameObject).onClick += OnUserAgreementClick1;
                UIEventListener.Get(panel.transform.Find("UserAgreement2").gameObject).onClick += OnUserAgreementClick2;
                UIEventListener.Get(panel.transform.Find("UserAgreement3").gameObject).onClick += OnUserAgreementClick3;
            }
        }

		[ReplaceFunction]
		private static void OnDisable(EnterLoginPanel panel)
		{
			__Hotfix_OnDisable.Invoke(panel);
			_panel = null;
            UIToggle toggle = panel.GetPrivateField("_userToggle") as UIToggle;
            UIEventListener.Get(toggle.gameObject).onClick -= OnToggleClick;
            if (panel.transform.Find("UserAgreement1") != null)
            {
                UIEventListener.Get(panel.transform.Find("UserAgreement1").gameObject).onClick -= OnUserAgreementClick1;
                UIEventListener.Get(panel.transform.Find("UserAgreement2").gameObject).onClick -= OnUserAgreementClick2;
                UIEventListener.Get(panel.transform.Find("UserAgreement3").gameObject).onClick -= OnUserAgreementClick3;
            }
        }

        /// <summary>
        /// Each of the three link handlers opens its matching agreement URL from
        /// UserAgreementUpdatePanel through Application.OpenURL.
        /// </summary>
        private static void OnUserAgreementClick1(GameObject go)
        {
            Application.OpenURL(UserAgreementUpdatePanel.agreementUrl1);
        }

        private static void OnUserAgreementClick2(GameObject go)
        {
            Application.OpenURL(UserAgreementUpdatePanel.agreementUrl2);
        }

        private static void OnUserAgreementClick3(GameObject go)
        {
            Application.OpenURL(UserAgreementUpdatePanel.agreementUrl3);
        }

        [ReplaceFunction]
        private static void ParseUserSelect(EnterLoginPanel panel, string type)
        {
            HotfixVersionManager.tokenLogin = false;
            UIToggle toggle = panel.GetPrivateField("_userToggle") as UIToggle;
            // An inactive toggle counts as accepted, so the check is skipped when the toggle's
            // object is hidden.
            if(toggle.value || !toggle.gameObject.activeSelf)
            {
                if(HotfixVersionManager.isCanTokenLogin)
                {
                    // Both buttons continue to __Hotfix_ParseUserSelect with the same type; only
                    // the confirm path sets tokenLogin to true first.
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", "是否确认使用Token登录", (obj) =>{
                        HotfixVersionManager.tokenLogin = true;
                        __Hotfix_ParseUserSelect.Invoke(panel, type);
                    }, (obj) => {
                        __Hotfix_ParseUserSelect.Invoke(panel, type);
                    });
                }
                else
                {
                    __Hotfix_ParseUserSelect.Invoke(panel, type);
                }
            }
            else
            {
                // Without acceptance, login stops here and a floating tip asks the user to tick
                // the agreements.
                UIManager.ShowFloatTips(LangDefined.GetText("勾选同意《用户协议》、《隐私政策》和《第三方SDK清单》,才可进入游戏"));
            }
        }

        /// <summary>
        /// The toggle's value is read in a coroutine rather than directly in this handler.
        /// </summary>
        private static void OnToggleClick(GameObject go)
        {
            Tick.StartCoroutineInvoke(CoroutineInvoke());
        }

        private static IEnumerator CoroutineInvoke()
        {
            // Waiting one frame lets the toggle's own click handling change its value before it is
            // read.
            yield return null;
            if (_panel != null)
            {
                UIToggle toggle = _panel.GetPrivateField("_userToggle") as UIToggle;
                if (toggle != null)
                {
                    Debug.LogWarning("UserAgreement:" + toggle.value);
                    // Only an unchecked state is saved here; this code never writes a checked
                    // state.
                    if (!toggle.value)
                    {
                        PrefsManager.SetBool("App.UserAgreement2", toggle.value);
                    }
                }
            }
        }
    }
}
