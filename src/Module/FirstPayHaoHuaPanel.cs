/*
 * Two panel scripts that show pay-prize activities. FirstPayHaoHuaPanel takes one activity or a
 * list and creates or reuses a group item for the first one. It hides itself once every child of
 * that activity is claimed. FirstPayHaoHuaPanel2 gathers a root activity plus its related payPrize
 * activities and builds one tab per activity. For the tab at curIndex it shows either
 * FirstPayGroup or FirstPayHaoHuaGroup2, moving to the next tab when the shown one is fully
 * claimed. Both read prefabs from the PrefabMount on the panel object in Awake, so Awake must run
 * before Init.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    /// <summary>
    /// Hosts FirstPayHaoHuaGroup items under a grid; Init only ever builds or refreshes the group
    /// at index 0.
    /// </summary>
    class FirstPayHaoHuaPanel : IGameHotFixPanelInterface
    {
        UnityEngine.GameObject FirstPayGroup;
        UnityEngine.GameObject tabPerfab;
        UnityEngine.Transform _sv;
        UIGrid _grid;
        PrefabMount _prefabMount;
        List<ActivityInfo> _infos;
        public override void Awake()
        {
            maskClickClose = false;
            _sv = transform.Find("PanelScroller");
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            FirstPayGroup = _prefabMount.GetGameObject("FirstPayHaoHuaGroup");
            tabPerfab = _prefabMount.GetGameObject("FirstPayHaoHuaTabItem");
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // A single activity is wrapped in a new list and marked as looked at. A list is kept
            // as given, without that marking. Any other argument leaves _infos from a previous
            // Init.
            if (obj is ActivityInfo)
            {
                _infos = new List<ActivityInfo>();
                _infos.Add(obj as ActivityInfo);
                ActivityManager.SetActivityLook(obj as ActivityInfo);
            }
            else if (obj is List<ActivityInfo>)
            {
                _infos = obj as List<ActivityInfo>;
            }

            RefreshUI(0);
        }

        List<FirstPayHaoHuaGroup> _firstPayList = new List<FirstPayHaoHuaGroup>();
        void RefreshUI(int index)
        {
            if (_infos != null && _infos.Count > index)
            {
                // Reuses the group at this index if it exists; otherwise it clones the prefab,
                // runs its awake step, and assigns the tab prefab before calling Init.
                if (index < _firstPayList.Count)
                {
                    _firstPayList[index].gameObject.SetActive(true);
                    _firstPayList[index].Init(_infos[index]);
                }
                else
                {
                    HotfixItem com = NGUITools.AddChild(_grid.gameObject, FirstPayGroup).GetComponent<HotfixItem>();
                    com.InitAwake();
                    FirstPayHaoHuaGroup firstPayGroup = com.panel as FirstPayHaoHuaGroup;
                    _firstPayList.Add(firstPayGroup);
                    firstPayGroup.tabItemPerfab = tabPerfab;
                    firstPayGroup.Init(_infos[index]);
                }
            }
            // Check runs even when index is past the end of _infos.
            Check();
        }
        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
        }
        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
        }
        public override void Start()
        {
        }
        void OnGetActivityAwardEvent(uint id, uint subid, string str)
        {
        }

        void OnServicePushActivityChange(uint id, bool flag)
        {
        }
        void OnGetActivityListInfo()
        {
        }
        /// <summary>
        /// getAll is set as soon as any child of the first activity is not fully claimed. When
        /// every child reports IsGetAwardOver true, the panel hides itself. An activity with no
        /// children also hides it, since the loop never sets getAll.
        /// </summary>
        void Check()
        {
            if (_infos != null && _infos.Count > 0)
            {
                var activityInfo = _infos[0];
                bool getAll = false;
                for (int j = 0; j < activityInfo.definition.childList.Count; j++)
                {
                    if (!ActivityManager.IsGetAwardOver(activityInfo.definition.childList[j] as ActivityPayPrizeDefinition))
                    {
                        getAll = true;
                        break;
                    }
                }

                if (!getAll)
                {
                    UIManager.HideModule(HotfixUIModuleName.FirstPayHaoHuaPanel);
                }
            }
        }
    }
    /// <summary>
    /// Shows one activity at a time, chosen by curIndex through the tab list. The content is
    /// FirstPayGroup for more than one child and FirstPayHaoHuaGroup2 for exactly one.
    /// </summary>
    class FirstPayHaoHuaPanel2 : IGameHotFixPanelInterface
    {
        UnityEngine.GameObject tabPerfab;
        FirstPayGroup firstPayGroup;
        FirstPayHaoHuaGroup2 firstPayGroup2;
        UnityEngine.Transform _sv;
        PrefabMount _prefabMount;
        List<FirstPayHaoHuaTabItem> _tabList = new List<FirstPayHaoHuaTabItem>();
        List<ActivityInfo> _infos;
        UIScrollView _tabSv;
        UIGrid _tabGrid;
        /// <summary>
        /// Index into _infos of the shown activity; Init sets it to 0 and tab clicks change it.
        /// </summary>
        public uint curIndex;

        public override void Awake()
        {
            maskClickClose = false;
            _sv = transform.Find("PanelScroller");
            _prefabMount = transform.GetComponent<PrefabMount>();
            tabPerfab = _prefabMount.GetGameObject("FirstPayHaoHuaTabItem");
            // Both content groups are existing child objects; FirstPayGroup gets its day-row
            // prefab here, before any Init call reaches its RefreshList.
            firstPayGroup2 = HotfixUIUtil.AddHotfixItemComponent<FirstPayHaoHuaGroup2>(transform.Find("PanelScroller/Grid/FirstPayHaoHuaGroup2"));
            firstPayGroup = HotfixUIUtil.AddHotfixItemComponent<FirstPayGroup>(transform.Find("PanelScroller/Grid/FirstPayGroup"));
            firstPayGroup.FirstPayDayItem = _prefabMount.GetGameObject("FirstPayDayItem");
            _tabSv = transform.Find("tabScroll View").GetComponent<UIScrollView>();
            _tabGrid = _tabSv.transform.Find("Grid").GetComponent<UIGrid>();
            UIUtil.UpdatePanelOrder(_tabSv.GetComponent<UIPanel>(), 4);

        }
        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj is ActivityInfo)
            {
                _infos = new List<ActivityInfo>();
                var afact = obj as ActivityInfo;
                _infos.Add(afact);
                // Related ids that resolve to an activity of type "payPrize" are appended after
                // the root, so the root is always tab 0; missing or other-type ids are skipped.
                foreach (var item in afact.definition.relationIds)
                {
                    var realact = ActivityManager.GetActivityInfo(item);
                    if (realact != null && realact.definition.type == "payPrize")
                    {
                        _infos.Add(realact);
                    }
                }
                curIndex = 0;
                // With needCheck, RefreshUI may already advance to a later tab through Check,
                // which calls RefreshTab before any tabs exist on first open. RefreshList and
                // RefreshTab below then bring the tabs up to date.
                RefreshUI((int)curIndex, true);
                ActivityManager.SetActivityLook(obj as ActivityInfo);

            }
            RefreshList();
            RefreshTab();
        }
        /// <summary>
        /// Marks the tab whose index equals curIndex as selected and writes each tab's step/payNum
        /// progress, so step 30 with payNum 98 gives "30/98". A tab without its own activity falls
        /// back to the current activity's step.
        /// </summary>
        void RefreshTab()
        {
            foreach (var com in _tabList)
            {
                com.select.selected = com.index == curIndex;
                var info = _infos[(int)curIndex];
                if (com.activityInfo != null)
                {
                    com.label.text = $"{com.activityInfo.step}/{com.def.payNum}";
                }
                else
                {
                    com.label.text = $"{info.step}/{com.def.payNum}";
                }
                
            }
        }
        /// <summary>
        /// Each tab takes the first child definition of its activity, so a tab's payNum comes from
        /// childList[0]. Tab objects are reused by position, and new ones get ClickTabCallback
        /// once, at creation.
        /// </summary>
        void RefreshList()
        {
            int useCount = 0;
            for (int i = 0; i < _infos.Count; i++)
            {
                ActivityPayPrizeDefinition def = _infos[i].definition.childList[0] as ActivityPayPrizeDefinition;
                FirstPayHaoHuaTabItem com = null;
                if (useCount < _tabList.Count)
                {
                    com = _tabList[useCount];
                    com.gameObject.SetActive(true);
                }
                else
                {
                    UnityEngine.GameObject ob = NGUITools.AddChild(_tabGrid.gameObject, tabPerfab);
                    com = ob.AddComponent<HotfixItem>().InitWithHotfixName(nameof(FirstPayHaoHuaTabItem)).panel as FirstPayHaoHuaTabItem;
                    com.transform.AddComponent<UIDragScrollView>();
                    com.clickCallback = ClickTabCallback;
                    _tabList.Add(com);
                }

                com.Init(def, _infos[i], i);
                useCount++;
            }
            for (int i = useCount; i < _tabList.Count; i++)
            {
                _tabList[i].gameObject.SetActive(false);
            }

            _tabGrid.Reposition();
            _tabSv.ResetPosition();
        }
        void RefreshUI(int index, bool needCheck = false)
        {
            if (_infos != null && _infos.Count > index)
            {
                // At most one group is active: one child uses FirstPayHaoHuaGroup2 and more than
                // one uses FirstPayGroup. With zero children both are hidden, and the else branch
                // still initializes FirstPayHaoHuaGroup2.
                firstPayGroup2.gameObject.gameObject.SetActive(_infos[index].definition.childList.Count == 1);
                firstPayGroup.gameObject.gameObject.SetActive(_infos[index].definition.childList.Count > 1);
                if (_infos[index].definition.childList.Count > 1)
                {
                    firstPayGroup.Init(_infos[index]);
                }
                else
                {
                    firstPayGroup2.Init(_infos[index]);
                }
            }

            // Only Init asks for the check, so a tab click shows the chosen tab even if it is
            // fully claimed.
            if (needCheck)
            {
                Check();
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
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
        }
        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
        }
        public override void Start()
        {
        }
        void OnGetActivityAwardEvent(uint id, uint subid, string str)
        {
        }

        void OnServicePushActivityChange(uint id, bool flag)
        {
        }
        void OnGetActivityListInfo()
        {
        }
        /// <summary>
        /// When every child of the shown activity is claimed, moves to the next tab.
        /// ClickTabCallback calls RefreshUI without needCheck, so this advances one tab per call.
        /// With tabs 0 to 2 and tab 0 claimed, it lands on tab 1 even if tab 1 is claimed too. The
        /// last tab stays put.
        /// </summary>
        void Check()
        {
            //是否都领取完了
            if (_infos != null && _infos.Count > 0)
            {
                var activityInfo = _infos[(int)curIndex];
                bool getAll = false;
                for (int j = 0; j < activityInfo.definition.childList.Count; j++)
                {
                    if (!ActivityManager.IsGetAwardOver(activityInfo.definition.childList[j] as ActivityPayPrizeDefinition))
                    {
                        getAll = true;
                        break;
                    }
                }

                if (!getAll)
                {
                    if (curIndex < _infos.Count - 1)
                    {
                        ClickTabCallback(curIndex + 1);
                    }
                }
            }

        }

        /// <summary>
        /// Shared by tab clicks and Check; the index is set first so RefreshUI and RefreshTab read
        /// the new value.
        /// </summary>
        private void ClickTabCallback(uint index)
        {
            curIndex = index;
            RefreshUI((int)curIndex);
            RefreshTab();
        }
    }
}
