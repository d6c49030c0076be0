// Stand-in for the client's ChatNewsShow: a chat line of the chat list, showing the ChatInfo it is given; its parts are filled on Awake; drawing does nothing.
// Left empty: RefreshUI, ParseMessageLabel (drawing), OnMessageClick (click handler).
using Dalnoro.App.Chat;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ChatNewsShow : LoopBaseItem<ChatInfo>
    {
        public int length;

        private ChatInfo _info;
        private PlayerHeadIcon _icon;
        private UILabel _nameLabel;
        private UILabel _systemLabel;
        private EmojiText _newsLabel;
        private GameObject _audioObject;
        private GameObject _bgBox;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void UpdateItem(ChatInfo info, int index)
        {
            base.UpdateItem(info, index);
            _info = info;
            RefreshUI();
        }

        public void RefreshUI()
        {
        }

        public void OnMessageClick(GameObject go)
        {
        }

        public void ParseMessageLabel()
        {
        }
    }
}
