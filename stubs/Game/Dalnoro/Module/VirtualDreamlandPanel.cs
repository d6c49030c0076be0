// Stand-in for the client's VirtualDreamlandPanel: a dialog panel (DialogPanel) for the dreamland entry; its patched methods have plain bodies.
using UnityEngine;

namespace Dalnoro.Module
{
    public class VirtualDreamlandPanel : DialogPanel
    {
        public new void Awake()
        {
            base.Awake();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            base.Init(obj, isResume);
        }

        public new void OnDisable()
        {
            base.OnDisable();
        }

        public new void OnEnable()
        {
            base.OnEnable();
        }
    }
}
