// Stand-in for the client's ActivityRedeemCodePanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnButtonsClick (click handler).
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityRedeemCodePanel : PlayerSettingPanel
    {
        public void OnButtonsClick(GameObject go)
        {
        }
    }
}
