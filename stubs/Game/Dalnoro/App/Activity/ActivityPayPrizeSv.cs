// Stand-in for the client's UI component ActivityPayPrizeSv: kept to what the hot-fix uses.
// Left empty: ConfigScrollView (layout on screen).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityPayPrizeSv : MonoBehaviour
    {
        public void ConfigScrollView(object p1, object p2, int p3, int p4, int p5, int p6, bool p7)
        {
        }
    }
}
