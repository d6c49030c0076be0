/*
 * Renders one guild war log entry into a time label and a message label. The log list calls Init
 * each time it reuses this row for another entry, and Init stores the entry and redraws
 * immediately.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.TimeDate;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildWarNewLogItem : IGameHotFixItemInterface
    {
        UILabel _timeLabel;
        UILabel _messageLabel;

        GuildWarNewLogInfo _logInfo;

        public override void Awake()
        {
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _messageLabel = transform.Find("MessageLabel").GetComponent<UILabel>();
        }

        public override void OnDestory()
        {}

        public override void OnDisable()
        {}

        public override void OnEnable()
        {}

        public override void Start()
        {}

        public void Init(GuildWarNewLogInfo logInfo)
        {
            this._logInfo = logInfo;
            RefreshUI();
        }

        private void RefreshUI()
        {
            // The log time is cast to long and formatted as an offset string; int.MaxValue and the
            // two flags are passed through to TimeUtil.
            _timeLabel.text = TimeUtil.GetTimeOffsetString((long)_logInfo.time, int.MaxValue, false, true);
            _messageLabel.text = _logInfo.GetMessage();
        }
    }
}
