/*
 * Gives a one-field text dialog. The caller builds a SetMessageInfo with a title, a character
 * limit and an optional callback. Init copies these into the input, the title and the confirm
 * label. The confirm button hands the typed text to OnConfirm and then hides the module.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Misc;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module {
    /// <summary>
    /// An empty message starts the input empty. An empty confirmLabel falls back to the localized
    /// default text. extraData is carried along but not read by the panel.
    /// </summary>
    public class SetMessageInfo {
        public int lengthLimit;
        public string message = string.Empty;
        public string title;
        public string confirmLabel = string.Empty;
        public System.Action<string> OnConfirm;
        public object extraData;

        public SetMessageInfo(string title, int length,System.Action<string> OnConfirm = null) {
            this.title = title;
            this.lengthLimit = length;
            this.OnConfirm = OnConfirm;
        }
    }
    public class SetMessagePanel : IGameHotFixPanelInterface {

        private SetMessageInfo _info;
        private UILabel _titleLabel;
        private GameObject _confirmBtn;
        private UILabel _confirmLabel;
        private UIInput _messageInput;
        private const string ConfirmText = "确定";

        public override void Awake() {
            _messageInput = transform.Find("MessageLabel").GetComponent<UIInput>();
            _titleLabel = transform.Find("Title/TitleLabel").GetComponent<UILabel>();
            _confirmBtn = transform.Find("ConfirmBtn").gameObject;
            _confirmLabel = _confirmBtn.transform.Find("ConfirmLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// With a null or wrong-typed obj, _info becomes null and Refresh is skipped, so the
        /// widgets keep their old contents and confirming only closes the panel.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false) {
            _info = obj as SetMessageInfo;

            if (_info != null) {
                Refresh();
            }
        }

        private void Refresh() {
            // The length limit is applied before the value is assigned.
            _messageInput.characterLimit = _info.lengthLimit;
            _titleLabel.text = _info.title;
            _messageInput.value = _info.message;
            
            if (string.IsNullOrEmpty(_info.confirmLabel)) {
                _confirmLabel.text = LangDefined.GetText(ConfirmText);
            } else {
                _confirmLabel.text = _info.confirmLabel;
            }
        }

        public override void OnClose(GameObject button = null) {

        }

        public override void OnDestory() {
        }

        public override void OnDisable() {
            UIEventListener.Get(_confirmBtn).onClick -= OnConfirmClick;
        }

        public override void OnEnable() {
            UIEventListener.Get(_confirmBtn).onClick += OnConfirmClick;
        }

        /// <summary>
        /// The callback runs before the hide request. Without info or a callback, the button only
        /// closes the dialog.
        /// </summary>
        private void OnConfirmClick(GameObject go) {
            if (_info != null && _info.OnConfirm != null) {
                _info.OnConfirm(_messageInput.value);
            }
            
            UIManager.HideModule(HotfixUIModuleName.SetMessagePanel, true);
        }

        public override void Start() {

        }
    }
}
