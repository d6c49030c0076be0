// Stand-in for the client's PlayerInfoPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnChangeDesButtonClick (click handler).
using Dalnoro.App.User;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class PlayerInfoPanel : BasePanel
    {
        private UILabel _desLabel;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        private void OnEnable()
        {
            UserManager.OnSetSignatureEvent += UserManager_OnSetSignatureEvent;
            UpdatePanelView();
        }

        private void OnDisable()
        {
            UserManager.OnSetSignatureEvent -= UserManager_OnSetSignatureEvent;
        }

        private void UpdatePanelView()
        {
            _desLabel.text = UserManager.signature;
        }

        private void OnChangeDesButtonClick(GameObject go)
        {
        }

        // The signature typed in the change dialog.
        private void OnChangeCallBack(object obj)
        {
            UserManager.ReqSetSignature(obj.ToString());
        }

        private void UserManager_OnSetSignatureEvent()
        {
            _desLabel.text = UserManager.signature;
        }
    }
}
