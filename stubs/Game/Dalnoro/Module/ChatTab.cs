// Stand-in for the client's ChatTab: a chat channel's tab button, made over the button's GameObject.
using Dalnoro.App.UI;
using Dalnoro.Enums;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ChatTab : TabBar.TabButton
    {
        public ChatType type;

        public ChatTab(GameObject go)
        {
            target = go;
        }
    }
}
