// Stand-in for the client's DuplicateDropPreviewPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnEnable, OnDisable (Unity messages).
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

        public void RefreshUI()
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
