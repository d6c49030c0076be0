/*
 * Shows one reward box on the score bar, with its reward icon, the score it needs, and a marker
 * for claimed or claimable. The owning page calls Init with a NoviceInfo, and RefreshBtnState
 * picks the look from ActivityManager's award checks. Clicking the icon either requests the award
 * or opens a preview panel, depending on the activity's open state and the award state. Activity
 * events re-run RefreshBtnState so the look follows later changes.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module {
    /// <summary>
    /// The owning page reuses instances, so Init may run many times. Only the first call creates
    /// the icon and hooks its click.
    /// </summary>
    public class FourteenGroupBoxItem : IGameHotFixItemInterface {
        private CommonIcon icon;
        private UILabel scoreLabel;
        private NoviceInfo _info;

        private GameObject _selectSprite;

        /// <summary>
        /// Finds the children that Init and RefreshBtnState use. Awake must run before them.
        /// </summary>
        public override void Awake()
        {
            _selectSprite = transform.Find("selectSprite").gameObject;
            scoreLabel = transform.Find("NumberLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// objects[0] is expected to be a NoviceInfo. The score label shows its needScore.
        /// </summary>
        public void Init(params System.Object[] objects)
        {
            if (icon == null)
            {
                // The click is hooked here as well, because OnEnable only hooks it once the icon
                // exists.
                icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("icon"));
                icon.SetSize(50, 50, false);
                UIEventListener.Get(icon).onClick += OnClickGet;
            }
            _info = objects[0] as NoviceInfo;
            icon.transform.parent.gameObject.SetActive(true);
            NoviceInfo info = _info;
            scoreLabel.gameObject.SetActive(true);
            scoreLabel.text = info.Definition.needScore.ToString();
            // Only the first entry of getList sets the icon. If the list is empty, the icon keeps
            // whatever it showed before.
            if (info != null && info.Definition != null && info.Definition.getList != null && info.Definition.getList.list != null && info.Definition.getList.list.Count > 0)
            {
                var definition = info.Definition.getList.list[0];
                
                UIUtil.UpdateIconShow(icon, definition.id, definition.type, definition.count, false, icon.gameObject, TipsTriggerType.LongPress, 2);
            }
            icon.isShowBorder = true;
            RefreshBtnState();
        }

        public override void OnDestory()
        {

        }
        public override void Start()
        {

        }

        /// <summary>
        /// Removes the same handlers OnEnable adds, keeping the two methods paired.
        /// </summary>
        public override void OnDisable()
        {
            if (icon != null)
            {
                UIEventListener.Get(icon).onClick -= OnClickGet;
            }
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.activityNoviceHandler.OnTargetUpdate -= ActivityManager_OnTaskAwardChange;
            ActivityManager.activityNoviceHandler.OnTargetReach -= ActivityManager_OnTaskAwardChange;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
        }

        public override void OnEnable()
        {
            if (icon != null)
            {
                UIEventListener.Get(icon).onClick += OnClickGet;
            }
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.activityNoviceHandler.OnTargetUpdate += ActivityManager_OnTaskAwardChange;
            ActivityManager.activityNoviceHandler.OnTargetReach += ActivityManager_OnTaskAwardChange;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
        }

        /// <summary>
        /// The checks run in order: a closed activity shows a tip; fully claimed awards open the
        /// preview marked as claimed; a claimable award sends ReqGetActivityAward with the
        /// definition's id and subId; anything else opens the preview with the required score.
        /// </summary>
        public void OnClickGet(GameObject btn)
        {
            if (ActivityManager.GetActivityOpenState(_info.Definition.id) != ActivityOpenState.Open)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                return;
            }
            bool isGetAllAward = ActivityManager.IsGetAwardOver(_info.Definition);
            if (isGetAllAward)
            {
                UIManager.ShowModule("AwardPreviewPanel", GetPreviewInfo(_info.Definition.getList.list, _info.Definition.needScore, true));
                return;
            }
            if (ActivityManager.activityNoviceHandler.IsGetAward(_info.Definition.id, _info.Definition.needScore) && !isGetAllAward)
            {
                ActivityManager.ReqGetActivityAward(_info.Definition.id, _info.Definition.subId);
                return;
            }
            UIManager.ShowModule("AwardPreviewPanel", GetPreviewInfo(_info.Definition.getList.list, _info.Definition.needScore, false));
        }

        /// <summary>
        /// canGetAward is always false here. des is inserted into the localized template as the
        /// needed score, for example 300.
        /// </summary>
        private static AwardPreviewInfo GetPreviewInfo(List<AwardInfoDefinition> list, uint des, bool isGet)
        {
            AwardPreviewInfo awardPreviewInfo = new AwardPreviewInfo();
            if (isGet)
            {
                awardPreviewInfo.desText = LangDefined.GetText("奖励已领取");
            }
            else
            {
                awardPreviewInfo.desText = string.Format(LangDefined.GetText("需要{0}积分可领取奖励"), des);
            }
            awardPreviewInfo.hasGetAward = isGet;
            awardPreviewInfo.canGetAward = false;
            awardPreviewInfo.titleText = LangDefined.GetText("活动奖励");
            awardPreviewInfo.list = list;
            return awardPreviewInfo;
        }

        /// <summary>
        /// Both markers are reset first, then at most one is set. A claimed box sets icon.isSelect,
        /// and a claimable box shows _selectSprite.
        /// </summary>
        private void RefreshBtnState()
        {
            icon.isSelect = false;
            _selectSprite.SetActive(false);
            if (ActivityManager.IsGetAwardOver(_info.Definition))
            {
                icon.isSelect = true;
            }
            else if (ActivityManager.activityNoviceHandler.IsGetAward(_info.Definition.id, _info.Definition.needScore))
            {
                _selectSprite.SetActive(true);
            }
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            // Refreshes only for award events of the activity this box belongs to.
            if ((_info != null) && _info.activityInfo.id == id)
            {
                RefreshBtnState();
            }
        }

        private void ActivityManager_OnTaskAwardChange(NoviceInfo info)
        {
            // Any non-null target change refreshes this box, whichever activity the change belongs
            // to.
            if (info != null)
            {
                RefreshBtnState();
            }
        }

        private void OnJoinActivityEvent(uint activityId, uint step, string type, int? param)
        {
            if (_info != null && _info.activityInfo.id == activityId)
                RefreshBtnState();
        }

        private void OnServicePushActivityChange(uint id, bool flag)
        {
            if (_info != null && _info.activityInfo.id == id)
            {
                RefreshBtnState();
            }
        }


    }
}
