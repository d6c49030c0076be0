/*
 * Lets the player enter a short name to use with an item passed in as ItemInfo, showing the item's
 * expiry countdown when it has a real end time. Sending a valid name opens a confirmation
 * sub-panel whose confirm button stays disabled during a three-tick countdown run by
 * SecondsInvoke. Confirming sends a use-item request carrying the name, and any use-item event
 * from ItemManager closes the panel. Both per-second callbacks and all click handlers are
 * registered through Tick and UIEventListener and removed again in OnDisable and OnDestory.
 */
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Utils;
using System;
using UnityEngine;


namespace Dalnoro.Module
{
    public class TopNamingPanel : IGameHotFixPanelInterface
    {

        private ItemInfo _info;
        private UILabel _timeLabel;                // 道具过期时间
        private UIInput _inputLabel;               // 名称输入框
        private GameObject _sendButton;            // 发送按钮
        private GameObject _topNamingOkPanel;      // 命名确认面板
        private UILabel _nameLabel;                    // 名称
        private ToggleButton _okButton;                // 确认按钮
        private UILabel _okLabel;                      // 确认按钮文本
        private GameObject _modificationButton;        // 修改按钮
        /// <summary>
        /// Maximum length of the trimmed name, compared against string.Length.
        /// </summary>
        int max = 8;
        /// <summary>
        /// Seconds remaining before the confirm button accepts clicks; set to 3 when the
        /// confirmation panel opens and counted down by SecondsInvoke.
        /// </summary>
        private int _timeCd;

        public override void Awake()
        {
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _inputLabel = transform.Find("InputId/InputLabel").GetComponent<UIInput>();
            _sendButton = transform.Find("SendButton").gameObject;
            _topNamingOkPanel = transform.Find("TopNamingOkPanel").gameObject;
            _nameLabel = _topNamingOkPanel.transform.Find("NameLabel").GetComponent<UILabel>();
            _okButton = _topNamingOkPanel.transform.Find("OkButton").GetComponent<ToggleButton>();
            _okLabel = _okButton.transform.Find("OkLabel").GetComponent<UILabel>();
            _modificationButton = _topNamingOkPanel.transform.Find("ModificationButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Any argument that is not an ItemInfo, including null, closes the panel immediately.
            if (obj is ItemInfo)
            {
                _info = obj as ItemInfo;
                _topNamingOkPanel.SetActive(false);

                // DateTime.MinValue and DateTime.MaxValue are treated as "no expiry" and hide the
                // time label.
                if (_info.endTime != DateTime.MinValue && _info.endTime != DateTime.MaxValue)
                {
                    _timeLabel.gameObject.SetActive(true);
                    TimeSecondsInvoke();
                    // Removing before adding keeps a single per-second registration when Init runs
                    // repeatedly.
                    Tick.RemoveSecondsInvoke(TimeSecondsInvoke);
                    Tick.AddSecondsInvoke(TimeSecondsInvoke);
                }
                else
                {
                    _timeLabel.gameObject.SetActive(false);
                }
                _inputLabel.value = string.Empty;
            }
            else
            {
                UIManager.HideModule("TopNamingPanel", true);
            }
        }

        private void TimeSecondsInvoke()
        {
            // The remaining time is measured from the server's current local time, as endTime is.
            double seconds = (_info.endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds;
            // The cast to long drops the fractional part of the seconds.
            SetTimeLabel((long)seconds);
        }

        /// <summary>
        /// Splits seconds into days, hours and minutes; leftover seconds are not shown. Example:
        /// 90061 → 90061 / 86400 = 1 day, remainder 3661 → 1 hour, remainder 61 → 1 minute. A
        /// negative value from an already expired item is clamped to 0 and shows zero hours and
        /// minutes.
        /// </summary>
        void SetTimeLabel(long seconds)
        {
            if (seconds >= 24 * 3600)
            {
                long day = seconds / (24 * 3600);
                seconds = seconds % (24 * 3600);
                long hour = seconds / 3600;
                seconds = seconds % 3600;
                long min = seconds / 60;
                _timeLabel.text = string.Format(LangDefined.GetText("{0}天{1}小时{2}分后过期"), day, hour, min);
            }
            else
            {
                if (seconds < 0)
                    seconds = 0;
                long hour = seconds / 3600;
                seconds = seconds % 3600;
                long min = seconds / 60;
                _timeLabel.text = string.Format(LangDefined.GetText("{0}小时{1}分后过期"), hour, min);
            }
        }
        
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.RemoveSecondsInvoke(TimeSecondsInvoke);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(TimeSecondsInvoke);
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_sendButton).onClick -= OnSendClick;
            UIEventListener.Get(_okButton.gameObject).onClick -= OnOkClick;
            UIEventListener.Get(_modificationButton).onClick -= OnModificationClick;
            ItemManager.OnUseItemEvent -= OnUseItemEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_sendButton).onClick += OnSendClick;
            UIEventListener.Get(_okButton.gameObject).onClick += OnOkClick;
            UIEventListener.Get(_modificationButton).onClick += OnModificationClick;
            ItemManager.OnUseItemEvent += OnUseItemEvent;
        }

        /// <summary>
        /// Closes the panel on any use-item event; the arguments are not checked.
        /// </summary>
        private void OnUseItemEvent(uint arg1, long arg2, uint arg3)
        {
            UIManager.HideModule("TopNamingPanel", true);
        }

        private void OnModificationClick(GameObject go)
        {
            // The countdown value is left as it is; the next send resets it to 3.
            _topNamingOkPanel.SetActive(false);
            // 关闭定时器
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        private void OnOkClick(GameObject go)
        {
            if (_timeCd > 0)
            {
                return;
            }
            // Sends the name shown on the confirmation panel, which is the trimmed input captured
            // at send time, not the input field's current value.
            ItemManager.UseItemToServer(_info.itemId, 1, 0, _nameLabel.text, true, 0);
        }

        private void OnSendClick(GameObject go)
        {
            string name = _inputLabel.value.Trim();
            if(string.IsNullOrEmpty(name))
            {
                UIManager.ShowFloatTips("巅峰冠名不能为空");
                return;
            }
            else if (name.Length > max)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("巅峰冠名长度不能超过{0}"), max));
                return;
            }
            else if (!_topNamingOkPanel.activeSelf)
            {
                _topNamingOkPanel.SetActive(true);
                _nameLabel.text = name;
                _timeCd = 3;
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                Tick.AddSecondsInvoke(SecondsInvoke);
                // Called once immediately so the countdown label shows 3 at once rather than after
                // the first tick.
                SecondsInvoke();
            }
        }

        /// <summary>
        /// Trace from _timeCd = 3: the direct call shows 3 and sets 2, ticks then show 2 and 1,
        /// leaving 0; the next tick shows the final text, selects the button and unregisters.
        /// OnOkClick checks only _timeCd, so it accepts clicks from the moment it reaches 0, one
        /// tick before the button switches to selected.
        /// </summary>
        private void SecondsInvoke()
        {
            if (_timeCd > 0)
            {
                _okLabel.text = string.Format(LangDefined.GetText("确认({0})"), _timeCd);
                _okButton.selected = false;
                _timeCd--;
            }
            else
            {
                _okLabel.text = LangDefined.GetText("确认提交");
                _okButton.selected = true;
                Tick.RemoveSecondsInvoke(SecondsInvoke);
            }
        }

        public override void Start()
        {
        }
    }
}
