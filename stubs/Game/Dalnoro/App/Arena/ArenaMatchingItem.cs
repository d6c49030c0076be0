// Stand-in for the client's UI component ArenaMatchingItem: kept to what the hot-fix uses.
// Left empty: OnUserInfoResult (src's patches replace them and do not call them); Init (drawing; src's patches call the original and read nothing it sets).
using System;
using System.Collections.Generic;
using Dalnoro.App.User;
using UnityEngine;

namespace Dalnoro.App.Arena
{
    public class ArenaMatchingItem : MonoBehaviour
    {
        public virtual void OnUserInfoResult(UserInfo obj)
        {
        }

        public virtual void Init(ArenaPlayerInfo info, byte type)
        {
        }

        private object _arenaType;

        private ArenaPlayerInfo _info;
    }
}
