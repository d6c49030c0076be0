// Stand-in for the client's bottom-left tool bar: its button strip, the strip's button and the online-time bar are filled on Awake;
// OnEnable wires the strip's button (_buttonBtn: OnClickButtonBtn) and the online-time bar (_onlineTimeBar: OnloneTimeClick), the
// stand-in's own names as src names none; OnDisable takes them off; nothing is drawn.
// Left empty: CheckOnline (showing the online-time button); OnClickButtonBtn, OnloneTimeClick (src's patches replace them whole).
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolBottomLeftBar : MonoBehaviour
    {
        private ToolBarButtons _buttons;
        private GameObject _buttonBtn;
        private OnlineTimeBar _onlineTimeBar;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        private void CheckOnline()
        {
        }

        public void OnEnable()
        {
            UIEventListener.Get(_buttonBtn).onClick += OnClickButtonBtn;
            UIEventListener.Get(_onlineTimeBar.gameObject).onClick += OnloneTimeClick;
        }

        public void OnDisable()
        {
            UIEventListener.Get(_buttonBtn).onClick -= OnClickButtonBtn;
            UIEventListener.Get(_onlineTimeBar.gameObject).onClick -= OnloneTimeClick;
        }

        public void OnClickButtonBtn(GameObject go)
        {
        }

        private void OnloneTimeClick(GameObject go)
        {
        }
    }
}
