// Stand-in for the client's UI component MonthCardGroup: kept to what the hot-fix uses.
// Left empty: OnClickBuy (purchase: the stand-ins answer unpaid, so no card is bought).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class MonthCardGroup : MonoBehaviour
    {
        public virtual void OnClickBuy(GameObject go)
        {
        }

        private object _lastTime;
    }
}
