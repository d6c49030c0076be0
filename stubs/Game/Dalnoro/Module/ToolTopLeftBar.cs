// Stand-in for the client's top-left tool bar, which holds the top-right one: nothing is drawn.
// Left empty: Awake, Init (setting up the bar's own buttons on screen; src's patches read only prefab parts after them).
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolTopLeftBar : MonoBehaviour
    {
        private ToolTopRightBar _topRightBar;

        private void Awake()
        {
        }

        private void Init(object obj)
        {
        }
    }
}
