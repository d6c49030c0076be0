// Stand-in for the client's ToolBarButtons: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init, OnNotifyClick (src's patches replace them whole).
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolBarButtons : MonoBehaviour
    {
        private GameObject _announcementButton;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init()
        {
        }

        public void OnNotifyClick(GameObject go)
        {
        }
    }
}
