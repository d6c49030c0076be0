/*
 * Shows one reward box on the grain activity's progress bar and picks one of three state objects
 * by whether its sub-entry is received, claimable or neither. A click acts on that same state. The
 * owning panel passes the definition and the shared data through Init, which must run before any
 * click or event handler, because all of them read _def and _data. While enabled, the item listens
 * to award, server-push and list-info events and redraws when one applies to it.
 */
using UnityEngine;

using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class ActivityGrainBoxItem : IGameHotFixItemInterface
    {
        private UILabel _stepLabel = null;
        private UILabel _stepLineLabel = null;
        private GameObject _clickButton = null;
        private GameObject _normalStageObj = null;
        private GameObject _complectStageObj = null;
        private GameObject _finishStageObj = null;

        /// <summary>
        /// Box definition from the panel: target is both the label text and the step at which the
        /// panel places the box, subId keys the received and claimable checks, itemId is compared
        /// with the planted item, and awardList feeds the preview.
        /// </summary>
        private ActivityGrainDefinition _def = null;
        private ActivityGrainData _data = null;

        public override void Awake()
        {
            _stepLabel = this.transform.Find("StepLabel").GetComponent<UILabel>();
            _stepLineLabel = this.transform.Find("StepLineLabel").GetComponent<UILabel>();
            _clickButton = this.transform.Find("ClickButton").gameObject;
            _normalStageObj = this.transform.Find("BoxState/NormalStage").gameObject;
            _complectStageObj = this.transform.Find("BoxState/ComplectStage").gameObject;
            _finishStageObj = this.transform.Find("BoxState/FinishStage").gameObject;
        }

        public override void OnEnable()
        {
            // OnDisable removes the same four handlers, so a pooled box that the panel hides stops
            // reacting until it is shown again.
            UIEventListener.Get(_clickButton).onClick += OnClickItem;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAward;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
        }
        public override void OnDisable()
        {
            UIEventListener.Get(_clickButton).onClick -= OnClickItem;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAward;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
        }

        public void Init(ActivityGrainDefinition def, ActivityGrainData data)
        {
            _def = def;
            _data = data;

            // The target is set only here and not in Refresh, so a box reused for another
            // definition shows the new threshold only after Init, for example 30.
            _stepLabel.text = _def.target.ToString();

            Refresh();
        }

        private void Refresh()
        {
            // Received is checked before claimable, so an entry that reports both is drawn as
            // finished. After any branch exactly one of the three objects is active.
            if (_data.IsReceived(_def.subId))
            {
                _finishStageObj.SetActive(true);
                _complectStageObj.SetActive(false);
                _normalStageObj.SetActive(false);
            }
            else if (_data.IsCanReceive(_def.subId))
            {
                _finishStageObj.SetActive(false);
                _complectStageObj.SetActive(true);
                _normalStageObj.SetActive(false);
            }
            else
            {
                _finishStageObj.SetActive(false);
                _complectStageObj.SetActive(false);
                _normalStageObj.SetActive(true);
            }
        }
        private void OnClickItem(GameObject go)
        {
            // A box for another item, or one clicked while nothing is planted (currentItem 0),
            // only shows a one second tip. The panel lists the next flower's boxes before
            // planting, so this case does occur.
            if (_data.currentItem == 0u || _data.currentItem != _def.itemId)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("种植后可预览奖励"), 1f);
            }
            else
            {
                if (_data.IsReceived(_def.subId))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("已领取"), 1f);
                }
                else if (_data.IsCanReceive(_def.subId))
                {
                    // A claimable box requests its award directly. The redraw comes later, when
                    // OnGetActivityAward reports this id and subId.
                    ActivityManager.ReqGetActivityAward(_def.id, _def.subId, null, 0);
                }
                else
                {
                    // A box that has not been reached opens the shared award preview with this
                    // definition's reward list.
                    AwardPreviewInfo previewInfo = new AwardPreviewInfo();
                    previewInfo.list = _def.awardList.list;
                    UIManager.ShowModule("AwardPreviewPanel", previewInfo);
                }
            }
        }
        private void OnGetActivityAward(uint id, uint subId, string type)
        {
            if (id == _def.id && subId == _def.subId)
            {
                Refresh();
            }
        }
        private void OnServicePushActivityChange(uint id, bool flag)
        {
            if (id == _def.id)
            {
                Refresh();
            }
        }
        /// <summary>
        /// List info carries no id, so every enabled box redraws on each list refresh.
        /// </summary>
        private void OnGetActivityListInfo()
        {
            Refresh();
        }

        public override void OnDestory(){ }
        public override void Start(){}
    }
}
