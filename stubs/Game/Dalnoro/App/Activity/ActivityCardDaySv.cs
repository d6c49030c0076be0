// Stand-in for the client's UI component ActivityCardDaySv: kept to what the hot-fix uses.
// Left empty: ConfigScrollView (layout on screen).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityCardDaySv : MonoBehaviour
    {
        public List<object> datasList;
        public uint itemPrefab;

        public void ConfigScrollView(object p1, object p2, float p3, float p4, float p5, int p6, bool p7)
        {
        }

        public void Init(List<ActivityCardDayIconInfo> p1)
        {
            datasList = p1 == null ? new List<object>() : p1.ConvertAll(p => (object)p);
        }
    }
}
