/*
 * Shows one step of a pile-prize activity: a description, a progress bar with a step counter, a
 * grid of reward icons and a completion mark. Init stores the info, works out once whether the
 * reward is already claimed, and passes that flag to both RefreshStep and RefreshList so they
 * agree. While enabled, the item listens for ActivityManager.OnServicePushActivityChange and
 * re-runs Init with the same info when the pushed id matches. Init must therefore be called before
 * the first push arrives. Reward icons are pooled and reused across refreshes.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Loader;
using System;
using Dalnoro.App.Misc;
using Dalnoro.Hotfix;
using Dalnoro.Mount;


namespace Dalnoro.Module
{
    class ActivityCarinvalPrizeItem : IGameHotFixItemInterface
    {
        UIProgressBar _bar;
        UILabel _setpLabel;
        UILabel _desLabel;
        UIGrid _grid;
        UIScrollView _uiSv;
        /// <summary>
        /// Pool of reward icons; entry i shows award i, and entries beyond the current award count
        /// stay hidden.
        /// </summary>
        List<ActivityCarnivalIcon> _iconList;
        ActivityPilePrizeItemInfo Info;
        GameObject _iconPrefab;
        GameObject _completeSprite;
        public override void Awake()
        {
            _iconList = new List<ActivityCarnivalIcon>();

            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();

            _bar = transform.Find("Bar").GetComponent<UIProgressBar>();
            _setpLabel = _bar.transform.Find("SetpLabel").GetComponent<UILabel>();
            _uiSv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            _completeSprite = transform.Find("CompleteSprite").gameObject;
            _iconPrefab = gameObject.transform.GetComponent<PrefabMount>().GetGameObject("ActivityCarnivalIcon");

            UIUtil.UpdatePanelOrder(_uiSv.GetComponent<UIPanel>(), 1);
        }

        public void Init(ActivityPilePrizeItemInfo info)
        {
            this.Info = info;
            var isGet = IsGetAward();
            RefreshStep(isGet);
            RefreshList(isGet);
        }

        void RefreshStep(bool isGet)
        {
            _desLabel.text = Info.activityDef.des;
            long step = 0;
            long max = 0;
            var handler = ActivityManager.activityPilePrizeHandler;
            // The handler fills step and max through the ref parameters, e.g. step 3, max 5 gives
            // "3/5" and a bar value of 0.6.
            handler.GetActivityStep(Info.pInfo, ref step, ref max);
            _setpLabel.text = step.ToString() + "/" + max.ToString();
            _bar.value = (float)step / max;

            // For non-round activities a claim counter is appended only when the limit type is
            // Person and more than one claim is allowed, e.g. getTimes 1 of 3 appends a 1/3
            // counter.
            if (!Info.activityDef.isRound)
            {
                int[] limts = Info.activityDef.GetLimit();
                var number = limts[0];
                if (limts[1] == (int)ActivityLimitType.Person)
                {
                    if (number > 1)
                    {
                        _desLabel.text += string.Format(LangDefined.GetText("(奖励:{0}/{1})"), Info.pInfo.getTimes, number);
                    }
                }
            }
            else if (Info.activityDef.additional != 0)
            {
                if (isGet)
                {
                    _setpLabel.text = Info.activityDef.stepMax.ToString() + "/" + Info.activityDef.stepMax.ToString();
                    _bar.value = 1f;
                }
            }

            _completeSprite.SetActive(isGet);
        }

        /// <summary>
        /// Claimed when a Person limit has been reached. Otherwise, with a nonzero additional step,
        /// the expected claim count is step / additional + 1: e.g. step 20 with additional 10 gives
        /// cycle 3, so the reward counts as claimed once getTimes is 3 or more. Every other case
        /// returns false.
        /// </summary>
        bool IsGetAward()
        {
            int[] limts = Info.activityDef.GetLimit();
            var number = limts[0];
            var needPerson = (limts[1] == (int)ActivityLimitType.Person);
            bool isAllGet = false;
            var getTimes = Info.pInfo.getTimes;
            if (needPerson && getTimes >= number)
            {
                isAllGet = true;
            }
            else if (Info.activityDef.additional != 0)
            {
                var step = Info.pInfo.CurrentStep;
                var cycle = (step / Info.activityDef.additional) + 1;
                if (getTimes >= cycle)
                {
                    isAllGet = true;
                }
                else
                {
                    isAllGet = false;
                }
            }
            return isAllGet;
        }

        void RefreshList(bool isGet)
        {
            // Hides every grid child first, so icons left over from a longer award list stay
            // hidden; the loop reactivates only the ones it reuses.
            NGUITools.SetActiveChildren(_grid.gameObject, false);
            // With no getList the grid is left empty and is not repositioned.
            if (Info.activityDef.getList != null)
            {
                var awardList = Info.activityDef.getList.list;

                for (int i = 0; i < awardList.Count; i++)
                {
                    var award = awardList[i];

                    ActivityCarnivalIcon icon = null;

                    if (i < _iconList.Count)
                    {
                        icon = _iconList[i];
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        // The pool only grows when the award list is longer than anything shown
                        // before. New icons are instantiated from the mounted prefab under the
                        // grid.
                        icon = NGUITools.AddChild(_grid.transform.gameObject, _iconPrefab).GetComponent<ActivityCarnivalIcon>();
                        _iconList.Add(icon);
                    }

                    icon.Init(award, false, isGet);
                }

                // Repositioning runs after activation so that only active icons are laid out; the
                // scroll view is then reset to its start.
                _grid.Reposition();
                _uiSv.ResetPosition();
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Pairs with the subscription in OnEnable, so a hidden item stops refreshing.
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
        }

        public override void OnEnable()
        {
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;

        }

        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            // Needs Info set by an earlier Init. Matching pushes rebuild the whole item from the
            // stored info.
            if (id == Info.activityDef.id)
            {
                Init(Info);
            }
        }

        public override void Start()
        {
        }

    }

}
