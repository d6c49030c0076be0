// Stand-in for the client's ToolFightBar: the idle-fight bar, the fight side's part of ToolBar (src's "Centre/Fight"), which sets
// it up each time it shows; its parts are filled on Awake and it shows the level being fought.
// Left empty: OnBossClick (click handler), RefreshBox (the patch replaces it and does not call it).
using Dalnoro.App.Duplicate;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolFightBar : MonoBehaviour
    {
        public void AdventureHandler_OnChooseLevelToAutoFight()
        {
            RefreshUI();
        }

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init()
        {
            RefreshUI();
        }

        public void OnBossClick(GameObject go)
        { }

        public void OnDisable()
        {
            DuplicateManager.adventureHandler.OnChooseLevelToAutoFight -= AdventureHandler_OnChooseLevelToAutoFight;
        }

        public void OnEnable()
        {
            DuplicateManager.adventureHandler.OnChooseLevelToAutoFight += AdventureHandler_OnChooseLevelToAutoFight;
        }

        public void RefreshBox()
        { }

        // The title names the section of the level being fought.
        private void RefreshUI()
        {
            _titleLabel.text = DuplicateManager.adventureHandler.GetCurrentFightingDefinition().sectionName;
        }

        private AdventureFightShow _adventureFightShow;
        private GameObject _bossButton;
        private ItemSelector _boxSelector;
        private UILabel _titleLabel;
    }
}
