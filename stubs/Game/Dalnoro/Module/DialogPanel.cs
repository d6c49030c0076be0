// Stand-in for the client's DialogPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init, OnDestroy, OnEnable, OnDisable (src's patches replace them whole).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DialogPanel : BaseAdaptiveMaskPanel
    {
        public void Awake()
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public override void OnClose(GameObject gameObject = null)
        {
            base.OnClose(gameObject);
        }

        public void OnDestroy()
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }
    }
}
