// Stand-in for the client's BaseAdaptiveMaskPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: BaseAwake (the panel's mask, tween and sorting set-up: drawing).
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class BaseAdaptiveMaskPanel : BasePanel
    {
        private void BaseAwake()
        {
        }

        public float maskAlpha = 0.5f;
        public bool maskClickClose = true;
        public int maskDepth;
        public bool maskEnabled = true;
    }
}
