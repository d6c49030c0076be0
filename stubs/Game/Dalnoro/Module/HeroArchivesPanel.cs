// Stand-in for the client's HeroArchivesPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnEnable, OnDisable (Unity messages).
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
