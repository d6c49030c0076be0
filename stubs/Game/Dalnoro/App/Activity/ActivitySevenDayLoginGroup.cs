// Stand-in for the client's UI component ActivitySevenDayLoginGroup: kept to what the hot-fix uses.
// Left empty: Init, Awake, OnDisable (drawing: the seven days' list on screen; src's patches read only the activity and the
// group's own children after them).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivitySevenDayLoginGroup : MonoBehaviour
    {
        public virtual void Init(ActivityInfo info)
        {
        }

        public virtual void Awake()
        {
        }

        public virtual void OnDisable()
        {
        }
    }
}
