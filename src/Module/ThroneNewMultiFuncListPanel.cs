/*
 * Hosts three throne lists behind one tab bar: score ranking, rank rewards and the log. Awake
 * wires each group to its item prefab. Init stores the open position and selects the tab given by
 * the open data's flag. OnTabSelected is reached only through OnSelectChanged while the panel is
 * enabled; it shows the chosen group and initializes it with that position.
 */
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module {
    /// <summary>
    /// pos is passed on to whichever group is shown, and flag is the tab index to select.
    /// </summary>
    public class ThroneNewMultiFuncListPanelOpenData {
        public int pos;
        public int flag;//0:排名 1:奖励 2:日志
    }
    public class ThroneNewMultiFuncListPanel : IGameHotFixPanelInterface {

        private TabBar _tabBar;
        private UILabel _titleLabel;
        private ThroneScoreRankGroup _rankGroup;
        private ThroneRankAwardGroup _rankAwardGroup;
        private ThroneLogGroup _logGroup;

        public static int FLAG_rank = 0;
        public static int FLAG_rankAward = 1;
        public static int FLAG_Log = 2;

        public override void Awake() {
            var prefabMount = transform.GetComponent<PrefabMount>();

            _titleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();

            _tabBar = transform.Find("_TabBarGo").AddComponent<TabBar>();
            _tabBar.Initialize();
            // -1 leaves no tab selected until Init picks one; OnDisable restores this state.
            _tabBar.SelectIndex = -1;

            // Each group receives its item prefab from the PrefabMount before Awake2 runs.
            _rankGroup = transform.Find("ScoreRankGroup").AddHotfixItemComponent<ThroneScoreRankGroup>();
            _rankGroup.perfabItem = prefabMount.GetGameObject(nameof(ThroneScoreRankItem));
            _rankGroup.Awake2();
            _rankAwardGroup = transform.Find("RankAwardGroup").AddHotfixItemComponent<ThroneRankAwardGroup>();
            _rankAwardGroup.perfabItem = prefabMount.GetGameObject(nameof(ThroneScoreRankAwardItem));
            _rankAwardGroup.Awake2();
            _logGroup = transform.Find("ThroneLogGroup").AddHotfixItemComponent<ThroneLogGroup>();
            _logGroup.perfabItem = prefabMount.GetGameObject(nameof(ThroneLogItem));
            _logGroup.Awake2();
        }
        private int _pos;
        public override void Init(object obj = null, bool isResume = false)
        {
            // Any other argument, null included, changes nothing, so _pos keeps its previous
            // value.
            if (obj is ThroneNewMultiFuncListPanelOpenData)
            {
                var data = obj as ThroneNewMultiFuncListPanelOpenData;
                _pos = data.pos;
                _tabBar.SelectIndex = data.flag;
            }
        }

        private void OnTabSelected(int index)
        {
            // Only the group matching index stays active; an index outside 0 to 2, such as -1,
            // hides all three and leaves the title unchanged.
            _rankGroup.gameObject.SetActive(index == FLAG_rank);
            _rankAwardGroup.gameObject.SetActive(index == FLAG_rankAward);
            _logGroup.gameObject.SetActive(index == FLAG_Log);
            if (index == FLAG_rank) {
                _titleLabel.text = LangDefined.GetText("王座排名");
                // Six-throne handlers also pass the position as the second argument: with pos 3
                // the call is Init(RankType, 3, 3, 0), and otherwise it is Init(RankType, 0, 3,
                // 0).
                if (ThroneNewManager.curHandler is BaseSixThroneHandler)
                {
                    _rankGroup.Init(ThroneNewManager.curHandler.RankType, _pos, _pos, 0);
                }
                else
                {
                    _rankGroup.Init(ThroneNewManager.curHandler.RankType,0, _pos, 0);
                }
            }
            if (index == FLAG_rankAward)
            {
                _titleLabel.text = LangDefined.GetText("王座排名");
                _rankAwardGroup.Init(_pos);
            }

            if (index == FLAG_Log) {
                // Every tab sets the same title key.
                _titleLabel.text = LangDefined.GetText("王座排名");
                _logGroup.Init(_pos);
            }
        }

        public override void OnClose(GameObject button = null) {
            
        }

        public override void Start() {
            
        }

        public override void OnDestory() {
            
        }

        public override void OnEnable() {
            _tabBar.OnSelectChanged += OnTabSelected;
        }

        public override void OnDisable() {
            // Resetting before unsubscribing returns the bar to the no-selection state that Awake
            // left it in.
            _tabBar.SelectIndex = -1;
            _tabBar.OnSelectChanged -= OnTabSelected;
        }
    }
}
