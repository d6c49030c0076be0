// Stand-in for the client's UI component ToolActivityBar: kept to what the hot-fix uses.
// Left empty: Init, RefreshButton (drawing: the bar's activity buttons on screen; src's patches read nothing they set).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ToolActivityBar : MonoBehaviour
    {
        public virtual void Init(bool isShow)
        {
        }

        public virtual void RefreshButton(bool isShow)
        {
        }
    }
}
