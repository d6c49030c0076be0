// Stand-in for the client's chat bar: keeps the last chat it was told of; nothing is drawn.
using Dalnoro.App.Chat;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolChatBar : MonoBehaviour
    {
        public ChatInfo lastInfo;

        public void Init()
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }

        private void OnChatNewNoticy(ChatInfo info)
        {
            lastInfo = info;
        }

        private void OnChatClick(GameObject go)
        {
        }
    }
}
