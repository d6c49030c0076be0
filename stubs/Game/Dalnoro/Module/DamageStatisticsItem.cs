// Stand-in for the client's UI component DamageStatisticsItem: kept to what the hot-fix uses.
// Left empty: Init (drawing of the row).
using System;
using System.Collections.Generic;
using Dalnoro.App.Fight;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DamageStatisticsItem : MonoBehaviour
    {
        public void Init(FightUnitInfo heroInfo, FightPetInfo petInfo, long value, long max, long exValue)
        {
        }
    }
}
