/*
 * Renders one fortress log entry as a time-offset string and a message, with a replay button. That
 * button is shown only when the entry carries a recording id, and pressing it plays the recording
 * through VcrManager as a GuildWarNewLog replay.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Vcr;
using Dalnoro.Hotfix;
using Dalnoro.App.TimeDate;

namespace Dalnoro.Module
{
    public class GuildWarNewEnemyLogItem : IGameHotFixItemInterface
    {
        private UILabel _timeLabel;
        private UILabel _messageLabel;
        private GuildWarNewLogInfo _logInfo;
        private GameObject _vcrButton;

        public override void Awake()
        {
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _messageLabel = transform.Find("MessageLabel").GetComponent<UILabel>();
            _vcrButton = transform.Find("VcrButton").gameObject;
        }

        

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_vcrButton).onClick -= OnVcrButton;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_vcrButton).onClick += OnVcrButton;
        }

        /// <summary>
        /// The entry stored by Init supplies the id, and the replay type is cast to int because
        /// PlayVcr takes an int.
        /// </summary>
        private void OnVcrButton(GameObject go)
        {
            VcrManager.PlayVcr(_logInfo.vcrId,(int)VcrType.GuildWarNewLog);
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Must be called before the button can be pressed, since the click handler reads _logInfo.
        /// </summary>
        public void Init(GuildWarNewLogInfo logInfo)
        {
            _logInfo = logInfo;
            RefreshUI();
        }

        private void RefreshUI()
        {
            _timeLabel.text = TimeUtil.GetTimeOffsetString(_logInfo.time);
            _messageLabel.text = _logInfo.GetMessage();
            // A vcrId of 0 means the entry has no recording, so the replay button is hidden.
            if(_logInfo.vcrId == 0)
            {
                _vcrButton.SetActive(false);
            }
            else
            {
                _vcrButton.SetActive(true);
            }
        }
    }
}
