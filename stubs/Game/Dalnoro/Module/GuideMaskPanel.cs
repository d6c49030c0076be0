// Stand-in for the client's GuideMaskPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (drawing of the mask); OnDisable (Unity messages); OnMaskClick (the mask only holds back the click).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuideMaskPanel : BasePanel
    {
        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnDisable()
        {
        }

        public void OnMaskClick(GameObject go)
        {
        }
    }
}
