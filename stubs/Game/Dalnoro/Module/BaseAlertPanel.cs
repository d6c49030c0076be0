// Stand-in for the client's BaseAlertPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Its alerts' confirm (OnConfirmClick) closes the alert and tells its OnConfirm, with the alert's extra data.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class BaseAlertPanel : BasePanel
    {
        protected AlertInfo _alertInfo;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        // The alert closes before its callback runs, so that a callback showing another alert keeps that one shown.
        protected void OnConfirmClick(GameObject go)
        {
            AlertInfo info = _alertInfo;
            OnClose(go);
            if (info != null && info.OnConfirm != null)
            {
                info.OnConfirm(info.extraData);
            }
        }
    }
}
