// Stand-in for the client's UI component DiamondFundGroup: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DiamondFundGroup : MonoBehaviour
    {
        private object _lastClickTime;
    }
}
