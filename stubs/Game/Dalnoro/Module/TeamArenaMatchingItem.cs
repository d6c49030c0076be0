// Stand-in for the client's UI component TeamArenaMatchingItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (drawing the team; src's patch reads _info, which its list sets).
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
