/*
 * Shows a pay-prize activity as a scrolling list of tier rows, with the player's current amount,
 * the next target and the remaining time. Init builds one ActivityPayPrizeItemInfo per child
 * definition, hands them to the HotfixList and then updates the labels. Every list, push or
 * pay-amount event reruns the whole Init. The time label is refreshed each second between OnEnable
 * and OnDisable.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App.UI;
using Dalnoro.UI;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Dalnoro.App.Activity;
using Qingame;

namespace Dalnoro.Module
{
    public class ActivityPayPrizeCenterShowPanel : IGameHotFixActivityPanelInterface
    {
        private UILabel _rechargeLabel;
        private UILabel _timeLabel;
        private UILabel _stepLabel;
        private ItemIconLoad _vipExpIcon;
        private HotfixList _sv;

        private ActivityInfo _info;

        public override void Awake()
        {
            _rechargeLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            // The list instantiates the ActivityPayPrizeCenterShowItem prefab for each entry
            // passed to InitListWithCache.
            _sv = transform.Find("sv").AddComponent<HotfixList>();
            _sv.transform.Find("Scroll View").GetComponent<UIPanel>().UpdatePanelOrder(2);
            GameObject prefab = transform.GetComponent<PrefabMount>().GetGameObject("ActivityPayPrizeCenterShowItem");
            _sv.itemObject = prefab;
            _stepLabel = transform.Find("stepLabel").GetComponent<UILabel>();
            _vipExpIcon = transform.Find("stepLabel/Sprite").AddComponent<ItemIconLoad>();
        }

        public override void Init(ActivityInfo info)
        {
            _vipExpIcon.Init(18);
            _info = info;
            List<ActivityPayPrizeItemInfo> itemInfos = new List<ActivityPayPrizeItemInfo>();
            // Item infos keep the order of childList, so rows appear in definition order.
            for(int i = 0; i < info.definition.childList.Count; i++)
            {
                ActivityPayPrizeDefinition def = info.definition.childList[i] as ActivityPayPrizeDefinition;
                ActivityPayPrizeItemInfo itemInfo = new ActivityPayPrizeItemInfo();
                itemInfo.Init(_info, def);
                itemInfos.Add(itemInfo);
            }
            _sv.InitListWithCache(itemInfos);
            Refresh();
            OnTime();
        }

        /// <summary>
        /// Re-reads the activity from ActivityManager by id and rebuilds only when the manager
        /// still has it.
        /// </summary>
        public override void ActivityListInfoToReset()
        {
            if (activityInfo != null)
            {
                ActivityInfo info = ActivityManager.GetActivityInfo(activityInfo.id);
                if (info != null)
                {
                    Init(info);
                }
            }
        }

        /// <summary>
        /// Picks the first tier whose payNum is above the current step. With targets 100, 300 and
        /// 500 and step 250 it picks 300; with step 600 the loop ends on 500, the last one. With no
        /// children def stays null and the description is left unchanged.
        /// </summary>
        private void Refresh()
        {
            ActivityPayPrizeDefinition def = null;
            for (int i = 0; i < _info.definition.childList.Count; i++)
            {
                def = _info.definition.childList[i] as ActivityPayPrizeDefinition;
                if (_info.step < def.payNum)
                {
                    break;
                }
            }
            _stepLabel.text = _info.step.ToString();
            if (def != null)
            {
                // The description is used as a localisation key and format string whose {0}
                // receives the chosen target.
                _rechargeLabel.text = String.Format(LangDefined.GetText(_info.definition.des), def.payNum);
            }
        }

        private void OnTime()
        {
            string _timeLabelShow = string.Empty;
            ActivityManager.GetActivityTimeDes(out _timeLabelShow, activityInfo, false);

            _timeLabel.text = _timeLabelShow;
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(OnTime);
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnPayAmountEvent -= OnPayAmountEvent;
        }

        public override void OnEnable()
        {
            Tick.AddSecondsInvoke(OnTime);
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnPayAmountEvent += OnPayAmountEvent;
        }

        private void OnGetActivityListInfo()
        {
            Init(activityInfo);
        }

        private void OnServicePushActivityChange(uint id, bool flag)
        {
            // Push changes for other activities are ignored; a match rebuilds the list from
            // activityInfo.
            if (id == _info.id)
                Init(activityInfo);
        }

        /// <summary>
        /// Any pay-amount event, whatever num is, rebuilds the whole list and all labels.
        /// </summary>
        private void OnPayAmountEvent(int num)
        {
            Init(activityInfo);
        }
    }
}
