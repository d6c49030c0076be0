// Stand-in for the client's UI component ActivityBarItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityBarItem : MonoBehaviour
    {
        public object def;

        public void Init(byte p1, object p2 = null, object p3 = null)
        {
        }
    }
}
