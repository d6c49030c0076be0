/*
 * Shows one cumulative reward of a hero call activity: a step label and an icon whose selected
 * state marks in progress, reached or received, plus a click that opens a reward preview. Init
 * stores the PilePrizeInfo, creates the icon selector on first use and calls RefreshUI. RefreshUI
 * reads progress through activityPilePrizeHandler and applies the receive rule in IsGetAward.
 * OnDisable and OnDestory clear the stored info, after which clicks and refreshes do nothing until
 * Init runs again.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityHeroCallAwardItem : IGameHotFixItemInterface
    {
        private UILabel _stepLabel;

        /// <summary>
        /// Created lazily in Init on the Icon child, so repeated Init calls on a pooled item keep a
        /// single selector.
        /// </summary>
        private ItemSelector _icon;

        PilePrizeInfo _prizeInfo;
        private ActivityPilePrizeDefinition _activityDef;

        #region 初始化
        public override void Awake()
        {
            _stepLabel = this.transform.Find("StepLabel").GetComponent<UILabel>();
        }

        public void Init(PilePrizeInfo prizeInfo)
        {
            if (_icon == null)
            {
                _icon = this.transform.Find("Icon").AddComponent<ItemSelector>();
                _icon.Init("Icon", 0);
            }

            _prizeInfo = prizeInfo;
            _activityDef = _prizeInfo.Definition;

            RefreshUI();
        }
        /// <summary>
        /// 刷新界面
        /// </summary>
        public void RefreshUI()
        {
            if (_prizeInfo != null)
            {
                bool isGetAward = this.IsGetAward();
                long currentV = 0;
                long targetV = 0;
                // Both values start at 0 and are filled by the handler, and the label shows them
                // as current/target, for example 3/5.
                ActivityManager.activityPilePrizeHandler.GetActivityStep(_prizeInfo, ref currentV, ref targetV);
                this._stepLabel.text = currentV + "/" + targetV;

                // 累积循环达成次数
                if (_activityDef.isRound && _activityDef.additional != 0)
                {
                    if (isGetAward)
                    {
                        // For a received round entry with a nonzero additional, the label is
                        // replaced with stepMax/stepMax, for example 10/10, instead of the
                        // handler's values.
                        this._stepLabel.text = _activityDef.stepMax + "/" + _activityDef.stepMax;
                    }
                }

                // Selector index 2 marks received, 1 marks current at or above target but not
                // received, and 0 marks still in progress.
                if (isGetAward)
                {
                    this._icon.SelectItem(2);
                }
                else
                {
                    if (currentV >= targetV)
                    {
                        this._icon.SelectItem(1);
                    }
                    else
                    {
                        this._icon.SelectItem(0);
                    }
                }
            }
        }
        /// <summary>
        /// 判断是否已经领取
        /// </summary>
        /// <returns></returns>
        private bool IsGetAward()
        {
            // GetLimit must return at least two values. The first is compared with getTimes, and a
            // second value of 1 turns on that check.
            int[] limits = _activityDef.GetLimit();
            int timeLimit = limits[0];
            bool isDay = limits[1] == 1;

            bool isGetAward = false;
            int currTimes = _prizeInfo.getTimes;
            // Reaching the limit with the check on counts as received. Otherwise only entries with
            // a nonzero additional are checked further, and with additional 0 the result stays
            // false.
            if (isDay && currTimes >= timeLimit)
            {
                isGetAward = true;
            }
            else
            {
                // 累积循环达成次数
                if (_activityDef.additional != 0)
                {
                    // Integer division sets the threshold. With additional 10 and CurrentStep 25
                    // it is 25/10+1 = 3, so a getTimes of 3 or more counts as received.
                    long addtional = _prizeInfo.CurrentStep / _activityDef.additional + 1;
                    if (currTimes >= addtional)
                    {
                        isGetAward = true;
                    }
                    else
                    {
                        isGetAward = false;
                    }
                }
            }

            return isGetAward;
        }
        #endregion

        #region 析构
        public override void OnDestory()
        {
            _prizeInfo = null;
        }
        #endregion

        #region 状态启用和禁用
        public override void OnDisable()
        {
            // Clearing the info leaves the item inert until the next Init, because RefreshUI and
            // OnItemClick both check it for null.
            _prizeInfo = null;
            UIEventListener.Get(this.gameObject).onClick -= OnItemClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this.gameObject).onClick += OnItemClick; ;
        }
        private void OnItemClick(GameObject go)
        {
            if (this._prizeInfo != null)
            {
                // The preview shows the definition's getList rewards and never offers a claim,
                // since hasGetAward and canGetAward are both false.
                UIManager.ShowModule("AwardPreviewPanel", GetPreviewInfo(_prizeInfo.Definition.getList.list));
            }
        }
        #endregion
        #region 奖励预览处理
        private AwardPreviewInfo GetPreviewInfo(List<AwardInfoDefinition> list)
        {
            AwardPreviewInfo awardPreviewInfo = new AwardPreviewInfo
            {
                hasGetAward = false,
                canGetAward = false,
                titleText = LangDefined.GetText("累计奖励"),
                desText = _prizeInfo.Definition.des,
                list = list
            };

            return awardPreviewInfo;
        }
        #endregion
        #region 事件处理
        private void OnTargetUpdate(PilePrizeInfo obj)
        {
            // Compares by reference, so only the exact info object bound in Init causes a redraw.
            if (_prizeInfo == obj)
            {
                RefreshUI();
            }
        }
        #endregion
        public override void Start() { }
    }
}
