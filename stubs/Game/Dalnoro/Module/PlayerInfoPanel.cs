// Stand-in for the client's PlayerInfoPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// The change-description button is wired to OnChangeDesButtonClick, which puts the signature in the input; its
// confirm button hands what is typed to OnChangeCallBack. The parts' names (_changeDesButton, _desInput,
// _desConfirmButton) are the stand-in's own; src names none.
using Dalnoro.App.User;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class PlayerInfoPanel : BasePanel
    {
        private UILabel _desLabel;
        private GameObject _changeDesButton;
        private UIInput _desInput;
        private GameObject _desConfirmButton;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_changeDesButton).onClick += OnChangeDesButtonClick;
            UIEventListener.Get(_desConfirmButton).onClick += go => OnChangeCallBack(_desInput.value);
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
            _desInput.value = UserManager.signature;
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
