/*
 * Shows a countdown to the support deadline, which is the fight start time plus
 * immortalArray_betDuration days. Once the deadline passes it shows a closed text. The countdown
 * is redrawn every second while enabled, and the button opens ImmortalArraySupportPanel.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ImmortalSupportInfoGroup : IGameHotFixItemInterface
    {
        UILabel _desLabel;
        GameObject _joinBtn;
        UILabel _timeLabel;
        void GenAwake()
        {
            _desLabel = this.transform.Find("_desLabel").GetComponent<UILabel>();
            _joinBtn = this.transform.Find("_joinBtn").gameObject;
            _timeLabel = this.transform.Find("_timeLabel").GetComponent<UILabel>();
        }

        public override void Awake()
        {
            GenAwake();
        }

        public void Refresh()
        {
            RefreshTime();
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnEnable()
        {
            // The per-second tick and the click handler are removed in OnDisable.
            Tick.AddSecondsInvoke(RefreshTime);
            UIEventListener.Get(_joinBtn).onClick += OnClickSupportBtn;
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);
            UIEventListener.Get(_joinBtn).onClick -= OnClickSupportBtn;
        }

        /// <summary>
        /// The difference is truncated to whole seconds. With 90 seconds left, TimeUtil.Format
        /// receives 90. A negative difference means the deadline has passed.
        /// </summary>
        void RefreshTime()
        {
            var tempDef = ImmortalArrayManager.GetTimeDef();
            var start = tempDef.FightStartTime.AddDays(HotProjectDefined.immortalArray_betDuration);
            var now = TimeManager.GetServerLocalDateTime();

            long countdown = (long)(start - now).TotalSeconds;
            if (countdown < 0)
            {
                countdown = 0;
                _timeLabel.text = LangDefined.GetText("已截止");
            }
            else
            {
                _timeLabel.text = TimeUtil.Format((uint)countdown);
            }
        }

        void OnClickSupportBtn(GameObject go)
        {
            UIManager.ShowModule(typeof(ImmortalArraySupportPanel).Name);
        }
    }
}
