/*
 * Extends the token login panel. It wires the add-suffix toggle and the close button when the
 * panel is enabled, and unwires them when it is disabled. It also replaces the login click with
 * its own token checks before the token is dispatched. The toggle state is a static flag, so it
 * carries over between openings of the panel.
 */
using Qingame;
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(TokenPanel))]
    class HotTokenPanel
    {
        /// <summary>
        /// Starts as true and is flipped by OnAddSuffixClick. It is not reset when the panel
        /// closes.
        /// </summary>
        static bool _isAddSuffix = true;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        static void OnEnable(TokenPanel panel)
        {
            // The original OnEnable runs first, and then the extra handlers are added. OnDisable
            // removes the same handlers, so a panel that is enabled again does not stack duplicate
            // listeners.
            __Hotfix_OnEnable.Invoke(panel);

            var trans = panel.transform.Find("AddSuffix");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick += OnAddSuffixClick;
            }
            trans = panel.transform.Find("CloseBtn");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick += OnCloseClick;
            }
        }

        [ReplaceFunction]
        static void OnDisable(TokenPanel panel)
        {
            __Hotfix_OnDisable.Invoke(panel);

            var trans = panel.transform.Find("AddSuffix");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick -= OnAddSuffixClick;
            }
            trans = panel.transform.Find("CloseBtn");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick -= OnCloseClick;
            }
        }

        static void OnCloseClick(GameObject go)
        {
            UIManager.HideModule("TokenPanel", true);
            // Closing also cancels the channel login, passing an empty string.
            ChannelManager.script.LoginCancel(string.Empty);
        }
        static void OnAddSuffixClick(GameObject go)
        {
            _isAddSuffix = !_isAddSuffix;
            var trans = go.transform.Find("Yes");
            if (trans != null)
            {
                // The "Yes" child shows the current state of the toggle.
                trans.gameObject.SetActive(_isAddSuffix);
            }
        }

        [ReplaceFunction]
        static void OnLoginClick(TokenPanel panel, GameObject go)
        {
            // The typed text is read from the panel's private input field and trimmed. A fixed
            // suffix is then appended, but only when the panel has an AddSuffix node and the
            // toggle is on.
            string token = (panel.GetPrivateField("_accountInputTxt") as UIInput).value.Trim();
            if (panel.transform.Find("AddSuffix") != null)
            {
                if (_isAddSuffix)
                {
                    token += "@account.example";
                }
            }
            // Once the suffix has been appended the token can no longer be empty, so this check
            // only rejects blank input when no suffix is used.
            if (string.IsNullOrEmpty(token))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请输入Token账号"), 1f);
                return;
            }
            //游客账号不做过滤
            if(ChannelManager.loginType != "guest")
            {
                // Outside guest login, the first '@' must be neither at index 0 nor at the end.
                // Example: "a@b" passes, while "@b" and "a@" show the error tip.
                int start = token.IndexOf("@");
                if (start == -1 || start == 0 || start == token.Length - 1)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请输入正确的Token账号"), 1f);
                    return;
                }
            }
            UIManager.HideModule("TokenPanel", true);
            ChannelManager.DispatchTokenDebug(token);
        }
    }
}
