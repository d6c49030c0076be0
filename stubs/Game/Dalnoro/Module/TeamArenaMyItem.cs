// Stand-in for the client's UI component TeamArenaMyItem: kept to what the hot-fix uses.
// Left empty: Awake (the prefab's parts; src's patch finds what it reads itself); OnIconClick (opens the player's info
// screen; src's patch reads nothing after it).
using System;
using System.Collections.Generic;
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
        }

        public Dalnoro.Defined.TeamArenaPlayerInfo info;

        private object _captainFlag;
    }
}
