/*
 * Shows one task row and handles that row's claim and go-to buttons. Awake caches the controls
 * under the "Tween" child. Init reads the task info that the group stored under "info", and
 * RefreshUI draws progress, texts and the button state from it. While enabled, the row listens for
 * award replies, pushed activity changes and target updates, and redraws only when an event
 * matches its own task. PlayStartTween staggers each row's entry animation by its data index.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityNewDoctorLabTaskItem : IGameHotFixLoopItemInterface
    {
        private UILabel _numLabel;
        private UILabel _titleLabel;
        private UILabel _desLabel;
        private UILabel _expLabel;
        private GameObject _rewardBtn;
        private GameObject _gotoBtn;
        private GameObject _finishObj;
        private TweenPosition _tween;
        private ActivityDoctorLabTaskItemInfo _itemInfo;

        public override void Awake()
        {
            var trans = gameObject.transform;
            _tween = trans.Find("Tween").GetComponent<TweenPosition>();
            // The tween stays off until PlayStartTween starts it.
            _tween.enabled = false;

            _titleLabel = _tween.transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = _tween.transform.Find("DesLabel").GetComponent<UILabel>();
            _expLabel = _tween.transform.Find("ExpLabel").GetComponent<UILabel>();
            _rewardBtn = _tween.transform.Find("AwardButton").gameObject;
            _gotoBtn = _tween.transform.Find("GoToButton").gameObject;
            _finishObj = _tween.transform.Find("Completed").gameObject;
            _numLabel = _tween.transform.Find("NumLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            var info = obj as HotfixCurrencyLoopBaseInfo;
            // Cleared first so a recycled row without an "info" entry draws nothing, because
            // RefreshUI returns early on null.
            _itemInfo = null;
            object elem;
            if(info.hotfixExtendedDict != null && info.hotfixExtendedDict.TryGetValue("info" , out elem))
            {
                _itemInfo = elem as ActivityDoctorLabTaskItemInfo;
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(_rewardBtn).onClick -= OnClickReward;
            UIEventListener.Get(_gotoBtn).onClick -= OnClickGoto;
            ActivityManager.OnGetActivityAwardEvent -= OnActivityChange;
            ActivityManager.OnServicePushActivityChange -= OnActivityDataChange;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_rewardBtn).onClick += OnClickReward;
            UIEventListener.Get(_gotoBtn).onClick += OnClickGoto;
            ActivityManager.OnGetActivityAwardEvent += OnActivityChange;
            ActivityManager.OnServicePushActivityChange += OnActivityDataChange;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;

        }

        public override void RefreshUI()
        {
            if(_itemInfo == null)
            {
                return;
            }
            // Progress is capped at stepMax for display: CurrentStep 12 with stepMax 10 shows
            // "10/10".
            long currentStep = _itemInfo.pInfo.CurrentStep;
            if (_itemInfo.pInfo.CurrentStep > _itemInfo.pInfo.Definition.stepMax)
            {
                currentStep = _itemInfo.pInfo.Definition.stepMax;
            }
            _numLabel.text = currentStep.ToString() + "/" + _itemInfo.pInfo.Definition.stepMax.ToString();
            _desLabel.text = _itemInfo.pInfo.Definition.des;

            // A locked task shows neither button. An unlocked one shows claim when it is claimable
            // and unclaimed, or go-to when it is unclaimable, unclaimed and has a nonzero tran. A
            // claimed task shows only the completed marker.
            _rewardBtn.SetActive(_itemInfo.IsUnLock() && _itemInfo.pInfo.CanGetAward && !_itemInfo.pInfo.hasGetAward);
            _gotoBtn.SetActive(!_itemInfo.pInfo.CanGetAward && !_itemInfo.pInfo.hasGetAward && _itemInfo.IsUnLock() && _itemInfo.pInfo.Definition.tran != 0);
            _finishObj.SetActive(_itemInfo.pInfo.hasGetAward);

            _expLabel.text = _itemInfo.pInfo.Definition.doctorExp.ToString();
            _titleLabel.text = _itemInfo.pInfo.Definition.title;
        }

        private void OnTargetUpdate(PilePrizeInfo info)
        {
            // Both Id and subId must match, since updates for other tasks arrive on the same
            // event.
            if (_itemInfo != null && _itemInfo.pInfo.Id == info.Id && _itemInfo.pInfo.subId == info.subId)
            {
                RefreshUI();
            }
        }

        private void OnActivityChange(uint id, uint subId, string type)
        {
            if (_itemInfo == null)
            {
                return;
            }
            if (id != _itemInfo.activityInfo.id)
            {
                return;
            }
            if (subId != _itemInfo.pInfo.Definition.subId)
            {
                return;
            }

            RefreshUI();
        }

        private void OnActivityDataChange(uint id, bool flag)
        {
            if (_itemInfo == null)
            {
                return;
            }
            // Accepts changes for either the lab data's activity id or the task's own activity id.
            if (_itemInfo.doctorData.activityId != id && _itemInfo.activityInfo.id != id)
            {
                return;
            }
            RefreshUI();
        }

        /// <summary>
        /// Checks run in order: activity open, task claimable, reward not exhausted. Only the first
        /// failing check shows its tip. The request passes null for the list that the group's
        /// claim-all sends.
        /// </summary>
        private void OnClickReward(GameObject go)
        {
            if (_itemInfo == null)
            {
                return;
            }
            if (ActivityManager.GetActivityOpenState(_itemInfo.activityInfo) != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动不在开启时间"), 1f);
                return;
            }
            if (!_itemInfo.pInfo.CanGetAward)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("任务尚未完成"), 1f);
                return;
            }
            if (ActivityManager.IsGetAwardOver(_itemInfo.activityInfo, _itemInfo.pInfo.Definition))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"), 1f);
                return;
            }
            ActivityManager.ReqGetActivityAward(_itemInfo.activityInfo.id, _itemInfo.pInfo.subId, null);
        }

        private void OnClickGoto(GameObject go)
        {
            // Only positive tran values navigate.
            if (_itemInfo.pInfo.Definition.tran > 0)
            {
                PanelGoToUtil.GoTo(_itemInfo.pInfo.Definition.tran, null);
            }
        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {
            // Each later row starts 0.04 seconds after the previous one. With delay 0, time 10.0,
            // Time.time 10.1 and dataIndex 3, the tween delay is 0.12 + 10.0 − 10.1 = 0.02.
            delay = delay + dataIndex * 0.04f + time - Time.time;
            _tween.delay = delay;
            _tween.ResetToStart();
            _tween.PlayForward();
        }

        public override void Start()
        {

        }
    }
}
