/*
 * Runs the guild red packet window with four tabs: the packet list, the log, the rank list and
 * sending. Awake attaches each tab's group as a HotfixItem built from its class name and gives it
 * a row prefab from PrefabMount. It also calls InitSv on every group except the send group. Init
 * loads the background, selects tab 0 and hides the window when the player has no guild. OnEnable
 * and OnDisable subscribe and unsubscribe the tab, guild and help handlers as a pair.
 * OnSelectChanged shows one group and reinitialises it.
 */
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class GuildRedPacketPanel : Hotfix.IGameHotFixPanelInterface
    {
        private TabBar _tab;

        private PrefabMount _prefabMount;

        private GuildRedPacketListGroup _listGroup;
        private GuildRedPacketLogGroup _logGroup;
        private GuildRedPackeRankGroup _rankGroup;
        private GuildRedPacketSendGroup _sendGroup;
        private UIDynamicLoader _bgLoader;
        private UnityEngine.GameObject _helpButton;

        public override void Awake()
        {
            maskClickClose = false;
            _tab = transform.Find("TabBar").AddComponent<TabBar>();
            _tab.Initialize("Item", 0);

            _prefabMount = transform.GetComponent<PrefabMount>();
            HotfixItem tempListGroup = transform.Find("RedGroup").AddComponent<HotfixItem>();
            tempListGroup.InitWithHotfixName(typeof(GuildRedPacketListGroup).Name);
            // The group object is the HotfixItem's panel created for that class name.
            _listGroup = tempListGroup.panel as GuildRedPacketListGroup;
            // The prefab is assigned before InitSv, which configures the group's scroll view with
            // it.
            _listGroup.GuildRedPacketListItem = _prefabMount.GetGameObject("GuildRedPacketListItem");
            _listGroup.InitSv();

            HotfixItem logItem = transform.Find("LogGroup").AddComponent<HotfixItem>();
            logItem.InitWithHotfixName(typeof(GuildRedPacketLogGroup).Name);
            _logGroup = logItem.panel as GuildRedPacketLogGroup;
            _logGroup.GuildRedPacketLogItem = _prefabMount.GetGameObject("GuildRedPacketLogItem");
            _logGroup.InitSv();

            HotfixItem rankGroup = transform.Find("RankListGroup").AddComponent<HotfixItem>();
            rankGroup.InitWithHotfixName(typeof(GuildRedPackeRankGroup).Name);
            _rankGroup = rankGroup.panel as GuildRedPackeRankGroup;
            _rankGroup.ItemPerfab = _prefabMount.GetGameObject("GuildRedPackeRankLoopItem");
            _rankGroup.InitSv();

            HotfixItem sendGroup = transform.Find("SendGroup").AddComponent<HotfixItem>();
            sendGroup.InitWithHotfixName(typeof(GuildRedPacketSendGroup).Name);
            _sendGroup = sendGroup.panel as GuildRedPacketSendGroup;
            // The send group receives its prefab but, unlike the other three, gets no InitSv call
            // here.
            _sendGroup.GuildRedPacketSendItem = _prefabMount.GetGameObject("GuildRedPacketSendItem");

            _bgLoader = transform.AddComponent<UIDynamicLoader>();
            _helpButton = transform.Find("Title/HelpButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _bgLoader.Init("Dynamic/Bg", HotfixDynamicBgFixedId.GuildRedPacket, false);
            // Index 0 is the packet-list tab in OnSelectChanged.
            _tab.SelectIndex = 0;
            // Checked directly as well, so a player already without a guild has the window hidden
            // without waiting for the event.
            OnNotInGuild();
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            _tab.OnSelectChanged -= OnSelectChanged;
            GuildManager.OnNotInGuild -= OnNotInGuild;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            // -1 matches none of the tabs that OnSelectChanged handles, and the next Init sets it
            // back to 0.
            _tab.SelectIndex = -1;
        }

        private void OnHelpClick(UnityEngine.GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("GuildRedenvelopes"));
        }

        private void OnNotInGuild()
        {
            // The handler closes the window only when no current guild is held, not on every
            // event.
            if(GuildManager.currentGuildInfo == null)
            {
                UIManager.HideModule(HotfixUIModuleName.GuildRedPacketPanel, true);
            }
        }

        public override void OnEnable()
        {
            _tab.OnSelectChanged += OnSelectChanged;
            GuildManager.OnNotInGuild += OnNotInGuild;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
        }

        private void OnSelectChanged(int index)
        {
            // Each branch hides the other three groups, then shows and inits one; an index outside
            // 0 to 3 changes nothing.
            if (index == 0)
            {
                _rankGroup.gameObject.SetActive(false);
                _logGroup.gameObject.SetActive(false);
                _sendGroup.gameObject.SetActive(false);

                _listGroup.gameObject.SetActive(true);
                _listGroup.Init();
            }
            else if(index == 1)
            {
                _rankGroup.gameObject.SetActive(false);
                _listGroup.gameObject.SetActive(false);
                _sendGroup.gameObject.SetActive(false);

                _logGroup.gameObject.SetActive(true);
                _logGroup.Init();
            }
            else if (index == 2)
            {
                _logGroup.gameObject.SetActive(false);
                _listGroup.gameObject.SetActive(false);
                _sendGroup.gameObject.SetActive(false);

                _rankGroup.gameObject.SetActive(true);
                _rankGroup.Init();
            }
            else if (index == 3)
            {
                _logGroup.gameObject.SetActive(false);
                _listGroup.gameObject.SetActive(false);
                _rankGroup.gameObject.SetActive(false);

                _sendGroup.gameObject.SetActive(true);
                _sendGroup.Init();
            }
        }
        public override void Start()
        {

        }
    }
}
