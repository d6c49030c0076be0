/*
 * Shows the reward lists of one gear level as a tab bar over a vertical scrolling list. Awake
 * builds the list from the "GearAwardItem" template and sets up the tab bar. Init takes a
 * GearLevelDefinition and fills one tab for each prize id that has a non-empty prize list. Each
 * tab is labelled with the type name of that list's first prize, and the tabs left over are
 * hidden. Selecting a tab rebuilds the list from that tab's prizes. The selection handler is
 * attached in OnEnable and detached in OnDisable.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GearAwardPanel : IGameHotFixPanelInterface
    {
        private TabBar _tab;
        private HotfixCurrencyLoopScrollView _svList;
        private PrefabMount _prefabMount;

        private GearLevelDefinition _levelDef;
        private List<int> _tabPrizeIdx = new List<int>();
        #region 基本方法

        public override void Awake()
        {
            maskClickClose = false;

            _prefabMount = transform.GetComponent<PrefabMount>();

            _svList = transform.Find("Sv").AddComponent<HotfixCurrencyLoopScrollView>();
            var item = _prefabMount.GetGameObject("GearAwardItem");
            _svList.ConfigScrollView(item, ArrangeDirection.VERTICAL, 110, 110);

            _tab =transform.Find("TabBar").AddComponent<TabBar>();
            _tab.Initialize("Item");
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            _levelDef = obj as GearLevelDefinition;
            // A missing definition or an empty prizeId array hides the module and returns before
            // the tabs are touched, so the tabs and _tabPrizeIdx keep whatever the last successful
            // Init left.
            if (_levelDef == null || _levelDef.prizeId == null || _levelDef.prizeId.Length == 0)
            {
                UIManager.HideModule(HotfixUIModuleName.GearAwardPanel);
                return;
            }

            // Tabs are filled in order only for prize ids with a non-empty list, so each tab
            // records the prizeId index it shows.
            _tabPrizeIdx.Clear();
            int count = 0;
            for (int i = 0; i < _levelDef.prizeId.Length; i++)
            {
                var prizeList = GearPrizeDefined.GetInstance().GetListById(_levelDef.prizeId[i]);
                // The count check drops prize ids once every tab is used. Example: with 3 tabs and
                // prize ids A (empty), B, C, D, the tabs show B, C and D, and _tabPrizeIdx becomes
                // [1, 2, 3].
                if (prizeList != null && prizeList.Count > 0 && count < _tab.items.Count)
                {
                    var item = _tab.items[count];
                    item.target.gameObject.SetActive(true);
                    // Passing true also finds labels on inactive children, and every label on the
                    // tab gets the same name.
                    var labels = item.target.GetComponentsInChildren<UILabel>(true);
                    if (labels != null)
                    {
                        var name = GearPrizeDefined.GetPrizeTypeName(prizeList[0].type);
                        for (int j = 0; j < labels.Length; j++)
                        {
                            labels[j].text = name;
                        }
                    }
                    _tabPrizeIdx.Add(i);
                    count++;
                }
            }
            // Tabs past the last filled one are hidden, so only entries in _tabPrizeIdx can be
            // seen.
            for (int i = count; i < _tab.items.Count; i++)
            {
                _tab.items[i].target.SetActive(false);
            }

            _tab.SelectIndex = 0;
        }
        public override void OnClose(GameObject button = null)
        {

        }
        public override void OnDestory()
        {

        }
        public override void OnDisable()
        {
            _tab.OnSelectChanged -= OnSelectChanged;
            // The index is reset only after the handler is removed, so the reset never reaches
            // OnSelectChanged.
            _tab.SelectIndex = -1;


        }
        public override void OnEnable()
        {
            _tab.OnSelectChanged += OnSelectChanged;
        }

        private void OnSelectChanged(int obj)
        {
            // Guards against tab indices past the filled tabs, since the tab bar may hold more
            // tabs than prize ids.
            if (obj >= _tabPrizeIdx.Count)
                return;

            var prizeList = GearPrizeDefined.GetInstance().GetListById(_levelDef.prizeId[_tabPrizeIdx[obj]]);
            if (prizeList == null)
            {
                // A null prize list empties the scroll view instead of leaving the previous tab's
                // entries.
                _svList.Init(null, -1);
                return;
            }

            // Each prize definition is wrapped in its own info object under the key "def".
            var infoList = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < prizeList.Count; i++)
            {
                var baseInfo = new HotfixCurrencyLoopBaseInfo();
                baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                baseInfo.hotfixExtendedDict["def"] = prizeList[i];
                infoList.Add(baseInfo);
            }

            _svList.Init(infoList, -1);
        }

        public override void Start()
        {

        }

        #endregion
    }
}
