/*
 * Shows one tier of a pile-prize activity: a step counter and a three-state icon. Init attaches
 * the icon selector once, stores the PilePrizeInfo and its definition, and calls RefreshUI.
 * RefreshUI reads progress from ActivityManager.activityPilePrizeHandler and decides the claimed
 * state with IsGetAward. While enabled, the item listens for clicks, which open an award preview,
 * and for target updates, which redraw it only when the updated object is this item's own
 * PilePrizeInfo. OnDisable clears the stored info, so clicks and updates do nothing until Init
 * runs again.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityScratchCardAndPile : IGameHotFixItemInterface
    {
        UILabel _stepLabel;
        ItemSelector _icon;

        PilePrizeInfo _prizeInfo;

        ActivityPilePrizeDefinition _activityDef;

        public override void Awake()
        {
            _stepLabel = transform.Find("StepLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// prizeInfo must be non-null here, because its Definition is read immediately.
        /// </summary>
        public void Init(PilePrizeInfo prizeInfo)
        {
            if (_icon == null)
            {
                _icon = transform.Find("Icon").AddComponent<ItemSelector>();
                _icon.Init("Icon", 0);
            }

            _prizeInfo = prizeInfo;
            _activityDef = _prizeInfo.Definition;

            RefreshUI();
        }

        public void RefreshUI()
        {

            if (_prizeInfo != null)
            {
                bool isHaveGet = IsGetAward();

                long currentStep = 0;
                long stepMax = 0;

                ActivityManager.activityPilePrizeHandler.GetActivityStep(_prizeInfo, ref currentStep, ref stepMax);


                _stepLabel.text = currentStep.ToString() + "/" + stepMax.ToString();
                //如果是可以循环领取的
                if (_activityDef.isRound && _activityDef.additional != 0)
                {
                    //如果该档位可领就
                    if (isHaveGet)
                    {
                        _stepLabel.text = _activityDef.stepMax.ToString() + "/" + _activityDef.stepMax.ToString();
                    }
                }

                // Icon state 2 wins when the tier is claimed. Otherwise state 1 is used once
                // currentStep reaches stepMax, and state 0 before that.
                if (isHaveGet)
                {
                    _icon.SelectItem(2);
                }
                else
                {
                    if (currentStep >= stepMax)
                    {
                        _icon.SelectItem(1);
                    }
                    else
                    {
                        _icon.SelectItem(0);
                    }
                }

            }


        }

        /// <summary>
        /// limit must have at least two elements: element 0 is the claim cap, and element 1 equal
        /// to 1 selects the capped check.
        /// </summary>
        bool IsGetAward()
        {
            int[] limit = _activityDef.GetLimit();

            int max = limit[0];

            bool isOne = limit[1] == 1;

            bool check = false;

            int times = _prizeInfo.getTimes;

            // With the cap reached, the tier counts as claimed whatever the step progress.
            if (isOne && times >= max)
            {
                check = true;
            }
            else
            {
                //意思是当前有几档
                if (_activityDef.additional != 0)
                {
                    // Example: additional 100 and CurrentStep 250 give round 3. getTimes 3 then
                    // counts as claimed, and getTimes 2 does not. When additional is 0 and the cap
                    // check does not apply, the result stays false.
                    long currentRound = (_prizeInfo.CurrentStep / _activityDef.additional) + 1;

                    if (times >= currentRound)
                    {
                        check = true;
                    }
                    else
                    {
                        check = false;
                    }
                }
            }

            return check;
        }
        public override void OnDestory()
        {
            _prizeInfo = null;
        }
        public override void OnDisable()
        {
            // Clearing the info makes OnItemClick and OnTargetUpdate do nothing until the next
            // Init.
            _prizeInfo = null;
            UIEventListener.Get(gameObject).onClick -= OnItemClick;

            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;

        }
        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;

            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
        }

        void OnItemClick(UnityEngine.GameObject go)
        {
            if (_prizeInfo != null)
            {
                UIManager.ShowModule("AwardPreviewPanel", GetPreviewInfo(_prizeInfo.Definition.getList.list));
            }
        }

        /// <summary>
        /// The preview only displays the tier's rewards, with both the claimed and claimable flags
        /// set to false.
        /// </summary>
        AwardPreviewInfo GetPreviewInfo(List<AwardInfoDefinition> list)
        {
            return new AwardPreviewInfo()
            {
                hasGetAward = false,
                canGetAward = false,
                titleText = LangDefined.GetText("累计奖励"),
                desText = _prizeInfo.Definition.des,
                list = list,
            };
        }

        void OnTargetUpdate(PilePrizeInfo obj)
        {
            // The check compares references, so only the exact object passed to Init triggers a
            // redraw.
            if (_prizeInfo == obj)
            {
                RefreshUI();
            }
        }

        public override void Start()
        {

        }
    }
}
