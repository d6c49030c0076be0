// Stand-in for the client's UI component ServerInfoItem: kept to what the hot-fix uses.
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
        }

        public Dalnoro.App.Login.ServerInfo serverInfo;
    }
}
