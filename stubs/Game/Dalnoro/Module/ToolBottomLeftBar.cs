// Stand-in for the client's bottom-left tool bar: its button strip is filled on Awake; nothing is drawn.
// Left empty: CheckOnline (showing the online-time button); OnEnable, OnDisable (the client's own listeners; src's
// patches read only prefab parts after them); OnClickButtonBtn, OnloneTimeClick (src's patches replace them whole).
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolBottomLeftBar : MonoBehaviour
    {
        private ToolBarButtons _buttons;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        private void CheckOnline()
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
