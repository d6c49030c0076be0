// Stand-in for the client's ChatListScrollView: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: AddChatInfo (drawing of the message's row); CheckNeedToScrollToBottom (layout on screen).
using System.Collections.Generic;
using System;
using Dalnoro.App.Chat;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ChatListScrollView : LoopScrollView<ChatNewsShow, ChatInfo>
    {
        private UIScrollView _scrollPanel;
        private List<ChatInfo> _newsRecordList;
        private DateTime _showTime;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void AddChatInfo(ChatInfo info)
        {
        }

        public void CheckNeedToScrollToBottom(bool isBottom)
        {
        }

        public ChatType type;

        public void ShowNewsList(List<ChatInfo> list)
        {
            Init(list);
        }
    }
}
