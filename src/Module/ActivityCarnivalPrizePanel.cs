/*
 * Lists the prize entries of a carnival activity, shows its remaining time, and switches between
 * two backgrounds depending on whether the related privilege is open. Init filters the activity's
 * child definitions, pairs each with its prize progress, sorts unclaimed entries first and binds
 * them to pooled ActivityCarinvalPrizeItem rows, then calls OnTime and Refresh. While the panel is
 * enabled, OnTime runs every second through Tick and HotActivityCarnivalHandler.act triggers a
 * full Init; OnDisable detaches both.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// Activity carnival prize panel.
    /// </summary>
    internal class ActivityCarnivalPrizePanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Static, so the pooled rows and the row prefab are shared by every instance of this
        /// panel. Awake replaces the list, which drops references to rows made by an earlier
        /// instance, though those rows stay under their grid.
        /// </summary>
        static List<HotfixItem> _list;
        static GameObject _itemGo;
        private UIScrollView _sv;
        private UIGrid _grid;
        private UILabel _timeLabel;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _list = new List<HotfixItem>();
            _itemGo = transform.GetComponent<PrefabMount>().GetGameObject("ActivityCarinvalPrizeItem");

            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _timeLabel = gameObject.transform.Find("TimeLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Nothing is shown unless the activity has at least one related id. The first related id
        /// decides, through GetEndTime, whether a reset countdown applies.
        /// </summary>
        private void OnTime()
        {
            if (activityInfo == null || activityInfo.definition == null || activityInfo.definition.relationIds == null || activityInfo.definition.relationIds.Length == 0)
            {
                return;
            }
            UILabel _eventLabel = _timeLabel.transform.Find("EndLabel").GetComponent<UILabel>();
            bool isnew;
            DateTime endtime = HotActivityCarnivalHandler.GetEndTime(ActivityManager.GetActivityInfo(activityInfo.definition.relationIds[0]), out isnew);

            // Without a reset, the label shows a fixed text for a MaxValue or MinValue end time,
            // the remaining days, hours and minutes while endTime is still ahead, or the ended
            // text once it has passed. Example: with 1 day 2 h 30 min 45 s left it shows 1, 2 and
            // 30, and the seconds are dropped.
            if (!isnew)
            {
                if (activityInfo.endTime == DateTime.MaxValue || activityInfo.endTime == DateTime.MinValue)
                {
                    _timeLabel.text = LangDefined.GetText("永久");
                }
                else if (activityInfo.endTime > TimeManager.GetServerLocalDateTime())
                {
                    TimeSpan ts = activityInfo.endTime - TimeManager.GetServerLocalDateTime();
                    _timeLabel.text = string.Format(LangDefined.GetText("{0}天{1}小时{2}分"), ts.Days,ts.Hours,ts.Minutes);
                }
                else
                {
                    _timeLabel.text = LangDefined.GetText("已结束");
                }
                _eventLabel.text = LangDefined.GetText("结束倒计时:");
            }
            else
            {
                // With a reset, the countdown runs to the returned endtime. Casting TotalSeconds
                // to int means that less than one second left already counts as ended, because
                // (int)0.5 is 0.
                TimeSpan ts = endtime - TimeManager.GetServerLocalDateTime();
                if ((int)ts.TotalSeconds > 0)
                {
                    _timeLabel.text = string.Format(LangDefined.GetText("{0}天{1}小时{2}分"), ts.Days, ts.Hours, ts.Minutes);
                    _eventLabel.text = LangDefined.GetText("重置倒计时:");
                }
                else
                {
                    _timeLabel.text = LangDefined.GetText("已结束");
                    _eventLabel.text = LangDefined.GetText("结束倒计时:");
                }
            }
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        /// <summary>
        /// SetActiveChildren hides every existing row first, so the loop below reactivates only as
        /// many rows as there are entries and any extra rows stay hidden.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            List<BaseChildActivityDefinition> defs = info.definition.childList;
            List<PilePrizeInfo> infos = null;
            NGUITools.SetActiveChildren(_grid.gameObject, false);

            infos = ActivityManager.activityPilePrizeHandler.GetListById(info);

            var _showList = new List<ActivityPilePrizeItemInfo>();
            for (int i = 0; i < defs.Count; i++)
            {
                // Child definitions with processType 33 are skipped. Every other child is cast to
                // ActivityPilePrizeDefinition and kept only if the handler's list holds a
                // PilePrizeInfo with the same subId.
                if (defs[i].processType == 33)
                {
                    continue;
                }
                var _def = defs[i] as ActivityPilePrizeDefinition;
                
                ActivityPilePrizeItemInfo itemInfo = new ActivityPilePrizeItemInfo();
                itemInfo.activityInfo = info;
                itemInfo.activityDef = _def;
                itemInfo.pInfo = infos.Find((PilePrizeInfo p) =>
                {
                    return p.subId == itemInfo.activityDef.subId;
                });
                if(itemInfo.pInfo != null)
                {
                    _showList.Add(itemInfo);
                }
            }
            // CustComparison puts entries not yet claimed first.
            _showList.Sort(CustComparison);
            for (int i = 0; i < _showList.Count; i++)
            {
                HotfixItem item = null;
                // Row i reuses the i-th pooled HotfixItem when one exists. Otherwise a new row is
                // created from the prefab under the grid, given a HotfixItem if it lacks one,
                // bound to the ActivityCarinvalPrizeItem hotfix and added to the pool.
                if (_list.Count > i)
                {
                    item = _list[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    GameObject go = _grid.gameObject.AddChild(_itemGo);
                    item = go.GetComponent<HotfixItem>();
                    if (item == null)
                    {
                        item = go.AddComponent<HotfixItem>();
                    }
                    item.InitWithHotfixName(typeof(ActivityCarinvalPrizeItem).Name);
                    _list.Add(item);
                }

                HotfixItem gitem = item.GetComponent<HotfixItem>();
                if (gitem != null)
                {
                    (gitem.panel as ActivityCarinvalPrizeItem).Init(_showList[i]);
                }
            }
            // repositionNow makes the grid lay out on its next update. OnTime and Refresh then
            // update the time label and the background for the same activity.
            _grid.repositionNow = true;
            _sv.ResetPosition();
            OnTime();
            Refresh();
        }

        /// <summary>
        /// IsOpenPrivilege, checked for the first related id, decides the background: when true
        /// MonthPrivilegeBg is shown and OtherBg hidden, and the reverse when false. Either node
        /// may be absent.
        /// </summary>
        private void Refresh()
        {
            if(activityInfo != null && activityInfo.definition != null && activityInfo.definition.relationIds != null && activityInfo.definition.relationIds.Length> 0)
            {
                bool isOpenPrivilege = ActivityManager.activityCarnival.IsOpenPrivilege(activityInfo.definition.relationIds[0]);
                Transform otherBg = this.transform.Find("OtherBg");
                if(otherBg != null)
                {
                    otherBg.gameObject.SetActive(!isOpenPrivilege);
                }
                otherBg = this.transform.Find("MonthPrivilegeBg");
                if (otherBg != null)
                {
                    otherBg.gameObject.SetActive(isOpenPrivilege);
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(OnTime);
            HotActivityCarnivalHandler.act -= RefreshUI;
        }

        /// <summary>
        /// Rebuilds the whole list from the stored activityInfo whenever the handler's act event
        /// fires while the panel is enabled.
        /// </summary>
        private void RefreshUI()
        {
            if(this.activityInfo != null)
            {
                this.Init(activityInfo);
            }
        }

        public override void OnEnable()
        {
            Tick.AddSecondsInvoke(OnTime);
            HotActivityCarnivalHandler.act += RefreshUI;
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Puts claimed entries after unclaimed ones and treats two entries of the same kind as
        /// equal. List.Sort is not stable, so the order among equal entries may change.
        /// </summary>
        private int CustComparison(ActivityPilePrizeItemInfo a, ActivityPilePrizeItemInfo b)
        {
            if(IsGetAward(a))
            {
                return IsGetAward(b) ? 0 : 1;
            }
            else if(IsGetAward(b))
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// GetLimit must return at least two values: [0] a required count and [1] a flag. An entry
        /// counts as claimed when the flag is 1 and getTimes reaches the count; otherwise, if
        /// additional is non-zero, it is claimed when getTimes reaches CurrentStep / additional +
        /// 1. Example: limit {3, 0}, additional 10, CurrentStep 25 and getTimes 3 give 25/10+1 = 3
        /// with integer division, so it counts as claimed; with additional 0 it would not.
        /// </summary>
        private bool IsGetAward(ActivityPilePrizeItemInfo info)
        {
            int[] _aLimit = info.activityDef.GetLimit();
            int day = _aLimit[0];
            bool isReceive = _aLimit[1] == 1;
            bool isGet = false;
            int currentStep = info.pInfo.getTimes;
            
            if (isReceive && currentStep >= day)
            {
                isGet = true;
            }
            else if (info.activityDef.additional != 0)
            {
                var createS = info.pInfo.CurrentStep / info.activityDef.additional + 1;
                if (currentStep >= createS)
                {
                    isGet = true;
                }
                else
                {
                    isGet = false;
                }
            }
            return isGet;
        }
    }
}
