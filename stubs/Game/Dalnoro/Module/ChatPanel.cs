// Stand-in for the client's ChatPanel: a UI panel; its parts are filled on Awake, which makes its channel tabs (CreateChatTabs) and
// wires its send button (_sendButton) to OnSendButtonClick; its patched methods have plain bodies.
// Left empty: CreateChatTabs, OnSendButtonClick, Start (src's patches replace them whole); Init (drawing); OnEnable, OnDisable (Unity messages).
using Dalnoro.App.Chat;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ChatPanel : BasePanel
    {
        private TabBar _tabBar;
        private UIInput _input;
        private UISprite _sendButton;
        private GameObject _inputContainer;
        private UISprite _countenanceButton;
        private AudioRecordButton _recordButton;
        private GameObject _tabView;
        private GameObject _itemNewsObject;
        private List<ChatListScrollView> _scrollList;
        private PrefabMount _prefabMount;

        public void Awake()
        {
            ViewParts.Fill(this);
            CreateChatTabs();
            UIEventListener.Get(_sendButton.gameObject).onClick += OnSendButtonClick;
        }

        public void CreateChatTabs()
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        // The channel of the tab chosen becomes the chat's channel.
        public void OnSelectIndexChanged(int index)
        {
            ChatTab tab = _tabBar.SelectItem as ChatTab;
            if (tab != null)
            {
                ChatManager.ChangeChannel(tab.type);
            }
        }

        public void OnSendButtonClick(GameObject go)
        {
        }

        public void Start()
        {
        }

        // The place among the tab bar's tabs of the tab of a chat type; -1 if none is.
        private int GetChatTypeIndex(ChatType type)
        {
            if (_tabBar == null || _tabBar.items == null)
            {
                return -1;
            }
            return _tabBar.items.FindIndex(item => item is ChatTab && (uint)((ChatTab)item).type == (uint)type);
        }
    }
}
