// Stand-in for the client's UI component GuildWarHeroFormationItem: kept to what the hot-fix uses.
// Left empty: Init (drawing of the lineup's icons).
using System;
using System.Collections.Generic;
using Dalnoro.App.Fight;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildWarHeroFormationItem : MonoBehaviour
    {
        public void Init(FightMirrorInfo mirrorInfo)
        {
        }

        private object _iconSize;
    }
}
