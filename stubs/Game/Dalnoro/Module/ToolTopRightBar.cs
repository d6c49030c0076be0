// Stand-in for the client's top-right tool bar: whether it shows the fight side; nothing is drawn.
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolTopRightBar : MonoBehaviour
    {
        public bool isFight;

        public void Init(object obj, bool isFight)
        {
            this.isFight = isFight;
        }
    }
}
