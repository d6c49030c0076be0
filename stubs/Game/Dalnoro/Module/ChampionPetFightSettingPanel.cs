// Stand-in for the client's ChampionPetFightSettingPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Pet;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ChampionPetFightSettingPanel : BasePanel
    {
        private UIDynamicLoader _bgLoader;
        private ChampionPetSubPanel _petSubPanel;
        private GameObject _noGrownPetRemind;
        private ChampionPetFightSettingListSubPanel _petListPanel;
        private GameObject _saveButton;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        private void UpdateFightPower()
        {
        }

        private void OnSaveButtonClick()
        {
        }

        private void OnSaveSuccess(FightSettingInfo arg0)
        {
        }

        private void PetListPanel_OnItemSelect(PetInfo arg0)
        {
        }

        private bool PetListPanel_OnItemSelecting(PetInfo arg0, bool arg1)
        {
            return default;
        }

        private void PetSubPanel_OnDragModelOut(PetPositionItem arg0)
        {
        }

        private int OnDragReplacing(object arg0, object arg1)
        {
            return default;
        }
    }
}
