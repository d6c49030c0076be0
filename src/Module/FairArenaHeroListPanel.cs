/*
 * Shows the hero list from FairArenaManager in a vertical loop scroll view filtered by a camp tab
 * bar, and opens FairArenaHeroSetPanel for a tapped hero. Init resets the tab to 0, sorts the
 * manager's list and builds the rows. Each tab change rebuilds them. Every hero becomes a
 * HotfixCurrencyLoopBaseInfo that FairArenaHeroListItem draws.
 */
using System.Collections.Generic;
using Dalnoro.App.FairArena;
using Dalnoro.Enums;
using Dalnoro.App.Property;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class FairArenaHeroListPanel : IGameHotFixPanelInterface
    {
        private List<HeroInfo> _heroList = new List<HeroInfo>();
        private UILabel _noHeroLabel;
        private TabBar _tab;
        private HotfixCurrencyLoopScrollView _svList;
        private PrefabMount _prefabMount;
        public override void Awake()
        {
            maskClickClose = false;
            _noHeroLabel = transform.Find("NoHeroLabel").GetComponent<UILabel>();
            _svList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();

            _prefabMount = transform.GetComponent<PrefabMount>();
            
            GameObject prefabItemCard = _prefabMount.GetGameObject("FairArenaHeroListItem");

            _svList.ConfigScrollView(prefabItemCard, ArrangeDirection.VERTICAL, 125, 125, 0, 7);

            _tab = transform.Find("CampTabBar/Grid").AddComponent<TabBar>();
            _tab.Initialize(0);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _tab.SelectIndex = 0;
            FairArenaManager.SortHero();
            RefreshUI();
        }

        private void RefreshUI()
        {
            _heroList.Clear();
            // Tab 0 shows every hero. Any other tab keeps heroes whose definition camp equals the
            // tab index, so tab 2 keeps camp 2.
            if (_tab.SelectIndex == 0)
            {
                _heroList.AddRange(FairArenaManager.heroList);
            }
            else
            {
                _heroList.AddRange(FairArenaManager.heroList.FindAll((HeroInfo p) =>
                {
                    return p.definition.camp == (_tab.SelectIndex);
                }));
            }

            List<HotfixCurrencyLoopBaseInfo> List = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < _heroList.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo item = new HotfixCurrencyLoopBaseInfo();
                item.hotfixExtendedDict = new Dictionary<string, object>();
                item.hotfixExtendedDict["hero"] = _heroList[i];

                // Only the first row gets the "guide" key, which gives that cell its distinct
                // GameObject name.
                if (i == 0)
                {
                    item.hotfixExtendedDict["guide"] = true;
                }

                List.Add(item);
            }
            // The empty label is shown only when the filter leaves no rows.
            _noHeroLabel.gameObject.SetActive(List.Count <= 0);
            _svList.Init(List);
        }

        private int HeroSort(HeroInfo x, HeroInfo y)
        {
            return 0;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {

            // Removes exactly what OnEnable adds, so the handlers are never registered twice.
            _svList.OnItemSelectEvent -= OnItemSelectEvent;

            _tab.OnSelectChanged -= OnSelectChanged;
        }

        public override void OnEnable()
        {

            _svList.OnItemSelectEvent += OnItemSelectEvent;

            _tab.OnSelectChanged += OnSelectChanged;

        }

        private void OnSelectChanged(int index)
        {
            RefreshUI();
        }

        private void OnItemSelectEvent(GameObject go, bool arg2)
        {
            // Passes the tapped hero together with the current filtered _heroList. That is the
            // same list instance, which this panel clears and refills on every refresh.
            HeroInfo heroInfo = (go.GetComponent<HotfixCurrencyLoopBaseItem>().panel as FairArenaHeroListItem).heroInfo;
            if (heroInfo != null)
            {
                UIManager.ShowModule(HotfixUIModuleName.FairArenaHeroSetPanel, new object[] { heroInfo, _heroList });
            }
        }
        public override void Start()
        {
        }
    }
}
