/*
 * Shows one task row of the grain activity: its description, its progress toward the pile-prize
 * target, and either a finished mark or a goto button. Init binds the definition, the optional
 * progress entry and the shared grain data. Refresh reads only those stored fields, so it reflects
 * changes made to the same progress object. While enabled the row redraws on matching award
 * claims, server pushes, target updates and any list refresh, and the goto click depends on the
 * planting state.
 */
using UnityEngine;

using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Quest;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class ActivityGrainTaskItem : IGameHotFixItemInterface
    {
        private ActivityPilePrizeDefinition _def = null;
        /// <summary>
        /// Null when no progress entry exists for this subId. Refresh then shows zero progress and
        /// hides both buttons.
        /// </summary>
        private PilePrizeInfo _questInfo = null;
        private ActivityGrainData _data = null;

        private UILabel _nameLabel = null;
        private GameObject _gotoBtn = null;
        private GameObject _finishBtn = null;
        private UILabel _stepLabel = null;

        public override void Awake()
        {
            _nameLabel = this.transform.Find("NameLabel").GetComponent<UILabel>();
            _gotoBtn = this.transform.Find("GotoButton").gameObject;
            _finishBtn = this.transform.Find("FinishButton").gameObject;
            _stepLabel = this.transform.Find("StepLabel").GetComponent<UILabel>();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_gotoBtn).onClick += OnClickGoto;
            ActivityManager.OnGetActivityAwardEvent += OnActivityChange;
            ActivityManager.OnServicePushActivityChange += OnActivityDataChange;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
        }
        public override void OnDisable()
        {
            UIEventListener.Get(_gotoBtn).onClick -= OnClickGoto;
            ActivityManager.OnGetActivityAwardEvent -= OnActivityChange;
            ActivityManager.OnServicePushActivityChange -= OnActivityDataChange;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
        }

        public void Init(PilePrizeInfo info, ActivityPilePrizeDefinition def, ActivityGrainData data)
        {
            _def = def;
            _questInfo = info;
            _data = data;

            Refresh();
        }

        private void Refresh()
        {
            _nameLabel.text = _def.des;
            if (_questInfo == null)
            {
                _stepLabel.text = "0/" + _def.stepMax.ToString();
                _gotoBtn.SetActive(false);
                _finishBtn.SetActive(false);
            }
            else
            {
                // With progress 3 and needStep 5 the label reads 3/5, the finish object is hidden,
                // and goto appears only if tran is nonzero. Once IsStepComplete holds, only the
                // finish object shows.
                _stepLabel.text = _questInfo.CurrentStep.ToString() + "/" + _questInfo.needStep.ToString();
                _finishBtn.SetActive(_questInfo.IsStepComplete);
                _gotoBtn.SetActive(!_questInfo.IsStepComplete && _def.tran != 0u);
            }
        }
        private void OnClickGoto(GameObject go)
        {
            // Goto does not navigate while planting is possible, or once step has reached stepMax.
            // Both cases show a one second tip instead.
            if (_data.IsCanPlant())
            {
                UIManager.ShowFloatTips("请先种植花朵！", 1f);
            }
            else if (_data.step >= _data.stepMax)
            {
                UIManager.ShowFloatTips("请领取宝箱并种植新花朵！", 1f);
            }
            else
            {
                // tran is the jump target passed to PanelGoToUtil. Zero gives no jump, which
                // matches the goto button being hidden in Refresh.
                if (_def.tran > 0u)
                {
                    PanelGoToUtil.GoTo(_def.tran, null);
                }
            }
        }

        private void OnActivityChange(uint id, uint subId, string type)
        {
            if (id == _def.id && subId == _def.subId)
            {
                Refresh();
            }
        }
        private void OnActivityDataChange(uint id, bool flag)
        {
            if (id == _def.id)
            {
                Refresh();
            }
        }
        private void OnTargetUpdate(PilePrizeInfo info)
        {
            // Matched by id and subId rather than by reference. Refresh still reads the stored
            // _questInfo, so the row changes only if that stored object has been updated.
            if (_def.id == info.Id && _def.subId == info.subId)
            {
                Refresh();
            }
        }
        private void OnGetActivityListInfo()
        {
            Refresh();
        }

        public override void OnDestory(){}
        public override void Start(){}
    }
}
