// Stand-in for the client's HeroArchivesPanel: a UI panel; its parts are filled on Awake, Init keeps the hero it is opened with, and its patched methods have plain bodies.
// Left empty: Refresh (drawing: the hero's archive page; src's patch sets what it shows after it); OnEnable, OnDisable (the client's
// own listeners of its view; src's patch adds its own and reads nothing they set).
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroArchivesPanel : BasePanel
    {
        private UnitDefinition _unitDef;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        // Opened with { the hero's unit definition, its degree level }.
        public override void Init(object obj = null, bool isResume = false)
        {
            object[] args = obj as object[];
            _unitDef = (args != null && args.Length > 0 ? args[0] : obj) as UnitDefinition;
            Refresh();
        }

        private void Refresh()
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }
    }
}
