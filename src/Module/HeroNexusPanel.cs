/*
 * Shows every fetter definition in a filterable loop scroll list, either for the local player or,
 * when Init gets another role id, for that player using their farm info's fetter list. Tabs form
 * two groups: tab 0 expands sub-tabs 1-4, which filter fetters that are not active (not in the
 * list, for another player), and tab 5 expands sub-tabs 6-9, which filter active or listed ones.
 * Clicks change the selection, RefreshTab shows or hides sub-tabs, and RefreshList rebuilds the
 * entries; HeroFetterManager events received while enabled also call RefreshList.
 */
using System;
using System.Collections.Generic;
using hot;
using Dalnoro.App.User;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App.Scene;
using Dalnoro.App;
using Dalnoro.Enums;
using Dalnoro.App.Award;
using Dalnoro.App.Notify;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	class HeroNexusPanel : IGameHotFixPanelInterface
	{
		public UIGrid tabGrid;
		public UIScrollView tabSv;
		public List<ToggleButton> listTabs = new List<ToggleButton>();

		public UIScrollView itemSv;
		public bool _activeTabs;
		public bool _unactiveTabs;
		List<HeroFetterDefiniton> sortList = new List<HeroFetterDefiniton>();
		public GameObject helpBtn;


		public GameObject emptyFlag;
		public HotfixCurrencyLoopScrollView _loopSv;
		/// <summary>
		/// 0 or the local role id selects the local view; any other value makes RefreshList show
		/// that player's fetters.
		/// </summary>
		public uint roleId;
		public override void Awake()
		{
			maskClickClose = false;
			var prefab = transform.GetComponent<PrefabMount>();
			var _tab1 = transform.Find("_tabScrollView/Grid");

			tabGrid = _tab1.GetComponent<UIGrid>();
			tabSv = _tab1.GetComponentInParent<UIScrollView>();
			for (var i = 0; i < _tab1.childCount; i++)
			{
				listTabs.Add(_tab1.GetChild(i).GetComponent<ToggleButton>());
			}
			var gridTabs = transform.Find("_Scroll View/Grid").GetComponent<UIGrid>();
			itemSv = transform.Find("_Scroll View").GetComponent<UIScrollView>();
			_loopSv = itemSv.transform.AddComponent<HotfixCurrencyLoopScrollView>();
			_loopSv.ConfigScrollView(prefab.GetGameObject(typeof(HeroNexusListItem).Name), ArrangeDirection.Horizontal, gridTabs.cellWidth, gridTabs.cellHeight, 0, gridTabs.maxPerLine, true);
			helpBtn = transform.Find("_HelpButton").gameObject;
			emptyFlag = transform.Find("emptyLabel").gameObject;

		}
    
		public override void Init(object obj = null, bool isResume = false)
		{
			// A null argument means the local player; otherwise the value is converted to a role
			// id.
			roleId = obj != null ? Convert.ToUInt32(obj) : 0;
			if (roleId == 0 || roleId == UserManager.roleId)
            {
				// Local view only: initialises the manager state and exchanges the guide award
				// once, when it is defined and has zero recorded times.
				var def = AwardDefined.GetInstance().GetAwardDefinition(HeroFetterManager.GuidAward);
				HeroFetterManager.Init();
				if (def != null && AwardManager.GetTimes(HeroFetterManager.GuidAward) == 0)
				{
					AwardManager.Exchange(HeroFetterManager.GuidAward);
				}
			}
			
			// Tabs are reset before the list is built because RefreshList filters by the current
			// tab selection.
			RestTab();
			RefreshTab();
			RefreshList();
		}
		public void RefreshList()
		{
			sortList.Clear();
			var fetterDefs = HeroFetterDefined.GetInstance().GetAllDefs();
			sortList.AddRange(fetterDefs);
			var shoLlist = new List<HotfixCurrencyLoopBaseInfo>();
			HomeworldFarmInfo other = null;
			// Another player's view: entries are sorted only by quality and id, ownership comes
			// from the farm info, and each entry carries "otherInfo" 1 or 0 for the list item.
			if (roleId != 0 && roleId != UserManager.roleId)
            {
				sortList.Sort(ShowOhterFetterSort);
				other = HomeworldFarmManager.GetInfo(roleId);
				foreach (var heroInfo in sortList)
				{
					var baseInfo = new HotfixCurrencyLoopBaseInfo();
					var other_have = other.fetters.Contains(heroInfo.id);
					if (!other_have)
                    {
						// A fetter of quality q in the first group is kept when tab q-2 or tab 1
						// is selected, so q = 4 needs tab 2 or tab 1. The second group checks tab
						// q+3 or tab 6, so q = 4 needs tab 7 or tab 6.
						if (!listTabs[heroInfo.quality - 2].selected && !listTabs[1].selected)
						{
							continue;
						}
					} else
                    {
						if (!listTabs[heroInfo.quality + 3].selected && !listTabs[6].selected)
						{
							continue;
						}
					}
					baseInfo.uid = heroInfo.id;
					baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
					baseInfo.hotfixExtendedDict["info"] = heroInfo;
					baseInfo.hotfixExtendedDict["otherInfo"] = other_have ? 1 : 0;
					shoLlist.Add(baseInfo);
				}
			}
			else
            {
				sortList.Sort(ShowFetterSort);
				foreach (var heroInfo in sortList)
				{
					var baseInfo = new HotfixCurrencyLoopBaseInfo();
					var info = HeroFetterManager.GetInfo(heroInfo.id);
					if (info == null || !info.active)
					{
						if (!listTabs[heroInfo.quality - 2].selected && !listTabs[1].selected)
						{
							continue;
						}
					}
					else
					{
						if (!listTabs[heroInfo.quality + 3].selected && !listTabs[6].selected)
						{
							continue;
						}
					}
					baseInfo.uid = heroInfo.id;
					baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
					baseInfo.hotfixExtendedDict["info"] = heroInfo;
					shoLlist.Add(baseInfo);
				}
			}
			
			// The empty marker shows when the filters drop every entry.
			emptyFlag.SetActive(shoLlist.Count == 0);
			_loopSv.Init(shoLlist);
		}
		/// <summary>
		/// Orders own fetters: those with local info before those without; between two inactive
		/// infos, activatable first; then higher quality first and lower id first. Example: x at
		/// quality 5 and y at quality 3, both without info, returns -1, so x comes first.
		/// </summary>
		int ShowFetterSort(HeroFetterDefiniton x, HeroFetterDefiniton y)
		{
			var infox = HeroFetterManager.GetInfo(x.id);
			var infoy = HeroFetterManager.GetInfo(y.id);
			if (infox == null && infoy != null)
			{
				return 1;
			}
			else if (infox != null && infoy == null)
			{
				return -1;
			}

			if (infox != null && infoy != null && !infox.active && !infoy.active)
			{
				if (infox.canActive && !infoy.canActive)
				{
					return -1;
				}
				else if (!infox.canActive && infoy.canActive)
				{
					return 1;
				}
			}
			//品质
			if (x.quality < y.quality)
			{
				return 1;
			}
			else if (x.quality > y.quality)
			{
				return -1;
			}

			//id
			if (x.id < y.id)
			{
				return -1;
			}
			else if (x.id > y.id)
			{
				return 1;
			}

			return 0;
		}
		/// <summary>
		/// Same quality-descending then id-ascending order, with no local state involved.
		/// </summary>
		int ShowOhterFetterSort(HeroFetterDefiniton x, HeroFetterDefiniton y)
		{
			//品质
			if (x.quality < y.quality)
			{
				return 1;
			}
			else if (x.quality > y.quality)
			{
				return -1;
			}

			//id
			if (x.id < y.id)
			{
				return -1;
			}
			else if (x.id > y.id)
			{
				return 1;
			}

			return 0;
		}
		/// <summary>
		/// Keeps a single sub-tab selected across both groups: with index 7, tab 7 is selected and
		/// tabs 1-4, 6, 8 and 9 are cleared, while headers 0 and 5 are left untouched.
		/// </summary>
		public void TabOnceLimit(int index)
		{
			for (var i = 1; i <= 4; i++)
			{
				listTabs[i].selected = i == index;
			}
			for (var i = 6; i <= 9; i++)
			{
				listTabs[i].selected = i == index;
			}
		}
		/// <summary>
		/// Sub-tabs are visible only while their group header is selected; the grid and scroll view
		/// are then laid out again.
		/// </summary>
		public void RefreshTab()
		{
			for (int i = 1; i <= 4; i++)
			{
				listTabs[i].gameObject.SetActive(listTabs[0].selected);
			}
			for (int i = 6; i <= 9; i++)
			{
				listTabs[i].gameObject.SetActive(listTabs[5].selected);
			}
			tabGrid.Reposition();
			tabSv.ResetPosition();
		}
		/// <summary>
		/// Default state: both group headers and tab 1 selected, every other tab cleared.
		/// </summary>
		public void RestTab()
		{
			_activeTabs = true;
			_unactiveTabs = true;
			for (int i = 0; i < listTabs.Count; i++)
            {
				if (i == 0 || i == 1 || i == 5)
				{
					listTabs[i].selected = true;
				}
                else
                {
					listTabs[i].selected = false;
				}
            }
			RefreshTab();
		}


		public override void OnClose(GameObject button = null)
		{
		}

		public override void OnDestory()
		{
			
		}

		/// <summary>
		/// Removes exactly the handlers OnEnable adds, so the static manager events stop reaching
		/// this panel while it is disabled.
		/// </summary>
		public override void OnDisable()
		{
			foreach (var item in listTabs)
			{
				UIEventListener.Get(item).onClick -= OnClickTab;
			}

			UIEventListener.Get(helpBtn).onClick -= OnClickHelp;
			HeroFetterManager.OnAddInfoEvent -= OnAddInfo;
			HeroFetterManager.OnReqInitBack -= OnInitInfo;
			HeroFetterManager.OnReqSetActiveBack -= OnReqSetActiveBack;
			HeroFetterManager.OnReqSetInactiveBack -= OnReqSetInActiveBack;
		}

		public override void OnEnable()
		{
			foreach (var item in listTabs)
			{
				UIEventListener.Get(item).onClick += OnClickTab;
			}

			UIEventListener.Get(helpBtn).onClick += OnClickHelp;
			HeroFetterManager.OnAddInfoEvent += OnAddInfo;
			HeroFetterManager.OnReqInitBack += OnInitInfo;
			HeroFetterManager.OnReqSetActiveBack += OnReqSetActiveBack;
			HeroFetterManager.OnReqSetInactiveBack += OnReqSetInActiveBack;
		}
		void OnClickHelp(GameObject go)
		{
			UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("Fetters"));
		}
		void OnReqSetInActiveBack(uint obj)
		{
			RefreshList();
		}

		void OnReqSetActiveBack(uint obj)
		{
			RefreshList();
		}

		void OnAddInfo(uint obj)
		{
			RefreshList();
		}
		void OnInitInfo()
		{
			RefreshList();
		}
		/// <summary>
		/// Header clicks only toggle expansion and leave the list as it is; tabs 1 and 6 rebuild
		/// the list without RefreshTab; any other sub-tab also calls RefreshTab after TabOnceLimit.
		/// </summary>
		void OnClickTab(GameObject go)
		{
			if (go == listTabs[0].gameObject)
			{
				listTabs[0].selected = !listTabs[0].selected;
				RefreshTab();
			}
			else if (go == listTabs[5].gameObject)
			{
				listTabs[5].selected = !listTabs[5].selected;
				RefreshTab();
			}
			else if (go == listTabs[1].gameObject)
			{
				TabOnceLimit(1);
				RefreshList();
			}
			else if (go == listTabs[6].gameObject)
			{
				TabOnceLimit(6);
				RefreshList();
			}
			else
            {
				var index = listTabs.FindIndex(p => p.gameObject == go);
				TabOnceLimit(index);
				RefreshTab();
				RefreshList();
			}
		}

		public override void Start()
		{

		}
	}
}
