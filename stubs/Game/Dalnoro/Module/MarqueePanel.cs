// Stand-in for the client's MarqueePanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class MarqueePanel : BasePanel
    {
        private UILabel _label;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        private void OnTweenFinished()
        {
        }
    }
}
