// Stand-in for the client's GetWayPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.Defined;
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

        // Opened with { definition, ... }: in equipment mode when the definition is an equipment's.
        public override void Init(object obj = null, bool isResume = false)
        {
            object[] args = obj as object[];
            _isEquip = (args != null && args.Length > 0 ? args[0] : obj) is EquipDefinition;
        }
    }
}
