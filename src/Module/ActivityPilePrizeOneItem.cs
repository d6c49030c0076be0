/*
 * Shows one stage of a pile-prize activity: a stage name, a progress bar and step text, a
 * description, the stage's award icons and one of three state markers. Init stores the item info,
 * and RefreshUI works out completion once and passes it to RefreshStep and RefreshList. While
 * enabled, the item listens for push changes to its activity, for the hiding of the module named
 * PayPanel, and for clicks on the get button. It also listens for clicks on the uncompleted
 * marker, which acts as a go-to button.
 */
using System;
using System.Collections.Generic;
using Qingame;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Quest;

namespace Dalnoro.Module
{
    public class ActivityPilePrizeOneItem : IGameHotFixItemInterface
    {
        private UIProgressBar _bar;
        private UILabel _stepLabel;
        private UILabel _desLabel;
        private UILabel _nameLabel;
        /// <summary>
        /// Icons reused across refreshes; those past the current award count stay hidden because
        /// RefreshList first hides every grid child.
        /// </summary>
        private ListCache<CommonIcon> _iconList;
        private Transform _grid;
        private GameObject _unCompleteSprite;
        private GameObject _completeSprite;
        private GameObject _getButton;

        public ActivityPilePrizeItemInfo info;

        public override void Awake()
        {
            _iconList = new ListCache<CommonIcon>(null);
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            // The bar is optional; when it is missing, _bar and _stepLabel stay null and the step
            // code skips them.
            if (transform.Find("Bar") != null)
            {
                _bar = transform.Find("Bar").GetComponent<UIProgressBar>();
                _stepLabel = _bar.transform.Find("StepLabel").GetComponent<UILabel>();
            }
            _grid = transform.Find("Scroll View/Grid");
            _unCompleteSprite = transform.Find("UnCompleteSprite").gameObject;
            _completeSprite = transform.Find("CompleteSprite").gameObject;
            _getButton = transform.Find("GetButton").gameObject;
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
        }

        public void Init(ActivityPilePrizeItemInfo info, int index)
        {
            this.info = info;
            // Stage names count from one: index 0 is shown as stage 1.
            _nameLabel.text = String.Format(LangDefined.GetText("第{0}阶段"), index + 1);
            RefreshUI();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            if (_iconList != null)
            {
                _iconList.OnDisable();
            }
            UIEventListener.Get(_getButton).onClick -= OnGetButtonClick;
            UIEventListener.Get(_unCompleteSprite).onClick -= OnGotoButtonClick;
            UIManager.OnModuleHide -= UIManager_OnModuleHide;
        }

        public override void OnEnable()
        {
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            UIEventListener.Get(_getButton).onClick += OnGetButtonClick;
            UIEventListener.Get(_unCompleteSprite).onClick += OnGotoButtonClick;
            UIManager.OnModuleHide += UIManager_OnModuleHide;
        }

        private void UIManager_OnModuleHide(string name, bool arg2)
        {
            // Coming back from the module named PayPanel redraws the stage.
            if (name == "PayPanel")
            {
                RefreshUI();
            }
        }

        private void OnGotoButtonClick(GameObject go)
        {
            // A tran of 0 means clicking the uncompleted marker does nothing.
            if (info.activityDef.tran != 0)
            {
                PanelGoToUtil.GoTo(info.activityDef.tran);
            }
        }

