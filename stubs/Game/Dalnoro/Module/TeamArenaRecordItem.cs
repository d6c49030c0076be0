// Stand-in for the client's UI component TeamArenaRecordItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (drawing the record; src's patch reads Info, which its list sets).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TeamArenaRecordItem : MonoBehaviour
    {
        public virtual void RefreshUI()
        {
        }

        public Dalnoro.Defined.TeamArenaPlayerInfo Info;
    }
}
