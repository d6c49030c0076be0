// Stand-in for the client's PetFightSettingPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class PetFightSettingPanel : BasePanel
    {
        private GameObject _closeButton;
        private Dalnoro.Module.PetSubPanel _petSubPanel;
        private PetFightSettingListSubPanel _petListPanel;
        private FightParam _fightParam;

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

        public void OnSaveButtonClick(GameObject go)
        {
        }

        private void UpdateFightPower()
        {
        }

        private void OnSaveSuccess(FightSettingInfo arg0)
        {
        }
    }
}
