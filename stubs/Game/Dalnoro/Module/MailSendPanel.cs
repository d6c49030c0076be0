// Stand-in for the client's MailSendPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: IsCanSendMail (src's patch replaces it whole).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class MailSendPanel : BasePanel
    {
        private UIInput _uIInputId;
        private UIInput _uIInputTitle;
        private UIInput _uIInputContent;

        public bool IsCanSendMail()
        {
            return default;
        }

        public void Awake()
        {
            ViewParts.Fill(this);
        }
    }
}
