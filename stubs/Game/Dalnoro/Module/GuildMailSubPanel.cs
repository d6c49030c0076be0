// Stand-in for the client's GuildMailSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Its send button sends the typed title and text to the guild (_subPanel and _sendButton are the stand-in's own names).
// Left empty: RefreshUI (drawing).
using Dalnoro.App.Guild;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildMailSubPanel : MonoBehaviour
    {
        private UIInput _titleInput;
        private UIInput _contentInput;
        private GameObject _sendButton;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_sendButton).onClick += OnSendClick;
        }

        private void OnSendClick(GameObject go)
        {
            GuildManager.SendGuildMail(_titleInput.value, _contentInput.value);
        }

        public void RefreshUI()
        {
        }
    }
}
