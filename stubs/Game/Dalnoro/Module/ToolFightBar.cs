// Stand-in for the client's ToolFightBar: holds the fields the hot-fix reads.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolFightBar : MonoBehaviour
    {
        public void AdventureHandler_OnChooseLevelToAutoFight()
        { }
        public void Awake()
        { }
        public void Init()
        { }
        public void OnBossClick(GameObject go)
        { }
        public void OnDisable()
        { }
        public void OnEnable()
        { }
        public void RefreshBox()
        { }
        private void RefreshUI()
        { }
        private AdventureFightShow _adventureFightShow;
        private GameObject _bossButton;
        private ItemSelector _boxSelector;
        private UILabel _titleLabel;
    }
}
