/*
 * Hosts four guild-war reward tabs: win/lose, attack, ranking and role attack score. Each tab is a
 * hotfix sub-panel whose container is registered with a tab item. Awake creates the tab bar and
 * attaches the sub-panels. Init selects the attack tab and decides whether the role tab and which
 * title apply to the current line. Tab_OnSelectChanged then re-initialises whichever sub-panel
 * becomes selected. The selection handler is subscribed only while the panel is enabled.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewShowAwardPanel : IGameHotFixPanelInterface
    {
        private UILabel _title;
        private TabBar _tab;
        private GuildWarNeweWinLoseAwardSubPanel _winLosePanel;
        private GuildWarNewAttackAwardSubPanel _attackPanel;
        private GuildWarNewRankAwardSubPanel _rankPanel;
        private GuildWarNewRoleRankAwardSubPanel _roleAttackScorePanel;

        public override void Awake()
        {
            maskClickClose = false;
            // The tab bar must be initialised before its items are used below.
            _tab = transform.Find("TabBar").AddComponent<TabBar>();
            _tab.Initialize();

            transform.Find("WinLoseAwardContainer").gameObject.SetActive(true);
            transform.Find("AttackAwardContainer").gameObject.SetActive(true);
            transform.Find("RankAwardContainer").gameObject.SetActive(true);

            _winLosePanel = (transform.Find("WinLoseAwardContainer").AddComponent<HotfixItem>()).InitWithHotfixName(typeof(GuildWarNeweWinLoseAwardSubPanel).Name).panel as GuildWarNeweWinLoseAwardSubPanel;
            _attackPanel = (transform.Find("AttackAwardContainer").AddComponent<HotfixItem>()).InitWithHotfixName(typeof(GuildWarNewAttackAwardSubPanel).Name).panel as GuildWarNewAttackAwardSubPanel;
            _rankPanel = (transform.Find("RankAwardContainer").AddComponent<HotfixItem>()).InitWithHotfixName(typeof(GuildWarNewRankAwardSubPanel).Name).panel as GuildWarNewRankAwardSubPanel;
            _roleAttackScorePanel = (transform.Find("RoleAttackAwardContainer").AddComponent<HotfixItem>()).InitWithHotfixName(typeof(GuildWarNewRoleRankAwardSubPanel).Name).panel as GuildWarNewRoleRankAwardSubPanel;

            // Tab item indices 0 to 3 here must match the branches in Tab_OnSelectChanged, or a
            // tab would initialise the wrong sub-panel.
            _tab.items[0].AddSelectObject(_winLosePanel.gameObject);
            _tab.items[1].AddSelectObject(_attackPanel.gameObject);
            _tab.items[2].AddSelectObject(_rankPanel.gameObject);
            _tab.items[3].AddSelectObject(_roleAttackScorePanel.gameObject);

            _title = transform.Find("Title/TitleLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // When tab 1 is already selected, its panel is initialised directly. Otherwise,
            // assigning SelectIndex switches tabs, and the attack panel is initialised only if
            // that change reaches Tab_OnSelectChanged.
            if (_tab.SelectIndex == 1){
                _attackPanel.Init();
            }else{
                _tab.SelectIndex = 1;
            }
            // The win/lose panel is refreshed on every Init, even though tab 1 is the one shown.
            _winLosePanel.Init();
            // When GetCurrentLine returns 0, the role-attack tab is hidden and the alternate title
            // is used; any other value shows the tab with the normal title.
            if (GuildWarNewManager.GetCurrentLine() == 0)
            {
                _tab.items[3].target.gameObject.SetActive(false);
                _title.text = LangDefined.GetText("候补奖励");
            }
            else
            {
                _tab.items[3].target.gameObject.SetActive(true);
                _title.text = LangDefined.GetText("奖励");
            }
        }

        public override void OnClose(GameObject button = null)
        { }

        public override void OnDestory()
        { }

        public override void OnDisable()
        {
            _tab.OnSelectChanged -= Tab_OnSelectChanged;
        }

        public override void OnEnable()
        {
            _tab.OnSelectChanged += Tab_OnSelectChanged;
        }

        private void Tab_OnSelectChanged(int index)
        {
            // Every selection re-initialises the matching sub-panel, so its content is rebuilt
            // each time its tab is chosen; indices outside 0 to 3 do nothing.
            if (index == 0)
            {
                _winLosePanel.Init();
            }
            else if (index == 1)
            {
                _attackPanel.Init();
            }
            else if (index == 2)
            {
                _rankPanel.Init();
            }else if(index == 3)
            {
                _roleAttackScorePanel.Init();
            }
        }

        public override void Start()
        { }


    }
}
