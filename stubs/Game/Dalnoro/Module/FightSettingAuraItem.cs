// Stand-in for the client's UI component FightSettingAuraItem: kept to what the hot-fix uses.
// Left empty: GetNum (src's patch replaces it whole); RefreshUI (drawing of the auras).
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FightSettingAuraItem : MonoBehaviour
    {
        public void RefreshUI(List<Dalnoro.Defined.AuraDefinition> defList)
        {
        }

        public static List<Dalnoro.Defined.AuraDefinition> GetNum(List<Dalnoro.App.Property.HeroInfo> unitList)
        {
            return default;
        }
    }
}
