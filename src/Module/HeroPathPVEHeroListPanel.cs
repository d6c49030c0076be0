/*
 * Shows the heroes available for this mode in a loop scroll view, with tabs for camps. Init resets
 * to tab 0 and fills _heroList with owned heroes at or above heroPathHeroLevelLimit, plus the
 * heroes from HeroPathPVEManager.GetAddHeros. RefreshUI filters that list by the selected tab and
 * sorts it. It then wraps each hero in a base info under the "hero" key that the list item reads,
 * and hands the result to the scroll view. Changing tabs reruns RefreshUI on the cached list
 * without collecting the heroes again.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class HeroPathPVEHeroListPanel : IGameHotFixPanelInterface
    {
        UILabel _noHeroLabel;
        TabBar _tab;
        HotfixCurrencyLoopScrollView _svList;
        PrefabMount _prefabMount;
        List<HeroInfo> _heroList = new List<HeroInfo>();
        public override void Awake()
        {
            maskClickClose = false;
            _noHeroLabel = transform.Find("NoHeroLabel").GetComponent<UILabel>();
            _svList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            GameObject go = _prefabMount.GetGameObject("HeroPathPVEHeroListItem");
            _svList.ConfigScrollView(go,
                                     ArrangeDirection.VERTICAL,
                                     125f,
                                     125f,
                                     0f,
                                     7,
                                     false);

            _tab = transform.Find("CampTabBar/Grid").AddComponent<TabBar>();
            _tab.Initialize(0);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Each Init starts on tab 0, which shows every camp.
            _tab.SelectIndex = 0;
            List<HeroInfo> heros = HeroManager.GetList();
            _heroList.Clear();
            foreach (HeroInfo hero in heros)
            {
                // A hero whose level equals the limit qualifies.
                if (hero.level >= ProjectDefined.GetInstance().heroPathHeroLevelLimit)
                {
                    _heroList.Add(hero);
                }
            }
            // Heroes from GetAddHeros skip the level check.
            _heroList.AddRange(HeroPathPVEManager.GetAddHeros());
            RefreshUI();
        }

        private void RefreshUI()
        {
            List<HeroInfo> showList = new List<HeroInfo>();
            // Tab 0 shows all heroes. Any other index n keeps only heroes whose definition camp
            // equals n, so tab 2 shows camp 2.
            if (_tab.SelectIndex == 0)
            {
                showList.AddRange(_heroList);
            }
            else
            {
                showList.AddRange(_heroList.FindAll(p => p.definition.camp == _tab.SelectIndex));
            }
            List<HotfixCurrencyLoopBaseInfo> heroList = new List<HotfixCurrencyLoopBaseInfo>();
            // Sorting happens after filtering, so every tab follows the same order.
            showList.Sort(UnitSortUtil.HeroSort_Lv_Rank_Camp_Id_Uid);
            for (int i = 0; i < showList.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo shopInfo = new HotfixCurrencyLoopBaseInfo();
                shopInfo.hotfixExtendedDict = new System.Collections.Generic.Dictionary<string, object>();
                shopInfo.hotfixExtendedDict["hero"] = showList[i];
                heroList.Add(shopInfo);
            }
            // The no-hero label also shows when only the selected camp tab is empty.
            _noHeroLabel.gameObject.SetActive(heroList.Count <= 0);
            _svList.Init(heroList);
        }

        public override void OnClose(GameObject button = null)
        {
        }
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // OnEnable adds these handlers and OnDisable removes them, so each enable cycle
            // subscribes exactly once.
            _svList.OnItemSelectEvent -= new System.Action<GameObject, bool>(OnItemSelectEvent);
            _tab.OnSelectChanged -= new System.Action<int>(OnSelectChanged);
        }

        public override void OnEnable()
        {
            _svList.OnItemSelectEvent += new System.Action<GameObject, bool>(OnItemSelectEvent);
            _tab.OnSelectChanged += new System.Action<int>(OnSelectChanged);
        }
        private void OnSelectChanged(int index)
        {
            RefreshUI();
        }

        private void OnItemSelectEvent(GameObject go, bool arg2)
        {

        }

        public override void Start()
        {
        }
    }
}
