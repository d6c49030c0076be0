// Stand-in for the client's private-chat view: the conversation selected and its item prefabs.
using UnityEngine;

namespace Dalnoro.App.Chat
{
    public class PrivateChatGroup : MonoBehaviour
    {
        public PrivateChatInfo selectInfo;
        public GameObject PrivateChatUserItem;
        public GameObject ChatNewsItem;
    }
}
