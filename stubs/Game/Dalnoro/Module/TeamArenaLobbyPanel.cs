// Stand-in for the client's TeamArenaLobbyPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TeamArenaLobbyPanel : BasePanel
    {
        public void OnRefreshClick(GameObject go)
        {
        }
    }
}