        private void OnGetButtonClick(GameObject go)
        {
            // A claimed award gets a float tip instead of a second request.
            if (ActivityManager.IsGetAwardOver(info.activityDef))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"), 1f);
            }
            else
            {
                ActivityManager.ReqGetActivityAward(info.activityDef.id, info.activityDef.subId, null);
            }
        }

        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            if (id == info.activityDef.id)
            {
                RefreshUI();
            }
        }

        public void RefreshUI()
        {
            bool isComplete = IsComplete(info.pInfo, info.activityDef);
            RefreshStep(isComplete);
            RefreshList(isComplete);
        }

        /// <summary>
        /// Three states: a claimed award shows only the complete marker, a complete but unclaimed
        /// step shows only the get button, and otherwise only the uncompleted marker shows.
        /// </summary>
        private void RefreshStep(bool isComplete)
        {
            //完成判断
            if (ActivityManager.IsGetAwardOver(info.activityDef))
            {
                _completeSprite.SetActive(true);
                _unCompleteSprite.SetActive(false);
                _getButton.SetActive(false);
            }
            else
            {
                _completeSprite.SetActive(false);
                if (isComplete)
                {
                    _unCompleteSprite.SetActive(false);
                    _getButton.SetActive(true);
                }
                else
                {
                    _unCompleteSprite.SetActive(true);
                    _getButton.SetActive(false);
                }
            }
            _desLabel.text = info.activityDef.des;
            long s = 0;
            long m = 0;
            // The handler fills the current step s and the maximum m for this stage's progress.
            ActivityManager.activityPilePrizeHandler.GetActivityStep(info.pInfo, ref s, ref m);
            if (_stepLabel != null)
            {
                _stepLabel.text = s + "/" + m;
            }
            if (_bar != null)
            {
                // The bar takes s/m as a float, so step 30 of 120 gives 0.25; an m of 0 gives NaN
                // or infinity instead of throwing.
                _bar.value = s * 1.0f / m;
            }
            if (info.activityDef.isRound == false)
            {
                // For non-round stages GetLimit returns the limit in t[0] and a mode in t[1]. Only
                // mode 1 with a limit above 1 appends the claim count, so getTimes 1 with limit 3
                // appends (奖励:1/3) through its localised format.
                int[] t = info.activityDef.GetLimit();
                int limit = t[0];
                if (t[1] == 1)
                {
                    if (limit > 1)
                    {
                        _desLabel.text = _desLabel.text + String.Format(LangDefined.GetText("(奖励:{0}/{1})"), info.pInfo.getTimes, limit);
                    }
                }
            }
            else
            {
                // Round stages with a nonzero additional value and a complete step show a full bar
                // and stepMax/stepMax, whatever the handler returned.
                uint add = info.activityDef.additional;
                if (add != 0)
                {
                    if (isComplete)
                    {
                        if (_stepLabel != null)
                        {
                            _stepLabel.text = info.activityDef.stepMax.ToString() + "/" + info.activityDef.stepMax.ToString();
                        }
                        if (_bar != null)
                        {
                            _bar.value = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Completion is taken straight from the progress info's IsStepComplete flag.
        /// </summary>
        public static bool IsComplete(PilePrizeInfo info, ActivityPilePrizeDefinition activityDef)
        {
            return info.IsStepComplete;
        }

        private void RefreshList(bool isComplete)
        {
            if (_grid != null)
            {
                // When the award is claimed, every icon is drawn grey.
                bool isAllComplete = ActivityManager.IsGetAwardOver(info.activityDef);
                NGUITools.SetActiveChildren(_grid.gameObject, false);
                if (info.activityDef.getList != null)
                {
                    int index = 0;
                    List<AwardInfoDefinition> li = info.activityDef.getList.list;
                    for (int i = 0; i < li.Count; i++)
                    {
                        AwardInfoDefinition def = li[i];
                        // Icons are created only when the cache runs short, and are reused by
                        // index after that.
                        if (index >= _iconList.Count)
                        {
                            CommonIcon com = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                            _iconList.Add(com);
                        }
                        CommonIcon icon = _iconList[index];
                        icon.AddComponent<TwoDragScrollView>();
                        icon.isTrigger = true;
                        icon.SetGray(isAllComplete);
                        icon.gameObject.SetActive(true);
                        UIUtil.UpdateIconShow(icon, def.id, def.type, def.count, false, icon.gameObject, TipsTriggerType.NormalPress, 2);
                        icon.SetGetNum(def.count, 1f, false);
                        ++index;
                    }
                }
            }
        }

        public override void Start()
        {
        }
    }
}
