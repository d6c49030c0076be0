// Stand-in for the client's UI component EquipRankUpCostItem: kept to what the hot-fix uses.
// Left empty: Clear (drawing).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class EquipRankUpCostItem : MonoBehaviour
    {
        public void Clear()
        {
        }
    }
}
