// Stand-in for the client's UI component BattleAuraItem: kept to what the hot-fix uses.
// Left empty: Init (drawing of the aura icons and their tips, which src's patch takes off).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class BattleAuraItem : MonoBehaviour
    {
        public virtual void Init(List<AuraDefinition> defList, List<HeroInfo> hList)
        {
        }
    }
}
