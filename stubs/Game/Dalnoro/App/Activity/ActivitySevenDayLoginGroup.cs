// Stand-in for the client's UI component ActivitySevenDayLoginGroup: kept to what the hot-fix uses.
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
