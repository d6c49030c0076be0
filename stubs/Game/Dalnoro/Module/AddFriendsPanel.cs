// Stand-in for the client's AddFriendsPanel: a UI panel; its parts are filled on Awake. The refresh click asks the server for
// another list of players to add; src names no command for it, so the request is sent as "AddFriendsRefresh", a name of the
// stand-in's own.
// Left empty: OnEnable, OnDisable (the client's own event hooks: src's patch reads nothing they set).
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Qingame.Sproto;
using UnityEngine;

namespace Dalnoro.Module
{
    public class AddFriendsPanel : BasePanel
    {
        public const string RefreshCommand = "AddFriendsRefresh";

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnRefreshClick(GameObject go)
        {
            SocketConnection.SendDiscRetry(RefreshCommand, new SpTable());
        }
    }
}
