// Stand-in for the client's TeamArenaLobbyPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// The refresh click asks for the lobby's teams again ("teamArena.lobby" is the stand-in's own command: src names none).
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TeamArenaLobbyPanel : BasePanel
    {
        public const string RefreshCommand = "teamArena.lobby";

        public void OnRefreshClick(GameObject go)
        {
            SocketConnection.SendAsync(RefreshCommand, null);
        }
    }
}
