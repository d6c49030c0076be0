// Stand-in for the client's main tool bar: whether it shows the fight side; nothing is drawn.
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolBar : MonoBehaviour
    {
        public bool isShowFight;

        private void Awake()
        {
        }

        public void Init(object obj, bool isResume)
        {
        }

        public void OnSwitchBack(bool isShowFight)
        {
            this.isShowFight = isShowFight;
        }
    }
}
