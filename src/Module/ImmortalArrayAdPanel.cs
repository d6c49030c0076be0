/*
 * Shows a countdown to the event's sign-up start, plus an optional preview text. Init reads the
 * current time definition and hides the panel when there is none. It then draws the countdown and
 * either fills the limit label from tips definition 203 or hides that label. While the panel is
 * enabled, RefreshTime is registered with the per-second tick and is removed on disable, so the
 * countdown updates once a second.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Util;
using Dalnoro.Defined;

using Extension = hot.Extension;
using Object = System.Object;

using Qingame;
using Qingame.Utils;
using Dalnoro.Hotfix;
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class ImmortalArrayAdPanel : IGameHotFixPanelInterface
    {
        ImmortalArrayTimeDefintion timeDef;
        private UILabel _limitLabel;
        private UILabel _timeLabel;

        private void GenAwake()
        {
            _limitLabel = transform.Find("Bg/_limitLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("Bg/_timeLabel").GetComponent<UILabel>();
        }

        public override void Awake()
        {
            GenAwake();
        }

        public override void Init(object obj = null,bool isResume = false)
        {
            timeDef = ImmortalArrayManager.GetTimeDef();
            if(timeDef==null)
            {
                UIManager.HideModule(nameof(ImmortalArrayAdPanel));
            }
            // RefreshTime checks for a null definition itself, so reaching this line after hiding
            // leaves the label untouched.
            RefreshTime();
            var tipsDef = FuncOpenTipsDefined.GetInstance().GetDefinition(203);
            if (tipsDef != null)
            {
                _limitLabel.gameObject.SetActive(true);
                _limitLabel.text = tipsDef.preViewDes;
            }
            else
            {
                _limitLabel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Called once from Init and then every second by the tick registered in OnEnable.
        /// </summary>
        public void RefreshTime()
        {
            var now = Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime();
            if (timeDef != null)
            {
                var span = timeDef.signUpStartTime - now;
                var totalSpan =span.TotalSeconds;
                // Clamping keeps the uint cast from receiving a negative value; a start time 90
                // seconds in the past gives -90, which displays as zero.
                if (totalSpan < 0)
                {
                    totalSpan = 0;
                }
                _timeLabel.text =Dalnoro.App.TimeDate.TimeUtil.Format((uint)totalSpan, false);
            } 
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnEnable()
        {
            Tick.AddSecondsInvoke(RefreshTime);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);
        }
    }
}
