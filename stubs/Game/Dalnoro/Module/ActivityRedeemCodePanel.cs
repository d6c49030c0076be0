// Stand-in for the client's ActivityRedeemCodePanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnButtonsClick (no src job reaches it: nothing in src opens this panel; src's patch only gates the click by the
// function's level).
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
