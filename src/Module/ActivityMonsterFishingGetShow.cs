/*
 * Shows a random catch result after a fishing hit, then closes itself and tells its owner. Init
 * takes either the kill or the reward show definition, picks one entry at random, and fills the
 * title, the description and a unit model from that entry. It closes after one second, or sooner
 * when the mask is clicked. Each close raises OnGetShowClose. Every Init, disable or destroy first
 * stops any pending auto-close, so at most one timer runs.
 */
using System;
using System.Collections;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityMonsterFishingGetShow : IGameHotFixItemInterface
    {
        /// <summary>
        /// Raised by OnMaskClick right after the object is deactivated, whether the close came from
        /// a click, the timer or an empty definition.
        /// </summary>
        public Action OnGetShowClose;
        private readonly Random _random = new Random();
        private UILabel _titleLabel;
        private UILabel _desLabel;
        private UIModelView _model;
        private UnityEngine.GameObject _mask;

        UnityEngine.Coroutine _coroutine;

        public override void Awake()
        {
            this._titleLabel = this.transform.Find("TitleLabel").GetComponent<UILabel>();
            this._desLabel = this.transform.Find("DesLabel").GetComponent<UILabel>();
            this._model = this.transform.Find("Model").AddComponent<UIModelView>();
            this._mask = this.transform.Find("Mask").gameObject;
        }

        /// <summary>
        /// isKill picks killShow over rewardShow. A null definition, or a GetMax of zero or less,
        /// closes the popup at once and starts no timer.
        /// </summary>
        public void Init(ActivityMonsterDefinition def,bool isKill)
        {
            StopCoroutineInvoke();
            ActivityMonsterShowDefinition showDef = null;
            if (isKill)
            {
                showDef = def.killShow;
            }
            else
            {
                showDef = def.rewardShow;
            }
            if(showDef != null)
            {
                int max = showDef.GetMax();
                if (max <= 0)
                {
                    this.OnMaskClick(this._mask);
                    return;
                }
                // The upper bound of Next is exclusive, so a max of 3 yields index 0, 1 or 2. That
                // one index is used for showTitle, showDes and show alike.
                int showIndex = this._random.Next(0, max);
                this._titleLabel.text = showDef.showTitle[showIndex];
                this._desLabel.text = showDef.showDes[showIndex];
                uint id = showDef.show[showIndex];
                UnitDefinition unitDef = UnitDefined.GetInstance().GetUnitDefinition(id);
                // When no unit matches the id, the labels are still updated but the model view is
                // left as it was.
                if (unitDef != null)
                {
                    this._model.InitNew(unitDef.id, unitDef.rank, 70f, (EquipDefinition)null, (SkinDefinition)null, "idle");
                }
            }
            else
            {
                this.OnMaskClick(this._mask);
                return;
            }
            // Stored so that a later Init or a disable can cancel this close before it fires.
            this._coroutine = Qingame.Utils.Tick.StartCoroutineInvoke(CoroutineInvoke());
        }

        private void StopCoroutineInvoke()
        {
            if (this._coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(this._coroutine);
                this._coroutine = null;
            }
        }

        private IEnumerator CoroutineInvoke()
        {
            yield return new UnityEngine.WaitForSeconds(1f);
            OnMaskClick(this._mask);
        }

        public override void OnDestory()
        {
            StopCoroutineInvoke();
        }

        public override void OnDisable()
        {
            StopCoroutineInvoke();
            UIEventListener.Get(this._mask).onClick -= OnMaskClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this._mask).onClick += OnMaskClick;
        }

        /// <summary>
        /// Shared by the mask click and the timer. The GameObject argument is not read.
        /// </summary>
        private void OnMaskClick(UnityEngine.GameObject go)
        {
            this.gameObject.SetActive(false);
            if (this.OnGetShowClose != null)
            {
                this.OnGetShowClose();
            }
        }

        public override void Start()
        {
        }
    }
}
