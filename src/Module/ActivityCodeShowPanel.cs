/*
 * Shows an activity's time description, refreshed every second, and a button that opens another
 * panel set in the activity's passHotData under panelGotoId. Init starts the per-second update.
 * OnEnable and OnDisable attach and detach the button click, and OnDisable also stops the timer.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// Activity code show panel.
    /// </summary>
    internal class ActivityCodeShowPanel : IGameHotFixActivityPanelInterface
    {
        private GameObject _goToBtn;
        private UILabel _timeLabel;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            this._goToBtn = gameObject.transform.Find("GoToBtn").gameObject;
            this._timeLabel = gameObject.transform.Find("TimesLabel").GetComponent<UILabel>();
        }

        public override void CompleteBg(GameObject go)
        {
       
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            // Fills the label at once instead of waiting for the first tick. Removing the callback
            // before adding it keeps repeated Init calls from registering it twice.
            SecondsInvoke();
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        public override void OnDestory()
        {
        }

        private void SecondsInvoke()
        {
            string s = string.Empty;
            // GetActivityTimeDes writes the text through its out parameter, and the label takes
            // whatever it returns.
            ActivityManager.GetActivityTimeDes(out s, activityInfo, true);
            _timeLabel.text = s;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(this._goToBtn).onClick -= OnGoToClick;
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this._goToBtn).onClick += OnGoToClick;
        }

        /// <summary>
        /// The click does nothing without a definition and shows a float tip when the activity is
        /// not OPEN. It navigates only when panelGotoId is present, non-empty and converts to a
        /// non-zero id.
        /// </summary>
        private void OnGoToClick(GameObject go)
        {
            if (this.activityInfo == null || this.activityInfo.definition == null)
            {
                return;
            }
            if (ActivityManager.GetActivityOpenState(activityInfo) != ActivityOpenState.OPEN)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已过期"));
                return;
            }
            string s;
            if (activityInfo.definition.passHotData != null && activityInfo.definition.passHotData.TryGetValue("panelGotoId", out s) )
            {
                if (!string.IsNullOrEmpty(s))
                {
                    uint id = System.Convert.ToUInt32(s);
                    if (id != 0)
                    {
                        Dalnoro.App.Utils.PanelGoToUtil.GoTo(id);
                    }
                }
            }
        }

        public override void Start()
        {
        }
    }
}
