// Stand-in for the client's private conversation: the other player and the messages exchanged.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Chat
{
    public class PrivateChatInfo
    {
        public uint userId;
        public string nickname;
        public bool isGetInfo;
        public DateTime cdTime;
        public List<ChatInfo> chatList = new List<ChatInfo>();
    }
}
