/*
 * Draws the water progress track for a pile-prize activity. RefreshUI fetches the activity's
 * PilePrizeInfo list, reuses or clones one ActivitySpringWaterItem per entry under Group, and then
 * positions the items along the bar, scaled to the largest stepMax among them. The bar value and
 * the number label come from the highest CurrentStep across the entries. Each of the four activity
 * events in OnEnable triggers a full RefreshUI without checking its arguments. Init must be called
 * after Awake and after the item prefab has been assigned.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Utils;
using UnityEngine;



namespace Dalnoro.Module
{
    public class ActivitySpringWaterPanel : IGameHotFixItemInterface
    {
        /// <summary>
        /// The item prefab, assigned by the owning panel; RefreshUI clones it for any entry that
        /// has no cached item.
        /// </summary>
        public GameObject ActivitySpringWaterItem;
        private UIProgressBar _bar;
        private UILabel _getLabel;
        private List<ActivitySpringWaterItem> _items = new List<ActivitySpringWaterItem>();
        private Transform _group;
        private int _height;
        private ActivityInfo _info;
        private ActivityInfo _payInfo;
        public override void Awake()
        {
            _items = new List<ActivitySpringWaterItem>();
            _bar = transform.Find("Bar").GetComponent<UIProgressBar>();
            // The bar widget's width serves as the track length used to position items.
            _height = _bar.GetComponent<UIWidget>().width;
            _getLabel = transform.Find("GetLabel").GetComponent<UILabel>();
            _group = transform.Find("Group");
        }

        public void Init(ActivityInfo info, ActivityInfo payInfo)
        {
            _info = info;
            _payInfo = payInfo;
            RefreshUI();
        }

        /// <summary>
        /// Returns the largest CurrentStep among the entries, or 0 when the list is null or empty.
        /// For example, steps of 120, 300 and 80 give 300.
        /// </summary>
        public int GetWater()
        {
            long npcId = 0;
            List<PilePrizeInfo> list = ActivityManager.activityPilePrizeHandler.GetListById(_info);
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (npcId < list[i].CurrentStep)
                    {
                        npcId = list[i].CurrentStep;
                    }
                }
            }
            return (int)npcId;
        }
        private void RefreshUI()
        {
            List<PilePrizeInfo> activityList = ActivityManager.activityPilePrizeHandler.GetListById(_info);
         
            if (activityList != null)
            {
                uint max = 0;
                for (int i = 0; i < activityList.Count; i++)
                {
                    ActivitySpringWaterItem item = null;
                    if (i < _items.Count)
                    {
                        item = _items[i];
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        // A new item is cloned from the prefab. Its hotfix panel is created by
                        // type name if the HotfixItem has none, and the item is then cached in
                        // _items for reuse.
                        GameObject go = NGUITools.AddChild(_group.gameObject, ActivitySpringWaterItem);
                        HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
                        if (hotfixItem.panel == null)
                        {
                            hotfixItem.InitWithHotfixName(typeof(ActivitySpringWaterItem).Name);
                        }
                        item = hotfixItem.panel as ActivitySpringWaterItem;
                        _items.Add(item);
                    }
                    var info = activityList[i];
                    item.Init(info);
                    if (max < info.Definition.stepMax)
                    {
                        max = info.Definition.stepMax;
                    }
                }
                // inv is pixels per step. For example, with _height 600 and max 1000, inv is 0.6,
                // so an item with stepMax 250 sits at y = 150.
                float inv = _height / (float)max;
                for (int i = 0; i < activityList.Count; i++)
                {
                    if (i < _items.Count)
                    {
                        _items[i].SetPos(inv);
                    }
                }
                // Cached items beyond the entry count are hidden.
                for (int i = activityList.Count; i < _items.Count; i++)
                {
                    _items[i].gameObject.SetActive(false);
                }
            }
            else
            {
                // With no list, every child of Group is hidden.
                NGUITools.SetActiveChildren(_group.gameObject, false);
            }
            // The bar and the label are updated in both branches.
            _bar.value = GetProcess();
            _getLabel.text = GetWater().ToString();
        }
        /// <summary>
        /// Divides the highest current step by the largest stepMax found in the definition's
        /// childList, not in the info list. For example, 300 / 1000 gives 0.3.
        /// </summary>
        private float GetProcess()
        {
            int value = GetWater();
            uint max = 0;
            for (int i = 0; i < _info.definition.childList.Count; i++)
            {
                ActivityPilePrizeDefinition def = _info.definition.childList[i] as ActivityPilePrizeDefinition;
                if (def.stepMax > max)
                {
                    max = def.stepMax;
                }
            }
            return value / (float)max;
        }
        public override void OnDestory()
        {
         
        }

        public override void OnDisable()
        {
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
        }

        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
        }

        /// <summary>
        /// These handlers ignore their arguments, so any activity's event rebuilds the track.
        /// </summary>
        private void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            RefreshUI();
        }

        private void OnGetActivityListInfo()
        {
            RefreshUI();
        }
        private void OnJoinActivityEvent(uint id, uint step, string type, int? param)
        {
            RefreshUI();
        }
        private void OnServicePushActivityChange(uint id, bool flag)
        {
            RefreshUI();
        }
        public override void Start()
        { }
    }
}
