/*
 * Activity panel listing pay-prize tiers, together with a water progress sub-panel. Init wraps
 * each child definition of the activity, along with the shared ActivityInfo, in an
 * ActivityPayPrizeItemInfo and hands the list to a HotfixList, which binds one item prefab per
 * tier. The panel also shows total recharge, the day count since the activity started, and the
 * remaining time, which is refreshed every second while enabled. Awake must run before Init
 * because it creates the list and the water panel. When the definition has relation ids, the first
 * one is looked up and passed, with this activity, to the water panel.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Utils;
using UnityEngine;

namespace Dalnoro.Module
{
	public class ActivitySpringGiftBackPanel: IGameHotFixActivityPanelInterface
	{
        UILabel _rechargeLabel;
        UILabel _timeLabel;
        HotfixList _sv;
        ActivityInfo _info;
        private UILabel _dayLabel;
        private UILabel _dayLabelShadow;
        private ActivitySpringWaterPanel _waterPanel;

        /// <summary>
        /// The newest info is fetched again by the current activityInfo id and the panel is rebuilt
        /// through Init. Nothing happens when either the current info or the fetched info is null.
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
        private void OnGetActivityListInfo()
        {
            Refresh();
            OnTime();
        }
        private void OnServicePushActivityChange(uint id, bool flag)
        {
            // _info is set by Init and is compared here, so Init must have run first.
            if (id == _info.id)
            {
                Refresh();
            }
        }

        public override void Awake()
        {
            _rechargeLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            // The list is added at runtime and given the item prefab from PrefabMount; items are
            // created when InitListWithCache is called.
            _sv = transform.AddComponent<HotfixList>();
            var prefabMount = transform.GetComponent<PrefabMount>();
            GameObject itemGo = prefabMount.GetGameObject("ActivitySpringGiftBackItem");
            _sv.itemObject = itemGo;
            _dayLabel = transform.Find("DayLabel").GetComponent<UILabel>();
            _dayLabelShadow = _dayLabel.transform.Find("DayLabelShadow").GetComponent<UILabel>();
            // The water panel is hosted by a HotfixItem whose InitAwake produces the panel
            // instance. Its item prefab is assigned here because the water panel clones that
            // prefab in its RefreshUI.
            _waterPanel = transform.Find("ActivitySpringWaterPanel").AddComponent<HotfixItem>().InitAwake().panel as ActivitySpringWaterPanel;
            _waterPanel.ActivitySpringWaterItem = prefabMount.GetGameObject("ActivitySpringWaterItem");
        }

        public override void CompleteBg(GameObject go)
        {
           
        }

        public override void CompleteTitle(GameObject go)
        {
          
        }

        public override void Init(ActivityInfo info)
        {
            _info = info;
            List<ActivityPayPrizeItemInfo> list = new List<ActivityPayPrizeItemInfo>();
            // Each child definition becomes one row, in definition order.
            for (int i = 0; i < info.definition.childList.Count; i++)
            {
                ActivityPayPrizeDefinition def = info.definition.childList[i] as ActivityPayPrizeDefinition;
                ActivityPayPrizeItemInfo itemInfo = new ActivityPayPrizeItemInfo();
                itemInfo.Init(_info, def);
                list.Add(itemInfo);
            }
            _sv.InitListWithCache(list);
            Refresh();
            OnTime();
            // Only the first relation id is used; if that lookup fails, the water panel keeps its
            // previous state.
            if (_info.definition.relationIds !=null && _info.definition.relationIds.Length > 0)
            {
                ActivityInfo water = ActivityManager.GetActivityInfo(_info.definition.relationIds[0]);
                if (water != null)
                {
                    _waterPanel.Init(water, _info);
                }
            }
        }
        private void Refresh()
        {
            _rechargeLabel.text = LangDefined.GetText("累计充值") + ":" + _info.step.ToString();
            // The day number is the ceiling of the days elapsed since startTime. For example, 1.5
            // days after the start shows day 2, and exactly at the start shows 0.
            TimeSpan span = TimeManager.GetServerLocalDateTime() - _info.startTime;
            _dayLabel.text = string.Format(LangDefined.GetText("第{0}天"), Math.Ceiling(span.TotalDays));
            // The shadow label mirrors the main day text.
            _dayLabelShadow.text = _dayLabel.text;
        }

        private void OnTime()
        {
            string timeDes = string.Empty;
            // GetActivityTimeDes fills timeDes through the out parameter.
            ActivityManager.GetActivityTimeDes(out timeDes, _info, false);
            _timeLabel.text = LangDefined.GetText("剩余时间：") + timeDes;
        }

        public override void OnDestory()
        {
        
        }

        public override void OnDisable()
        {
            // The per-second OnTime callback added in OnEnable is removed here along with the
            // event handlers.
            Tick.RemoveSecondsInvoke(OnTime);
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
        }

        public override void OnEnable()
        {
            Tick.AddSecondsInvoke(OnTime);
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
        }

        public override void Start()
        { }
    }
}
