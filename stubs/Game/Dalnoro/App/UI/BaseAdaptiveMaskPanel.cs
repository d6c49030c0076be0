// Stand-in for the client's BaseAdaptiveMaskPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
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
