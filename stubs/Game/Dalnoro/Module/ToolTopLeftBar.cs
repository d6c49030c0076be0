// Stand-in for the client's top-left tool bar, which holds the top-right one: nothing is drawn.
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
