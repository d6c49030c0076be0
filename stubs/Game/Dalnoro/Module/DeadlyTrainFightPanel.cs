// Stand-in for the client's DeadlyTrainFightPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.DeadlyTrain;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DeadlyTrainFightPanel : BasePanel
    {
        private UILabel _title;
        private UIModelView _enemyModel;
        private UIPanel _enemyUIPanel;
        private UILabel _enemylevel;
        private UILabel _enemyNum;
        private Mount.ToggleButton _fightToggle;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void DispatchGetDropItem(DeadlyTrainBusinessInfo currentDrop)
        {
        }

        public void OnConfirm(object obj)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void RefreshStage()
        {
        }

        public void SetBtnState()
        {
        }

        private void AddRedPoint(object arg0)
        {
        }

        private void RefreshDrug(object arg0)
        {
        }

        private void RefreshShowTable(bool arg0)
        {
        }

        private void OnBackConfirm(object arg0)
        {
        }

        private void OnBackCanel(object arg0)
        {
        }
    }
}
