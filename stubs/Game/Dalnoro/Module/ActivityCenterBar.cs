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

        // The category the bar stands for; its red dot's notify type (p2) is only drawn.
        public void Init(CenterType p1, int p2)
        {
            centerType = p1;
        }
    }
}
