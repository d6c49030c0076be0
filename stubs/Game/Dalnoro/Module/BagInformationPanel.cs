// Stand-in for the client's BagInformationPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class BagInformationPanel : BasePanel
    {
        private UIGrid _grid;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            base.Init(obj, isResume);
        }

        public override void OnClose(GameObject go = null)
        {
            base.OnClose(go);
        }
    }
}
