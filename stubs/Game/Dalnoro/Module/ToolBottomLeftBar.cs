// Stand-in for the client's bottom-left tool bar: nothing is drawn.
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolBottomLeftBar : MonoBehaviour
    {
        private void Awake()
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }

        public void OnClickButtonBtn(GameObject go)
        {
        }

        private void OnloneTimeClick(GameObject go)
        {
        }
    }
}
