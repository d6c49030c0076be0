// Stand-in for the client's CutTheScreenPanelOpenParam: a UI part that keeps what it is given; drawing does nothing.
using System;
using UnityEngine;

namespace Dalnoro.Module
{
    public class CutTheScreenPanelOpenParam : MonoBehaviour
    {
        public Action OpenPanel;
        public string[] hidePanels;
    }
}
