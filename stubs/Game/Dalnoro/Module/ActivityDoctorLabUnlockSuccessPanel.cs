// Stand-in for the client's ActivityDoctorLabUnlockSuccessPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (drawing of the unlock result's texts and rewards: src's patch reads only its argument).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityDoctorLabUnlockSuccessPanel : BasePanel
    {
        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public override void OnClose(GameObject button = null)
        {
            base.OnClose(button);
        }
    }
}
