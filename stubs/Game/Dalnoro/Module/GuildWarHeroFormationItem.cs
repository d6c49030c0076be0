// Stand-in for the client's UI component GuildWarHeroFormationItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Fight;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildWarHeroFormationItem : MonoBehaviour
    {
        public void CallpublicMethod(string p1, FightMirrorInfo p2)
        {
        }

        private object _iconSize;
    }
}
