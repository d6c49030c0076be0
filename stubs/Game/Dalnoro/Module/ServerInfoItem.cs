// Stand-in for the client's UI component ServerInfoItem: kept to what the hot-fix uses. Init keeps the server it shows.
using System;
using System.Collections.Generic;
using Dalnoro.App.Login;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ServerInfoItem : MonoBehaviour
    {
        public virtual void Init(ServerInfo serverInfo)
        {
            this.serverInfo = serverInfo;
        }

        public Dalnoro.App.Login.ServerInfo serverInfo;
    }
}
