/*
 * Countdown label for the monster-intrusion button. OnEnable registers OnTick with the per-second
 * tick and OnDisable removes it, so the label only updates while the button is active. Each tick
 * reads the server's local time, finds the current definition and shows the time left, or an ended
 * text when there is no definition or its end has passed.
 */
using UnityEngine;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module {
    internal class MonsterIntrudeButton : IGameHotFixItemInterface {
        #region Inspector

        public UILabel timeLabel;

        #endregion

        public override void Awake() {
            timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
        }

        public override void OnDestory() {
            
        }

        public override void OnDisable() {
            // Matches the registration in OnEnable, so a hidden button stops receiving per-second
            // calls.
            Qingame.Utils.Tick.RemoveSecondsInvoke(OnTick);
        }

        public override void OnEnable() {
            Qingame.Utils.Tick.AddSecondsInvoke(OnTick);
        }

        public override void Start() {
            
        }

        public void OnTick() {
            var now = TimeManager.GetServerLocalDateTime();
            var def = Dalnoro.App.MonsterIntrude.MonsterIntrudeManager.GetCurrentDef(now);
            if (def != null) {
                var end = def.endTime;
                if (end > now) {
                    var d = end - now;
                    // The format depends on the time left: 1 day 3 hours uses the days-hours
                    // format, and 45 minutes uses the minutes-seconds one. The localized strings
                    // are TimeSpan custom formats with escaped literal unit characters.
                    if (d.TotalDays >= 1) {
                        timeLabel.text = d.ToString(LangDefined.GetText("dd\\天hh\\时"));
                    }
                    else if (d.TotalHours >= 1) {
                        timeLabel.text = d.ToString(LangDefined.GetText("hh\\时mm\\分"));
                    }
                    else {
                        timeLabel.text = d.ToString(LangDefined.GetText("mm\\分ss\\秒"));
                    }
                }
                else {
                    timeLabel.text = LangDefined.GetText("已结束");
                }
            }
            else {
                timeLabel.text = LangDefined.GetText("已结束");
            }
        }
    }
}
