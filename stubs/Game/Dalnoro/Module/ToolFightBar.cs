// Stand-in for the client's ToolFightBar: the idle-fight bar, the fight side's part of ToolBar (src's "Centre/Fight"), which sets
// it up each time it shows; its parts are filled on Awake and it shows the level being fought. Its boss button enters the
// boss fight of the level being fought, or of the next one once that is passed.
// Left empty: RefreshBox (the patch replaces it and does not call it); RefreshEffecty (the effect's drawing).
using Dalnoro.App.Duplicate;
using Dalnoro.Defined;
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
            UIEventListener.Get(_bossButton).onClick += OnBossClick;
        }

        public void Init()
        {
            RefreshUI();
        }

        public void OnBossClick(GameObject go)
        {
            AdventureHandler handler = DuplicateManager.adventureHandler;
            LevelDefinition level = handler.GetCurrentFightingDefinition();
            if (handler.GetLevelIsPass(level.sectionId, level.difficulty, level.id))
            {
                level = handler.GetNextLevel(level);
            }
            handler.EnterAdventure(level, false);
        }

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

        public void RefreshEffecty(float previewTime)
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
