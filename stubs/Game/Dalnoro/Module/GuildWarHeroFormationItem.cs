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
        // src calls it on the item as ClassPrivateTool's: the named public method with the given lineup.
        public void CallpublicMethod(string name, FightMirrorInfo mirrorInfo)
        {
            ClassPrivateTool.CallpublicMethod(this, name, mirrorInfo);
        }

        public void Init(FightMirrorInfo mirrorInfo)
        {
        }

        private object _iconSize;
    }
}
