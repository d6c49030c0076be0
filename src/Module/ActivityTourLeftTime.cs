/*
 * Drives a countdown label for a tour activity. RefreshUI reads the tour end time and round and
 * picks one of three states: claimable text, a live countdown or a hidden label. The per-second
 * tick calls RefreshUI again once the end time passes. Joining the same activity also calls it,
 * and that handler is subscribed in OnEnable and removed in OnDisable.
 */
using System;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityTourLeftTime : IGameHotFixItemInterface
    {
        private UILabel _leftLabel;
        /// <summary>
        /// DateTime.MinValue here means no end time, which hides the label.
        /// </summary>
        private DateTime _leftTime;

        private ActivityInfo _activityInfo;
        
        public override void Awake()
        {
            _leftLabel = transform.GetComponent<UILabel>();
        }

        public void Init(ActivityInfo info)
        {
            _activityInfo = info;
            // A null info leaves the label as it was and starts no tick.
            if (_activityInfo != null)
            {
                RefreshUI();
            }
        }

        private void RefreshUI()
        {
            // Stopping the tick first means only the countdown branch below restarts it, so the
            // claimable and hidden states stay static.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            var tourInfo = HotfixActivityManager.activityTourHandler.GetActivityTourInfo(_activityInfo);
            DateTime now = TimeManager.GetServerLocalDateTime();
            uint round;
            _leftTime = tourInfo.GetTourTime(out round);
            // The end time has passed and the round is nonzero: the label shows the claimable
            // text, and the handler is told this activity's time ran out.
            if (_leftTime < now && round != 0)
            {
                _leftLabel.gameObject.SetActive(true);
                _leftLabel.text = LangDefined.GetText("可领取");
                HotfixActivityManager.activityTourHandler.DispatchTimeLeft(_activityInfo.id);
            }
            else if (_leftTime != DateTime.MinValue && _leftTime >= now)
            {
                _leftLabel.gameObject.SetActive(true);
                SecondsInvoke();
                Tick.AddSecondsInvoke(SecondsInvoke);
            }
            else
            {
                // No end time, or a past end time with round 0, hides the label.
                _leftLabel.gameObject.SetActive(false);
            }
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
        }

        private void SecondsInvoke()
        {
            DateTime now = TimeManager.GetServerLocalDateTime();
            // Once the deadline passes, RefreshUI stops this tick and switches the label to the
            // claimable or hidden state.
            if (_leftTime < now)
            {
                RefreshUI();
                return;
            }

            TimeSpan time = (_leftTime - now);
            // The uint cast drops fractions, so 89.7 seconds left is formatted as 89.
            _leftLabel.text = TimeUtil.Format((uint) time.TotalSeconds);
        }

        public override void OnEnable()
        {
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
        }

        private void OnJoinActivityEvent(uint id, uint arg2, string arg3, int? arg4)
        {
            // Joins for other activities are ignored.
            if (_activityInfo != null && _activityInfo.id == id)
            {
                RefreshUI();
            }
        }

        public override void Start()
        {
        }
    }
}
