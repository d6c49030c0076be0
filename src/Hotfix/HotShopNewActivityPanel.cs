/*
 * Keeps a time label on the current ShopNewActivityPanel updated once per second, using static
 * fields. OnEnable records the panel, finds the TimeLabel child, registers a per-second callback
 * and subscribes to ActivityManager.OnGetActivityAwardEvent. OnDisable clears these references and
 * undoes both registrations, so the two calls must stay paired.
 */
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Defined;
using UnityEngine;
using Dalnoro.App.Shop;

namespace Dalnoro.Hotfix {

    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(ShopNewActivityPanel))]
    partial class HotShopNewActivityPanel {
        public static byte subType = 0;
        private static ActivityInfo _activityInfo;
        private static UILabel _timeLabel;

        private static void RefreshTime() {
            // Does nothing until both an activity and a label are set, so a tick arriving after
            // OnDisable has cleared the label changes nothing.
            if (_activityInfo == null || _timeLabel == null) { return; }
            ActivityManager.GetActivityTimeDes(out string time, _activityInfo);
            _timeLabel.text = time;
        }

        static ShopNewActivityPanel _panel;

        [wxb.ReplaceFunction]
        static void OnEnable(ShopNewActivityPanel panel) {
            _panel = panel;
            panel.OnEnable();
            
            _timeLabel = panel.transform.Find("TimeLabel").GetComponent<UILabel>();
            Tick.AddSecondsInvoke(SecondsInvoke);

            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        [wxb.ReplaceFunction]
        static void OnDisable(ShopNewActivityPanel panel) {
            _panel = null;
            panel.OnDisable();
            _timeLabel = null;
            Tick.RemoveSecondsInvoke(SecondsInvoke);

            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        private static void SecondsInvoke() {
            RefreshTime();
        }
    }
}
