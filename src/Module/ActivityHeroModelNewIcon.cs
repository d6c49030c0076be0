/*
 * Drives an activity entry icon that stands for a group of hero activities. Init stores the
 * activities and picks the open one that ends soonest, which drives a per-second countdown label.
 * It also attaches a notify widget to the red-point object and lights that object when any
 * activity has a claimable award. The Tick seconds callback is registered in Init and removed in
 * OnDisable and OnDestory, while award and condition events subscribed in OnEnable re-run the
 * red-point check. When the counted activity stops being open, SecondsInvoke moves to the next
 * soonest-ending open one, and _flag stops that search once none is found.
 */
using Dalnoro.App.UI;
using System;
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Qingame;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public class ActivityHeroModelNewIcon : IGameHotFixItemInterface
    {
        /// <summary>
        /// Activities handed to Init; cleared and refilled on every call, so it never keeps entries
        /// from an earlier Init.
        /// </summary>
        public List<ActivityHeroModelData> list = new List<ActivityHeroModelData>();
        /// <summary>
        /// Activity whose end time the label counts down; null when none of the activities is open.
        /// </summary>
        private ActivityInfo _info;
        private UILabel _timeLabel;
        private GameObject _redPoint;
        /// <summary>
        /// Set once the counted activity has closed and no other open activity could replace it;
        /// from then SecondsInvoke keeps redrawing _info's text without searching again. Init
        /// resets it.
        /// </summary>
        private bool _flag;

        public override void Awake()
        {
            // Children are looked up by name, so a prefab without "TimeLabel" or "RedPoint" fails
            // here.
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _redPoint = transform.Find("RedPoint").gameObject;
        }

        public void Init(List<ActivityHeroModelData> activities)
        {
            _flag = false;
            list.Clear();
            list.AddRange(activities);
            _info = GetTimeInfo();
            // An end time of DateTime.MaxValue or MinValue is treated as no end, so the countdown
            // label is hidden.
            if (_info != null && _info.endTime != DateTime.MaxValue && _info.endTime != DateTime.MinValue)
            {
                _timeLabel.gameObject.SetActive(true);
                // Draws the text once right away so the label is not stale until the first tick;
                // removing before adding keeps repeated Init calls from registering the callback
                // twice.
                SecondsInvoke();
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                Tick.AddSecondsInvoke(SecondsInvoke);
            }
            else
            {
                _timeLabel.gameObject.SetActive(false);
            }

            // The widget key is the object's name followed by the type, e.g. an object named
            // "Icon" gives "Icon20000".
            ShowRedNotify(_redPoint, 20000);
            RefreshRed();
        }

        /// <summary>
        /// Stops at the first activity whose award can be claimed; with an empty list the red point
        /// is hidden.
        /// </summary>
        private void RefreshRed()
        {
            for (var i = 0; i < list.Count; i++)
            {
                if (HotfixActivityManager.activityPeripheryHandler.CanGetAward(list[i]))
                {
                    _redPoint.gameObject.SetActive(true);
                    return;
                }
            }

            _redPoint.gameObject.SetActive(false);
        }


        /// <summary>
        /// Keeps the open activity with the earliest real end time. The first open one is taken as
        /// is; a later one replaces it only if its own end time is not MinValue and either ends
        /// sooner or the current pick has MinValue. Example: open activities ending day 5, MinValue
        /// and day 3 give day 3.
        /// </summary>
        private ActivityInfo GetTimeInfo()
        {
            ActivityInfo activityInfo = null;
            for (var i = 0; i < list.Count; i++)
            {
                var md = list[i];
                if (ActivityManager.GetActivityOpenState(md.activityInfo) == ActivityOpenState.Open)
                {
                    if (activityInfo == null)
                    {
                        activityInfo = md.activityInfo;
                    }
                    else if (md.activityInfo.endTime != DateTime.MinValue)
                    {
                        if (activityInfo.endTime > md.activityInfo.endTime || activityInfo.endTime == DateTime.MinValue )
                        {
                            activityInfo = md.activityInfo;
                        }
                    }
                }
            }

            return activityInfo;
        }

        private void ShowRedNotify(GameObject target, int type)
        {
            NotifyInfo notifyInfo = new NotifyInfo();
            notifyInfo.attachObject = target;
            notifyInfo.type = type;
            UIManager.ShowWidget("NotifyRoundTip", gameObject.name + notifyInfo.type, notifyInfo, "c");
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            HotfixActivityManager.activityPeripheryHandler.OnGetConditionComplete -= RefreshRedPoint;
        }

        private void SecondsInvoke()
        {
            if (_info != null)
            {
                string timeDes;
                // Redraws while _info is still open, or after _flag is set, without searching
                // again.
                if (_flag || ActivityManager.GetActivityOpenState(_info) == ActivityOpenState.Open)
                {
                    ActivityManager.GetActivityTimeDes(out timeDes, _info, false);
                    _timeLabel.text = timeDes;
                }
                else
                {
                    // _info has closed, so look for the next open activity; if there is none, or
                    // it is the same id, _flag is set and the label is left as it was on that
                    // tick.
                    ActivityInfo activityInfo = GetTimeInfo();
                    if (activityInfo != null && activityInfo.id != _info.id)
                    {
                        _info = activityInfo;
                        ActivityManager.GetActivityTimeDes(out timeDes, _info, false);
                        _timeLabel.text = timeDes;
                    }
                    else
                    {
                        _flag = true;
                    }
                }
            }
        }

        public override void OnDisable()
        {
            // OnEnable only resubscribes the events, not the timer, so the countdown resumes only
            // after Init runs again.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            HotfixActivityManager.activityPeripheryHandler.OnGetConditionComplete -= RefreshRedPoint;
        }

        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            HotfixActivityManager.activityPeripheryHandler.OnGetConditionComplete += RefreshRedPoint;
        }

        private void RefreshRedPoint()
        {
            this.RefreshRed();
        }

        /// <summary>
        /// The award ids and type are ignored; any award triggers a full red-point recheck.
        /// </summary>
        private void OnGetActivityAwardEvent(uint arg1, uint arg2, string arg3)
        {
            this.RefreshRed();
        }

        public override void Start()
        {
        }
    }
}
