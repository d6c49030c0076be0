// Stand-in for the client's DeadlyTrainFightPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// The retreat (OnBackConfirm) sends a command of the stand-in's own name, deadlyTrain.back: src names none.
// While shown, a fight's settlement (DeadlyTrainManager.OnChapterSettlement) hands the manager's current drop to
// DispatchGetDropItem.
// Left empty: RefreshStage, SetBtnState (src's patches replace them whole); DispatchGetDropItem (shows the drop on screen);
// OnConfirm (closes the drop's alert: no src job reads what it does); AddRedPoint, RefreshDrug, RefreshShowTable (drawing);
// OnBackCanel (the retreat declined: nothing to do).
using Qingame.Sproto;
using Dalnoro.App.Net;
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
            DeadlyTrainManager.OnChapterSettlement -= OnSettlement;
        }

        public void OnEnable()
        {
            DeadlyTrainManager.OnChapterSettlement += OnSettlement;
        }

        private void OnSettlement()
        {
            DispatchGetDropItem(DeadlyTrainManager.currentDrop as DeadlyTrainBusinessInfo);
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

        // The retreat confirmed: the back fight of the level, once per run (the manager's own flags, which src's patch of
        // its answer reads); the answer goes to the manager's last-fight answer.
        private void OnBackConfirm(object arg0)
        {
            typeof(DeadlyTrainManager).SetStaticNoPublicField("_isBack", true);
            typeof(DeadlyTrainManager).SetStaticNoPublicField("isUsedBack", true);
            SocketConnection.SendAsync(BackCommand, new SpTable("Id", DeadlyTrainManager.levelId), DeadlyTrainManager.OnLastFightRes);
        }

        // The retreat request's command name on the connection (the stand-in's own: src names none).
        public const string BackCommand = "deadlyTrain.back";

        private void OnBackCanel(object arg0)
        {
        }
    }
}
