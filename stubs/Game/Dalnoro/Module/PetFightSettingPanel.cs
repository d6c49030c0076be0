// Stand-in for the client's PetFightSettingPanel: a hot-fix style panel (the hot-fix reaches its transform through IGameHotFixItemInterface); its parts are filled on Awake and its patched methods have plain bodies.
// OnSaveSuccess closes the panel, as src's own save does.
// Left empty: Init, OnSaveButtonClick (src's patches replace them whole); OnEnable, OnDisable (the client's own event
// wiring; src reads nothing they set); UpdateFightPower (drawing the power label).
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class PetFightSettingPanel : IGameHotFixPanelInterface
    {
        private GameObject _closeButton;
        private Dalnoro.Module.PetSubPanel _petSubPanel;
        private PetFightSettingListSubPanel _petListPanel;
        private FightParam _fightParam;

        public override void Awake()
        {
            if (transform != null)
            {
                ViewParts.Fill(this, transform);
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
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
            OnClose(null);
            UIManager.HideModule("PetFightSettingPanel", true);
        }
    }
}
