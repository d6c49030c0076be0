// Stand-in for the client's UI component TeamArenaMatchingItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TeamArenaMatchingItem : MonoBehaviour
    {
        public virtual void RefreshUI()
        {
        }

        private TeamArenaTeamInfo _info;
    }
}
