// Stand-in for the client's PlayerInfoPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// The change-description button is wired to OnChangeDesButtonClick.
// The button's name (_changeDesButton) is the stand-in's own; src names none.
// Left empty: OnChangeDesButtonClick (the client's signature input dialog is not named in src).
using Dalnoro.App.User;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class PlayerInfoPanel : BasePanel
    {
        private UILabel _desLabel;
        private GameObject _changeDesButton;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_changeDesButton).onClick += OnChangeDesButtonClick;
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
