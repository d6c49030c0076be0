// Stand-in for the client's ChampionPetFightSettingPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (src's patch replaces it whole); OnEnable, OnDisable (Unity messages); UpdateFightPower (drawing of the fight power); OnSaveButtonClick, OnSaveSuccess (the pets chosen stay in championHandler.tempPetInfo: no src job reads what these do); PetListPanel_OnItemSelect, PetListPanel_OnItemSelecting, PetSubPanel_OnDragModelOut, OnDragReplacing (raised only by the client's pet list and model drag, which do nothing here: no src job reaches them).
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
