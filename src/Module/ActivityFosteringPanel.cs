/*
 * Groups the activity's child fostering definitions by hero unit id, shows one tab per hero and
 * fills a looping scroll view with one item per definition of the selected hero. Init rebuilds the
 * grouping, the tabs and the list, and starts a once-per-second refresh of the time label. A tab
 * click changes the selection and rebuilds the list. Tabs are pooled in _itemList and reused by
 * index, with surplus ones hidden and their unit id cleared. OnEnable and OnDisable add and remove
 * tab click handlers, and OnDisable and OnDestory stop the timer.
 */
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
namespace Dalnoro.Module
{
    public class ActivityFosteringPanel : IGameHotFixActivityPanelInterface
    {
        private ActivityFosteringHero _fosteingHero;
        /// <summary>
        /// Tabs in creation order; slot i is reused for the i-th dictionary entry on every refresh.
        /// </summary>
        private List<ActivityFosteringHero> _itemList = new List<ActivityFosteringHero>();
        private UIScrollView _tabSv;
        private UIGrid _tabGrid;
        /// <summary>
        /// Unit id mapped to its definitions, kept in child list order.
        /// </summary>
        private Dictionary<uint, List<ActivityFosteringDefinition>> _dict = new Dictionary<uint, List<ActivityFosteringDefinition>>();
        private UILabel _desLabel;
        private UILabel _timeLabel;
        private HotfixCurrencyLoopScrollView _svList;
        private PrefabMount _prefabMount;
        #region 预制体
        private GameObject ActivityFosteingHero;
        private GameObject ActivityFosteingItem;
        #endregion
        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            ActivityFosteingHero = _prefabMount.GetGameObject("ActivityFosteringHero");
            ActivityFosteingItem = _prefabMount.GetGameObject("ActivityFosteringItem");
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _tabSv = transform.Find("TabScrollView").GetComponent<UIScrollView>();
            _tabGrid = _tabSv.transform.Find("Grid").GetComponent<UIGrid>();
            _svList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            var grid = _svList.transform.Find("Grid").GetComponent<UIGrid>();
            // A grid maxPerLine of 0 is passed as 1, so the loop scroll view always gets at least
            // one cell per line.
            var maxPerLine = grid.maxPerLine == 0 ? 1 : grid.maxPerLine;
            _svList.ConfigScrollView(ActivityFosteingItem, ArrangeDirection.HORIZONTAL, grid.cellWidth, grid.cellHeight, 0, maxPerLine, false);
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            // Clearing the selection lets RefreshHeroList select the first tab it fills.
            _fosteingHero = null;
            _dict.Clear();
            uint unitId = 0;
            List<ActivityFosteringDefinition> list = null;
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                var child = activityInfo.definition.childList[i] as ActivityFosteringDefinition;
                // Consecutive children with the same unit id go straight into the current list;
                // any other child looks up or creates its list, so unit ids 5, 5, 7, 5 give 5 with
                // three entries and 7 with one.
                if (child.unitId == unitId && list != null)
                {
                    list.Add(child);
                }
                else
                {
                    unitId = child.unitId;
                    if (!_dict.TryGetValue(unitId, out list))
                    {
                        list = new List<ActivityFosteringDefinition>();
                        _dict[unitId] = list;
                    }
                    list.Add(child);
                }
            }
            RefreshHeroList();
            RefreshList();
            RefreshTime();
            // Removing before adding keeps a single timer registration when Init runs again.
            Tick.RemoveSecondsInvoke(RefreshTime);
            Tick.AddSecondsInvoke(RefreshTime);
        }

        private void RefreshTime()
        {
            ActivityManager.GetActivityTimeDes(out var timeDes, activityInfo);
            _timeLabel.text = timeDes;
        }

        private void RefreshHeroList()
        {
            int i = 0;
            foreach (var item in _dict)
            {
                var hero = GetHeroItem(i);
                i++;
                hero.Init(item.Key);
                if (_fosteingHero == null)
                {
                    _fosteingHero = hero;
                }
            }
            for (int j = i; j < _itemList.Count; j++)
            {
                var item = _itemList[j];
                item.gameObject.SetActive(false);
                // Hidden tabs get unit id 0 so they match no group.
                item.unitId = 0;
            }
            _tabGrid.Reposition();
            _tabSv.ResetPosition();
        }

        private void RefreshList()
        {
            // The description comes from the first definition of the selected hero; each
            // definition is wrapped under the "def" key, which is the key
            // ActivityFosteringItem.Init reads.
            if (_fosteingHero != null)
            {
                _fosteingHero.SetSelect(true);
                if (_dict.TryGetValue(_fosteingHero.unitId, out var list))
                {
                    List<HotfixCurrencyLoopBaseInfo> _loopDataList = new List<HotfixCurrencyLoopBaseInfo>();
                    for (int i = 0; i < list.Count; i++)
                    {
                        var baseInfo = list[i];
                        if (i == 0)
                        {
                            _desLabel.text = baseInfo.des;
                        }
                        HotfixCurrencyLoopBaseInfo hotfixExtendedInfo = new HotfixCurrencyLoopBaseInfo();
                        hotfixExtendedInfo.hotfixExtendedDict = new Dictionary<string, object>
                        {
                            { "def", baseInfo }
                        };
                        _loopDataList.Add(hotfixExtendedInfo);
                    }
                    _svList.Init(_loopDataList);
                }
            }
        }

        private ActivityFosteringHero GetHeroItem(int index)
        {
            // Existing tabs are reactivated; new ones are instantiated under the tab grid, get
            // their hotfix logic if not yet bound, and get their click handler only once, at
            // creation.
            if (index < _itemList.Count)
            {
                var item = _itemList[index];
                item.gameObject.SetActive(true);
                return item;
            }
            var itemGo = NGUITools.AddChild(_tabGrid.gameObject, ActivityFosteingHero);
            var hotfix = itemGo.GetComponent<HotfixItem>();
            if (hotfix.panel == null)
            {
                hotfix.InitWithHotfixName(nameof(ActivityFosteringHero));
            }
            var heroItem = hotfix.panel as ActivityFosteringHero;
            UIEventListener.Get(heroItem.gameObject).onClick += OnItemClick;
            _itemList.Add(heroItem);
            return heroItem;
        }

        private void OnItemClick(GameObject go)
        {
            var hotfix = go.GetComponent<HotfixItem>();
            if (hotfix != null && hotfix.panel is ActivityFosteringHero)
            {
                var item = hotfix.panel as ActivityFosteringHero;
                // Clicking the already selected tab does nothing; otherwise the old tab is
                // deselected and RefreshList selects the new one.
                if (item != _fosteingHero)
                {
                    if (_fosteingHero != null)
                    {
                        _fosteingHero.SetSelect(false);
                    }
                    _fosteingHero = item;
                    RefreshList();
                }
            }
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
            }
        }

        public override void OnEnable()
        {
            // Handlers are re-added for every pooled tab to match their removal in OnDisable.
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnItemClick;
            }
        }

        public override void Start()
        {
        }
    }
}
