// Stand-in for the client's UI component ActivityCenterBar: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Enums;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityCenterBar : MonoBehaviour
    {
        public Enums.CenterType centerType;
        public bool selected;

        public int notifyType;

        // The category the bar stands for, and its red dot's notify type.
        public void Init(CenterType p1, int p2)
        {
            centerType = p1;
            notifyType = p2;
        }
    }
}
