/*
 * Panel with two hero lists that share the NewMysteryHeroListItem prefab. The horizontal
 * ScrollView2 list shows heroes from the manager's addHeroTemp. The vertical ScrollView list shows
 * the player's heroes that can fight, sorted by HeroSort_Lv_Rank_Camp_Id_Uid. Both lists keep only
 * heroes at or above HotProjectDefined.newMysteryAppend_HeroLimitLevel. The lists are rebuilt only
 * in Init, because the panel subscribes to no events.
 */
using System;
using System.Collections.Generic; 
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class NewMysteryHeroListPanel : IGameHotFixPanelInterface
    {
        
        HotfixCurrencyLoopScrollView _svList ;
        HotfixCurrencyLoopScrollView _svList2 ;
        private PrefabMount _perfabMount;
        private GameObject _newMysteryHeroListItem;
        private UILabel _noHeroLabel;
        private UIScrollView _scrollView2Sv;
        private UIGrid _scrollView2Grid;
        private UIScrollView _scrollViewSv;
        private UIGrid _scrollViewGrid;
        private void GenAwake()
        {
            _perfabMount = transform.GetComponent<PrefabMount>();
            _newMysteryHeroListItem = _perfabMount.GetGameObject("NewMysteryHeroListItem");
            _noHeroLabel = transform.Find("_noHeroLabel").GetComponent<UILabel>();
            _scrollView2Sv = transform.Find("ScrollView2").GetComponent<UIScrollView>();
            _scrollView2Grid = transform.Find("ScrollView2/Grid").GetComponent<UIGrid>();
            _scrollViewSv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _scrollViewGrid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
        }

        public override void Awake()
        {
            GenAwake();
            this.maskClickClose = false;
            // Each scroll view gets its own loop component, and both use the same item prefab with
            // their own grid sizes and directions.
            _svList = _scrollViewSv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            _svList2 = _scrollView2Sv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            _svList.ConfigScrollView(_newMysteryHeroListItem, ArrangeDirection.VERTICAL, _scrollViewGrid.cellWidth, _scrollViewGrid.cellHeight,0, _scrollViewGrid.maxPerLine);
            _svList2.ConfigScrollView(_newMysteryHeroListItem, ArrangeDirection.HORIZONTAL, _scrollView2Grid.cellWidth, _scrollView2Grid.cellHeight,0, _scrollView2Grid.maxPerLine);

        }
       
        public override void Init(object obj = null, bool isResume = false)
        {
            RefreshList();
        }
        private void RefreshList()
        {
            List<HotfixCurrencyLoopBaseInfo> addedInfos = new List<HotfixCurrencyLoopBaseInfo>();
            // addHeroTemp is walked as key and value pairs, and each value is the HeroInfo placed
            // under "heroInfo" for the item.
            foreach (var item in NewMysteryAppendManager.addHeroTemp)
            {
                // The level limit is inclusive, e.g. with a limit of 60 a level 60 hero is listed
                // and a level 59 hero is not.
                if (item.Value.level >= HotProjectDefined.newMysteryAppend_HeroLimitLevel)
                {

                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["heroInfo"] = item.Value;
                    addedInfos.Add(info);
                }
            }
            _svList2.Init(addedInfos);
            List<HotfixCurrencyLoopBaseInfo> heroInfos = new List<HotfixCurrencyLoopBaseInfo>();
            List<HeroInfo> heroList = HotfixHeroManager.GetCanFightHeroList();
            // The list is sorted before the level filter, so the heroes that pass it keep the
            // sorted order.
            heroList.Sort(UnitSortUtil.HeroSort_Lv_Rank_Camp_Id_Uid);
            foreach (var item in heroList)
            {
                if (item.level >= HotProjectDefined.newMysteryAppend_HeroLimitLevel)
                {
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["heroInfo"] = item;
                    heroInfos.Add(info);
                }
            }
            _svList.Init(heroInfos);

            // The label depends on heroList, counted before the level filter, and not on the added
            // heroes list.
            _noHeroLabel.gameObject.SetActive(heroList.Count==0);
        }
        public override void OnClose(GameObject button = null)
        {
        }

       
        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }
    }
}
