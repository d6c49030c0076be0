// Stand-in for the client's DefaultConfirmAlertPanel: the alert UIManager.ShowAlert shows for a confirm. Its parts are filled on
// Awake, Init keeps the shown AlertInfo, and its confirm and cancel buttons call the alert's OnConfirm / OnCancel with its extra
// data and close it.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DefaultConfirmAlertPanel : BaseAlertPanel
    {
        private GameObject _confirmBtn;
        private GameObject _cancelBtn;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_confirmBtn).onClick += OnConfirmClick;
            UIEventListener.Get(_cancelBtn).onClick += OnCancelClick;
        }

        // Opened with its AlertInfo (by UIManager.ShowAlert), or with it first among other arguments (as src's guide skip opens it).
        public override void Init(object obj = null, bool isResume = false)
        {
            base.Init(obj, isResume);
            object[] args = obj as object[];
            _alertInfo = (args != null && args.Length > 0 ? args[0] : obj) as AlertInfo;
        }

        // The cancel closes the alert too, before its callback.
        private void OnCancelClick(GameObject go)
        {
            AlertInfo info = _alertInfo;
            OnClose(go);
            if (info != null && info.OnCancel != null)
            {
                info.OnCancel(info.extraData);
            }
        }
    }
}
