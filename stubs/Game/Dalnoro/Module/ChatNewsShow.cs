// Stand-in for the client's ChatNewsShow: a chat line of the chat list, showing the ChatInfo it is given; its parts are filled on Awake; drawing does nothing.
// Its refresh lays out the message (ParseMessageLabel); a click on the message's box (_bgBox, whose collider src turns off for a
// message that cannot be clicked) runs OnMessageClick.
// Left empty: ParseMessageLabel (drawing); OnMessageClick (the client's own kinds of clicked message, named nowhere in src: src's
// patch handles its kinds).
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
            UIEventListener.Get(_bgBox).onClick += OnMessageClick;
        }

        public override void UpdateItem(ChatInfo info, int index)
        {
            base.UpdateItem(info, index);
            _info = info;
            RefreshUI();
        }

        public void RefreshUI()
        {
            ParseMessageLabel();
        }

        public void OnMessageClick(GameObject go)
        {
        }

        public void ParseMessageLabel()
        {
        }
    }
}
