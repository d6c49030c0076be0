// Stand-in for the client's UI component TeamArenaMyItem: kept to what the hot-fix uses.
// The icon click asks for its player's profile and opens it.
// Left empty: Awake (the prefab's parts; src's patch finds what it reads itself).
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TeamArenaMyItem : MonoBehaviour
    {
        public virtual void Awake()
        {
        }

        public virtual void OnIconClick(GameObject go)
        {
            if (info != null)
            {
                UserManager.RequestUserInfo((uint)info.userId, false, user => UIManager.ShowModule("UserOtherInfoPanel", user));
            }
        }

        public Dalnoro.Defined.TeamArenaPlayerInfo info;

        private object _captainFlag;
    }
}
