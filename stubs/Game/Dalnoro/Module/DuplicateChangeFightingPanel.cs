// Stand-in for the client's DuplicateChangeFightingPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: RefreshUI (drawing); OnEnable, OnDisable (Unity messages).
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DuplicateChangeFightingPanel : DuplicateDropPreviewBasePanel
    {
        private DuplicateFixDropList _fixDropList;
        private LevelDefinition _def;
        private List<IconLabel> _iconLabels;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void OnDisable()
        {
        }

        public void RefreshUI()
        {
        }

        public void OnEnable()
        {
        }
    }
}
