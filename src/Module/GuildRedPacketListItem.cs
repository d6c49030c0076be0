/*
 * Drives one row of the red-packet list: the sender name, reward icon and amount, description,
 * claim-state flags and a live countdown to expiry. Init receives the wrapper that the list group
 * builds and extracts the packet from its "info" key. RefreshUI then fills the row and starts a
 * once-per-second tick that updates the countdown until it reaches zero. Clicks are routed to a
 * tip, the detail panel or a claim request, depending on the packet state. Handler events that
 * carry a packet uid refresh only the row showing that packet.
 */
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Utils;
using System;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildRedPacketListItem : IGameHotFixLoopItemInterface
    {
        private UILabel _desLabel;
        private UILabel _nameLabel;
        private CommonIcon _icon;
        private UILabel _numLabel;
        private UILabel _timeLabel;

        private GameObject _expireFlag;
        private GameObject _getedFlag;
        private GameObject _getOverFlag;
        /// <summary>
        /// Both references are replaced on each Init, because pooled rows are reused for different
        /// packets.
        /// </summary>
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private GuildRedPackeInfo _info;
        private GameObject _bg1;
        private GameObject _bg2;

        public override void Awake()
        {
            Transform trans = gameObject.transform;
            _desLabel = trans.Find("DesLabel").GetComponent<UILabel>();
            _nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
            _numLabel = trans.Find("NumLabel").GetComponent<UILabel>();
            _timeLabel = trans.Find("TimeLabel").GetComponent<UILabel>();
            _expireFlag = trans.Find("ExpireFlag").gameObject;
            _getedFlag = trans.Find("GetedFlag").gameObject;
            _getOverFlag = trans.Find("GetOverFlag").gameObject;
            _bg1 = trans.Find("Bg1").gameObject;
            _bg2 = trans.Find("Bg2").gameObject;
        }

        public override void Init(object obj)
        {
            // The icon component is added once per row object and kept across reuses.
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject.transform.Find("Icon").gameObject);
            }
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            _info = null;
            // _info stays null if the wrapper has no "info" entry, and RefreshUI then leaves the
            // row unchanged.
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("info", out object infoObj))
            {
                _info = infoObj as GuildRedPackeInfo;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Stops the countdown tick and drops all subscriptions, so a hidden or pooled row no
            // longer reacts.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(gameObject).onClick -= OnItemClick;
            HotfixGuildManager.redPackeHandler.OnRedGetPush -= OnRedGetPush;
            HotfixGuildManager.redPackeHandler.OnGetRedBack -= OnGetRedBack;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;
            HotfixGuildManager.redPackeHandler.OnRedGetPush += OnRedGetPush;
            HotfixGuildManager.redPackeHandler.OnGetRedBack += OnGetRedBack;
        }

        /// <summary>
        /// Every visible row receives every claim event, so the uid check limits the flag refresh
        /// to the matching packet.
        /// </summary>
        private void OnGetRedBack(uint uid)
        {
            if (_info != null && _info.uid == uid)
            {
                RefreshFlag();
            }
        }

        private void OnRedGetPush(uint uid)
        {
            if (_info != null && _info.uid == uid)
            {
                RefreshFlag();
            }
        }

        /// <summary>
        /// Checks run in order: expired, then already claimed or all shares gone (shows details),
        /// then the daily limit, then the claim request. Packets of type Buy skip the daily-limit
        /// check and can still be claimed after isOverDay is set.
        /// </summary>
        private void OnItemClick(GameObject go)
        {
            if (_info.isExpire)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("红包已过期"), 1);
                return;
            }

            if (_info.isGotOver || _info.isGot)
            {
                UIManager.ShowModule(HotfixUIModuleName.GuildRedPacketInfoPanel, _info);
                return;
            }

            if (HotfixGuildManager.redPackeHandler.isOverDay && _info.def.type != GuildRedPackeType.Buy)
            {
                UIManager.ShowModule(HotfixUIModuleName.GuildRedPacketInfoPanel, _info);
                UIManager.ShowFloatTips(LangDefined.GetText("今日红包领取次数已到达上限"), 1);
                return;
            }

            HotfixGuildManager.redPackeHandler.ReqGetAward(_info);
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            if (_info != null)
            {
                _nameLabel.text = _info.userInfo.name;

                GuildRedPackeDefinition def = _info.def;
                UIUtil.UpdateIconShow(_icon, def.rewardId, def.rewardType);
                _icon.SetSize(60, 60);
                _numLabel.text = def.rewardNum.ToString();

                _desLabel.text = _info.des;

                RefreshFlag();

                // Removing before adding keeps one tick registration when the same row is
                // refreshed more than once.
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                Tick.AddSecondsInvoke(SecondsInvoke);
                // The expired flag is reset first, because a reused row may carry it over from an
                // earlier packet. RefreshTime sets it again if needed.
                _expireFlag.gameObject.SetActive(false);
                if (def.type == GuildRedPackeType.Buy)
                {
                    _bg1.SetActive(false);
                    _bg2.SetActive(true);
                }
                else
                {
                    _bg1.SetActive(true);
                    _bg2.SetActive(false);
                }
                RefreshTime();
            }
        }

        private void RefreshFlag()
        {
            // isGot takes precedence: if both isGot and isGotOver are set, only the claimed flag
            // shows.
            if (_info.isGot)
            {
                _getedFlag.SetActive(true);
                _getOverFlag.SetActive(false);
            }
            else if (_info.isGotOver)
            {
                _getedFlag.SetActive(false);
                _getOverFlag.SetActive(true);
            }
            else
            {
                _getedFlag.SetActive(false);
                _getOverFlag.SetActive(false);
            }
        }

        private void SecondsInvoke()
        {
            RefreshTime();
        }

        private void RefreshTime()
        {
            // The remaining time is truncated to whole seconds. For example, 90.7 s left shows as
            // 90, while 0.4 s left becomes 0 and counts as expired.
            TimeSpan ts = _info.endTime - TimeManager.GetServerLocalDateTime();
            long diffTime = (long)ts.TotalSeconds;
            if (diffTime > 0)
            {
                _timeLabel.text = TimeUtil.Format((uint)diffTime, spellMinute: false);
            }
            else
            {
                _timeLabel.text = LangDefined.GetText("已过期");
                _expireFlag.gameObject.SetActive(true);
                // Once expired, the tick stops, so the countdown is not updated again unless
                // RefreshUI runs.
                Tick.RemoveSecondsInvoke(SecondsInvoke);
            }
        }

        public override void Start()
        {
        }
    }
}
