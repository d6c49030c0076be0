// Stand-in for the client's UI component DiamondFundGroup: kept to what the hot-fix uses.
// Left empty: OnClickBuy (click handler).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DiamondFundGroup : MonoBehaviour
    {
        private long _lastClickTime;

        public void OnClickBuy(GameObject go)
        {
        }
    }
}
