/*
 * Shows the details of one guild red packet: the sender, the packet name, claimed versus total
 * count, the message, a countdown to expiry and the claimers sorted by amount. Init fills the
 * header. If fewer claimers are cached than have claimed, it clears the list and asks
 * redPackeHandler for them. The reply comes back through OnRedInfoBack, which redraws only for the
 * same packet uid. A per-second tick refreshes the countdown until the packet expires or the panel
 * is disabled.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class GuildRedPacketInfoPanel : Hotfix.IGameHotFixPanelInterface
    {
        private UILabel _nameLabel;
        private UILabel _redLabel;
        private PlayerHeadIcon _icon;
        private UILabel _timeLabel;
        private UILabel _timesLabel;
        private UILabel _desLabel;
        private UILabel _noLabel;
        public UnityEngine.GameObject GuildRedPacketGetItem;
        private HotfixCurrencyLoopScrollView _listSv;

        private PrefabMount _prefabMount;

        private GuildRedPackeInfo _info;

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();

            // Loaded in Awake before InitSv, which configures the scroll view with this prefab.
            GuildRedPacketGetItem = _prefabMount.GetGameObject("GuildRedPacketGetItem");

            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Icon").gameObject);
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _timesLabel = transform.Find("TimesLabel").GetComponent<UILabel>();

            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();

            _redLabel = transform.Find("RedLabel").GetComponent<UILabel>();

            InitSv();
        }

        private void InitSv()
        {
            _listSv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            // Rows are driven by the class named here, GuildRedPacketGetItem, through the loop
            // base item.
            GuildRedPacketGetItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(GuildRedPacketGetItem).Name;

            UIGrid grid = _listSv.transform.Find("Grid").GetComponent<UIGrid>();
            // Without a UIGrid component, a fixed 200 by 105 cell is used.
            if (grid == null)
            {
                _listSv.ConfigScrollView(GuildRedPacketGetItem, ArrangeDirection.Vertical, 200, 105, 0, 1, false);
            }
            else
            {
                _listSv.ConfigScrollView(GuildRedPacketGetItem, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0, 1, false);
            }
            _listSv.immediatelyNum = 5;
            _listSv.isImmediately = true;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Init needs a GuildRedPackeInfo, since the following lines dereference it.
            _info = obj as GuildRedPackeInfo;

            // With 3 claimed out of 10, the label reads "3/10".
            _timesLabel.text = _info.getNum.ToString()+"/"+_info.def.number.ToString();

            _nameLabel.text = _info.userInfo.name;
            _icon.Init(_info.userInfo.headId, _info.userInfo.headBorderId, _info.userInfo.headPath);
            _desLabel.text = _info.des;
            _redLabel.text = _info.def.name;
            _noLabel.gameObject.SetActive(false);

            // With 3 claims but only 1 cached claimer, the list is emptied until the requested
            // data arrives through OnRedInfoBack.
            if(_info.userInfos.Count < _info.getNum)
            {
                _listSv.Init(null, -1, false);
                HotfixGuildManager.redPackeHandler.ReqGetRedPackeInfo(_info);
            }
            else
            {
                RefreshList();
            }

            // Removing first means calling Init again does not add a second registration.
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            Qingame.Utils.Tick.AddSecondsInvoke(SecondsInvoke);
            // Drawn at once instead of waiting for the first tick.
            RefreshTime();
        }

        private void RefreshList()
        {
            // Sorts the packet's own list in place, so the order stays on _info.
            _info.userInfos.Sort(InfoSort);
            List<HotfixCurrencyLoopBaseInfo> loopInfos = new List<HotfixCurrencyLoopBaseInfo>();

            for (int i = 0; i < _info.userInfos.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = _info.userInfos[i];
                // After sorting, index 0 holds the largest amount; it is marked best only once the
                // packet is fully claimed.
                if (i == 0 && _info.isGotOver) 
                {
                    info.hotfixExtendedDict["best"] = true;
                }

                loopInfos.Add(info);
            }
            // The empty-state label shows when no claimers are listed.
            _noLabel.gameObject.SetActive(loopInfos.Count <= 0);
            _listSv.Init(loopInfos, -1, false);
        }

        /// <summary>
        /// Orders by amount descending, with ties broken by ascending userId; amounts 5, 8, 8 with
        /// ids 30, 20, 10 give (8,10), (8,20), (5,30).
        /// </summary>
        private int InfoSort(GuildRedPackeUserInfo x, GuildRedPackeUserInfo y)
        {
            if (x.num < y.num)
            {
                return 1;
            }
            else if (x.num > y.num)
            {
                return -1;
            }
            else
            {
                if (x.userId > y.userId)
                {
                    return 1;
                }
                else if (x.userId < y.userId)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }

        private void SecondsInvoke()
        {
            RefreshTime();
        }

        private void RefreshTime()
        {
            // Seconds left before expiry, measured against server local time and truncated toward
            // zero.
            TimeSpan span = _info.endTime - TimeManager.GetServerLocalDateTime();
            long seconds = (long)span.TotalSeconds;
            // Only a positive remainder is formatted; 0.6 seconds left truncates to 0, which shows
            // the expired text and stops the tick.
            if (seconds > 0)
            {
                _timeLabel.text = Dalnoro.App.TimeDate.TimeUtil.Format((uint)seconds);
            }
            else
            {
                _timeLabel.text = LangDefined.GetText("已过期");
                Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            }
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            HotfixGuildManager.redPackeHandler.OnRedInfoBack -= OnRedInfoBack;
        }

        public override void OnEnable()
        {
            HotfixGuildManager.redPackeHandler.OnRedInfoBack += OnRedInfoBack;
        }

        private void OnRedInfoBack(uint uid)
        {
            // Replies for other packets are ignored.
            if (_info!=null && _info.uid == uid)
            {
                RefreshList();
            }
        }

        public override void Start()
        {

        }
    }
}
