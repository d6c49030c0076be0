// Stand-in for the client's AddFriendsPanel: a UI panel. Its refresh button (RefreshBtn, src's path) asks the server for
// another list of players to add; src names no command for it, so the request is sent as "friends.refresh", a name of
// the stand-in's own. Its accept-all button (AcceptAllBtn, the stand-in's own name) accepts every player who asked to be
// friends.
// Left empty: OnEnable, OnDisable (the client's own event hooks: src's patch reads nothing they set).
using System.Collections.Generic;
using Dalnoro.App.Friends;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Qingame.Sproto;
using UnityEngine;

namespace Dalnoro.Module
{
    public class AddFriendsPanel : BasePanel
    {
        public const string RefreshCommand = "friends.refresh";

        private void Awake()
        {
            UIEventListener.Get(transform.Find("RefreshBtn").gameObject).onClick += OnRefreshClick;
            UIEventListener.Get(transform.Find("AcceptAllBtn").gameObject).onClick +=
                go => FriendsManager.ReqOneKeyAcceptFriends(new List<uint>(FriendsManager.applyList), true);
        }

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
