// Stand-in for the client's UI component TeamArenaMyItem: kept to what the hot-fix uses.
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
