// Stand-in for the client's ActivitySupplyButton: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnClickItem (src's patch replaces it whole); Init (no src job reaches it: src builds the supply button's state itself in HotToolActivityButtons).
using System;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivitySupplyButton : MonoBehaviour
    {
        public void OnClickItem(GameObject go)
        {
        }

        public event Action OnActivityClearEvent;

        // Shows the button for the current supply activities; nothing is drawn.
        public void Init()
        {
        }
    }
}
