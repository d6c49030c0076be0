// Stand-in for the client's VipLevelUpPopupPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (drawing the new VIP level; src's patch reads only prefab parts after it).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class VipLevelUpPopupPanel : BaseAdaptiveMaskPanel
    {
        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }
    }
}
