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

        // Shows the first notice waiting, if any.
        public override void Init(object obj = null, bool isResume = false)
        {
            if (MarqueeManager.texts.Count > 0)
            {
                ShowNext();
            }
        }

        // The notice has scrolled by: the next one shows, or the panel closes when none waits.
        private void OnTweenFinished()
        {
            ShowNext();
        }

        private void ShowNext()
        {
            if (MarqueeManager.texts.Count == 0)
            {
                UIManager.HideModule(gameObject.name);
                return;
            }
            _label.text = MarqueeManager.texts[0];
            MarqueeManager.texts.RemoveAt(0);
        }
    }
}
