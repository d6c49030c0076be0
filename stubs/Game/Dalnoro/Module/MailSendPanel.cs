// Stand-in for the client's MailSendPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Its send button (_sendButton, the stand-in's own name) sends the typed mail when IsCanSendMail accepts it.
// Left empty: IsCanSendMail (src's patch replaces it whole).
using Dalnoro.App.Mail;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class MailSendPanel : BasePanel
    {
        private UIInput _uIInputId;
        private UIInput _uIInputTitle;
        private UIInput _uIInputContent;
        private GameObject _sendButton;

        public bool IsCanSendMail()
        {
            return default;
        }

        public void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_sendButton).onClick += OnSendClick;
        }

        private void OnSendClick(GameObject go)
        {
            if (IsCanSendMail())
            {
                MailManager.SendMail(_uIInputId.value, _uIInputTitle.value, _uIInputContent.value);
            }
        }
    }
}
