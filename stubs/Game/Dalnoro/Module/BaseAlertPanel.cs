// Stand-in for the client's BaseAlertPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Its alerts' confirm and cancel buttons (_confirmBtn, _cancelBtn) are wired on Awake; Init keeps the shown AlertInfo; the
// confirm (OnConfirmClick) and cancel close the alert and tell its OnConfirm / OnCancel, with the alert's extra data.
using System;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class BaseAlertPanel : BasePanel
    {
        protected AlertInfo _alertInfo;
        private GameObject _confirmBtn;
        private GameObject _cancelBtn;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_confirmBtn).onClick += OnConfirmClick;
            UIEventListener.Get(_cancelBtn).onClick += OnCancelButton;
        }

        // Opened with its AlertInfo (by UIManager.ShowAlert), or with it first among other arguments (as src's guide skip
        // opens it).
        public override void Init(object obj = null, bool isResume = false)
        {
            base.Init(obj, isResume);
            object[] args = obj as object[];
            _alertInfo = (args != null && args.Length > 0 ? args[0] : obj) as AlertInfo;
        }

        protected void OnConfirmClick(GameObject go)
        {
            Answer(go, true);
        }

        // The cancel button's: the alert's cancel (an alert whose cancel src patches goes through its own).
        protected virtual void OnCancelButton(GameObject go)
        {
            Answer(go, false);
        }

        // The alert closes before its callback runs, so that a callback showing another alert keeps that one shown.
        protected void Answer(GameObject go, bool confirm)
        {
            AlertInfo info = _alertInfo;
            OnClose(go);
            Action<object> callback = info == null ? null : confirm ? info.OnConfirm : info.OnCancel;
            if (callback != null)
            {
                callback(info.extraData);
            }
        }
    }
}
