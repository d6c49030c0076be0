// Stand-in for the client's GetWayPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GetWayPanel : BasePanel
    {
        private bool _isEquip;
        private UILabel _panelNameLabel;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }
    }
}
