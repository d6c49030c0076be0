// Stand-in for the client's DuplicateDropPreviewPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnEnable, OnDisable (Unity messages); OnGetClick (src's patch replaces it whole).
using Dalnoro.App.Duplicate;
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DuplicateDropPreviewPanel : DuplicateDropPreviewBasePanel
    {
        private DuplicateHasGotDropList _hasGotDropList;
        private LevelDefinition _def;
        private List<IconLabel> _iconLabels;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void OnGetClick(GameObject go)
        {
        }

        // Opened, it shows the preview.
        public override void Init(object obj = null, bool isResume = false)
        {
            RefreshUI();
        }

        // The preview is of the level being fought.
        public void RefreshUI()
        {
            _def = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }
    }
}
