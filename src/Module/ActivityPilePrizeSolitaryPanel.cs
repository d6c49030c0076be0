/*
 * Shows a pile-prize activity as a progress bar with one marker item per tier spaced along it,
 * plus a help button and a countdown label. RefreshUI matches each child definition to its server
 * record by subId, reuses pooled marker items, hides surplus ones and keeps the last matched tier
 * in _info. RefreshStep reads the current and target steps through that tier and maps the step
 * onto the bar, giving each tier an equal share. Events subscribed in OnEnable refresh the
 * markers, and on target updates the bar as well.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.App.Award;
using Dalnoro.Enums;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityPilePrizeSolitaryPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Prefab template for marker items, taken from PrefabMount; new markers are cloned from it
        /// under _group.
        /// </summary>
        private UnityEngine.GameObject ActivityPilePrizeSolitaryItem;
        private UnityEngine.GameObject _helpButton;

        private Transform _group;
        private UILabel _stepLabel;
        private UIProgressBar _bar;
        /// <summary>
        /// Width of the bar's sprite, cached in Awake and used to space the markers.
        /// </summary>
        private float _width;
        private UILabel _timeLabel;
        /// <summary>
        /// Pool of marker items. Entries are reused across refreshes and never removed, only
        /// hidden.
        /// </summary>
        private List<ActivityPilePrizeSolitaryItem> _itemList = new List<ActivityPilePrizeSolitaryItem>();

        /// <summary>
        /// Last tier matched in RefreshUI. RefreshStep reads the step through it and does nothing
        /// while it is null.
        /// </summary>
        private ActivityPilePrizeItemInfo _info;

        PrefabMount _prefabMount;

        public override void ActivityListInfoToReset()
        {
            
        }

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            ActivityPilePrizeSolitaryItem = _prefabMount.GetGameObject("ActivityPilePrizeSolitaryItem");
            _bar = transform.Find("Bar").GetComponent<UIProgressBar>();
            _width = _bar.GetComponent<UISprite>().width;
            _stepLabel = _bar.transform.Find("StepLabel").GetComponent<UILabel>();
            _group = transform.Find("Group");
            _helpButton = transform.Find("HelpButton").gameObject;
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
        }

        public override void CompleteBg(UnityEngine.GameObject go)
        {
            
        }

        public override void CompleteTitle(UnityEngine.GameObject go)
        {
            
        }

        /// <summary>
        /// RefreshUI must run before RefreshStep because it sets _info. The tick added here is
        /// removed in OnDisable.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            RefreshUI();
            RefreshStep();
            SecondsInvoke();
            Qingame.Utils.Tick.AddSecondsInvoke(SecondsInvoke);
        }

        private void SecondsInvoke()
        {
            string _time = string.Empty;
            ActivityManager.GetActivityTimeDes(out _time, activityInfo, true);
            _timeLabel.text = _time;
        }

        public void RefreshUI()
        {
            List<PilePrizeInfo> _list = Dalnoro.App.Activity.ActivityManager.activityPilePrizeHandler.GetListById(activityInfo);
            int _itemCount = 0;
            // Cleared so that, when no tier matches, RefreshStep exits instead of reading a stale
            // tier.
            this._info = null;
            if (_list != null && activityInfo.definition.childList.Count > 0)
            {
                // Spacing is the width divided by the number of child definitions, counting every
                // definition whether or not it matches.
                float _itemSpace = _width / activityInfo.definition.childList.Count;
                for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                {
                    ActivityPilePrizeDefinition def = activityInfo.definition.childList[i] as ActivityPilePrizeDefinition;
                    ActivityPilePrizeItemInfo _info = new ActivityPilePrizeItemInfo();
                    _info.activityInfo = activityInfo;
                    _info.activityDef = def;
                    _info.pInfo = _list.Find((p) => p.subId == _info.activityDef.subId);
                    if (_info.pInfo != null)
                    {
                        ActivityPilePrizeSolitaryItem _cSolitaryItem = null;
                        if (_itemCount < _itemList.Count)
                        {
                            _cSolitaryItem = _itemList[_itemCount];
                            _cSolitaryItem.gameObject.SetActive(true);
                        }
                        else
                        {
                            // Clones the template under the group. If the clone's host has no
                            // hotfix panel yet, one is created by class name before the cast.
                            HotfixItem _cItem = NGUITools.AddChild(_group.gameObject, ActivityPilePrizeSolitaryItem).GetComponent<HotfixItem>();
                            if(_cItem.panel == null)
                            {
                                _cItem.InitWithHotfixName(typeof(ActivityPilePrizeSolitaryItem).Name);
                            }
                            _cSolitaryItem = _cItem.panel as ActivityPilePrizeSolitaryItem;
                            _itemList.Add(_cSolitaryItem);
                        }
                        _cSolitaryItem.Init(_info);
                        this._info = _info;
                        _itemCount++;
                        UnityEngine.Vector3 _position = _cSolitaryItem.transform.localPosition;
                        // The count is incremented first, so markers sit at one spacing, two
                        // spacings and so on: width 600 with 4 tiers puts them at 150, 300, 450
                        // and 600.
                        _position.x = _itemCount * _itemSpace;
                        _cSolitaryItem.transform.localPosition = _position;
                    }
                }
            }

            for (int i = _itemCount; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
            
        }

        private void RefreshStep()
        {
            if (_info == null)
            {
                return;
            }
            long _step = 0;
            long _stepMax = 0;
            Dalnoro.App.Activity.ActivityManager.activityPilePrizeHandler.GetActivityStep(_info.pInfo, ref _step, ref _stepMax);
            _stepLabel.text = _step.ToString() + "/" + _stepMax.ToString();

            // The bar starts full, so a step beyond every tier's stepMax leaves it at 1.
            _bar.value = 1;

            uint _preStepMax = 0;
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityPilePrizeDefinition def = activityInfo.definition.childList[i] as ActivityPilePrizeDefinition;
                if (_step < def.stepMax)
                {
                    // Each tier fills an equal 1/n of the bar, scaled by progress between the
                    // previous tier's stepMax and this one's. With n 4, stepMax 100, 300, 600,
                    // 1000 and step 450: 2/4 + (450-300)/(600-300)/4 = 0.625.
                    _bar.value = ((1f * i)/ activityInfo.definition.childList.Count) + ((_step- 1f * _preStepMax)/ (def.stepMax - _preStepMax)/ activityInfo.definition.childList.Count);
                    return;
                }
                else if(_step == def.stepMax)
                {
                    // A step that equals a tier's stepMax fills the bar to the end of that tier:
                    // step 300 in the example above gives 2/4.
                    _bar.value = (i + 1f) / activityInfo.definition.childList.Count;
                    return;
                }
                _preStepMax = def.stepMax;
            }
        }

        public override void OnDestory()
        {
            
        }

        private void OnHelpClick(UnityEngine.GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ActivityPilePrizeSolitarySubPanel, activityInfo.relationInfo);
        }

        public override void OnDisable()
        {
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            Dalnoro.App.Activity.ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
            Dalnoro.App.Activity.ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            Dalnoro.App.Activity.ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
            Dalnoro.App.Activity.ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        /// <summary>
        /// On ActivityManager's award event only the markers are refreshed; the bar is redrawn on
        /// target updates.
        /// </summary>
        private void OnGetActivityAwardEvent(uint arg1, uint arg2, string arg3)
        {
            for(int i = 0; i < _itemList.Count; i ++)
            {
                _itemList[i].RefreshUI();
            }
        }

        /// <summary>
        /// A target update can change both marker states and the step, so markers and bar are both
        /// refreshed.
        /// </summary>
        private void OnTargetUpdate(PilePrizeInfo obj)
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].RefreshUI();
            }
            RefreshStep();
        }

        public override void Start()
        {
            
        }
        
    }
}
