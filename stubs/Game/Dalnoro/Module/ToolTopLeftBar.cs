// Stand-in for the client's top-left tool bar, a part of ToolBar (which sets it up in its Init): nothing is drawn.
// Left empty: Awake, Init (setting up the bar's own buttons on screen; src's patches read only prefab parts after them).
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolTopLeftBar : MonoBehaviour
    {
        private void Awake()
        {
        }

        public void Init(object obj)
        {
        }
    }
}
