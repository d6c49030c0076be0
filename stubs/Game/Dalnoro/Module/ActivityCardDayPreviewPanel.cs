// Stand-in for the client's ActivityCardDayPreviewPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (src's patch replaces it whole).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityCardDayPreviewPanel : BasePanel
    {
        public override void Init(object obj = null, bool isResume = false)
        {
        }
    }
}
