/*
 * Shows a hero path PVE map as a horizontal looping scroll of group items, with a layer label,
 * side buttons that open related panels, and a one-click button and append button whose states
 * follow HeroPathPVEManager. Awake binds the child objects and configures the scroll view, and
 * Init loads the background, draws the current state and usually asks the manager to initialise.
 * Refresh builds the cell list from the manager's group list and can scroll to the current group.
 * OnEnable subscribes to manager, UI and butler events that call Refresh or RefreshOneButton, and
 * OnDisable removes each of the same handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JetBrains.Annotations;
using Dalnoro;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App;
using Dalnoro.UI;
using Object = UnityEngine.Object;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Dalnoro.App.Property;
using System.Reflection;
using Dalnoro.Defined.Hotfix;
using Dalnoro.App.HeroPathPVE;

namespace Dalnoro.Module
{
	/// <summary>
	/// Panel class driven through the IGameHotFixPanelInterface lifecycle: Awake, then Init, with
	/// OnEnable and OnDisable adding and removing event handlers.
	/// </summary>
	public class HeroPathPVEPanel : IGameHotFixPanelInterface
	{
		/// <summary>
		/// Looping scroll view added in Awake to the level scroll view's object; Refresh
		/// re-initialises it with a new cell list each time.
		/// </summary>
		private HotfixCurrencyLoopScrollView _layerSv;
		private GameObject _helpBtn;
		private GameObject _closeBtn;
		private UIPanel _before;
		private UILabel _layerLabel;
		private UIDynamicLoader _bgLoader;

        private GameObject _appendBtn;
		/// <summary>
		/// Resolves child objects by fixed hierarchy paths, so renaming a child in the prefab makes
		/// Find return null and the chained GetComponent call throw. Awake calls this first because
		/// the later setup reads _LevelScrollViewSv, _LevelScrollViewGrid and the group item
		/// prefab.
		/// </summary>
		private void GenAwake()
		{
			_perfabMount = transform.GetComponent<PrefabMount>();
			_heroPathPVElevelGroupItem = _perfabMount.GetGameObject("HeroPathPVElevelGroupItem");
			_heroPathPVELevelNodeItem = _perfabMount.GetGameObject("HeroPathPVELevelNodeItem");
			_LevelScrollViewSv = transform.Find("RoadPanel/_LevelScrollView").GetComponent<UIScrollView>();
			_LevelScrollViewGrid = transform.Find("RoadPanel/_LevelScrollView/Grid").GetComponent<UIGrid>();
			_heroBtn = transform.Find("Before/RightGroup/ButtonGrid/_heroBtn").gameObject;
			_buffBtn = transform.Find("Before/RightGroup/ButtonGrid/_buffBtn").gameObject;
			_reliveBtn = transform.Find("Before/RightGroup/ButtonGrid/_reliveBtn").gameObject;
			_shopBtn = transform.Find("Before/RightGroup/ButtonGrid/_shopBtn").gameObject;
            // Adds the background loader here, so Init can only run after Awake.
            _bgLoader = transform.AddComponent<UIDynamicLoader>();
            _oneButton = transform.Find("Before/OneButton").GetComponent<UIWidget>();
        }
		public override void Awake()
		{
			maskClickClose = false;
			GenAwake();
			_before = transform.Find("Before").GetComponent<UIPanel>();
			_closeBtn = transform.Find("Before/Title/CloseButton").gameObject;
			_helpBtn = transform.Find("Before/Title/HelpBtn").gameObject;
			// Puts the looping scroll component on the existing UIScrollView object and sets its
			// immediate-mode fields before ConfigScrollView is called.
			_layerSv = _LevelScrollViewSv.transform.AddComponent<HotfixCurrencyLoopScrollView>();
            _layerSv.isImmediately = true;
            _layerSv.immediatelyNum = 2;
            GameObject levelPerfab = _heroPathPVElevelGroupItem;
            HotfixCurrencyLoopBaseItem levelBaseItem = levelPerfab.GetComponent<HotfixCurrencyLoopBaseItem>();
            // The group prefab needs a HotfixCurrencyLoopBaseItem. If it has none, one is added,
            // and hotfixName points each cell at the HeroPathPVELevelGroupItem class.
            if (levelBaseItem == null)
            {
                levelBaseItem = levelPerfab.AddComponent<HotfixCurrencyLoopBaseItem>();
            }
            levelBaseItem.hotfixName = typeof(HeroPathPVELevelGroupItem).Name;
            // Keeps the grid's cell width so that Refresh can shift the view by half a cell.
            this.cellWidth = _LevelScrollViewGrid.cellWidth;
            // Horizontal layout with a single line, using the cell size from the grid in the
            // prefab.
            _layerSv.ConfigScrollView(levelPerfab, ArrangeDirection.Horizontal, _LevelScrollViewGrid.cellWidth, _LevelScrollViewGrid.cellHeight, 0f, 1, false);
			// The scroll panel gets order 2 and the Before panel gets order 5, which keeps the
			// buttons and label on a separate, higher order than the map cells.
			UIUtil.UpdatePanelOrder(_layerSv.GetComponent<UIPanel>(), 2);

			UIUtil.UpdatePanelOrder(_before, 5);
			_layerLabel = transform.Find("Before/_layerLabel").GetComponent<UILabel>();
			_appendBtn = transform.Find("Before/AppendButton").gameObject;
		}

		private PrefabMount _perfabMount;

        private GameObject _heroPathPVElevelGroupItem;
        private GameObject _heroPathPVELevelNodeItem;
        private UIScrollView _LevelScrollViewSv;
        private UIGrid _LevelScrollViewGrid;
        private GameObject _heroBtn;
        private GameObject _buffBtn;
        private GameObject _reliveBtn;
        private GameObject _shopBtn;
        private UIWidget _oneButton;
        public override void Init([CanBeNull] object obj = null, bool isResume = false)
		{
            _bgLoader.Init("Dynamic/Bg", HotfixDynamicBgFixedId.HeroPathPVEBg);
			Refresh();
			RefreshOneButton();
			// Only an explicit boolean false skips HeroPathPVEManager.Init. Null, true, or any
			// other object still calls it. Refresh and RefreshOneButton have already run at this
			// point, using whatever state the manager currently holds.
			if (obj != null && obj is bool && !Convert.ToBoolean(obj)) return;
			HeroPathPVEManager.Init();
		}

		/// <summary>
		/// During a fight the button is hidden. Otherwise it is shown, and it is grayed when the
		/// open item count is zero or less, or when the rewards were already claimed in one click.
		/// OnOneClick makes the same checks, but in the order item, quick, fight.
		/// </summary>
		private void RefreshOneButton()
		{
			if (HeroPathPVEManager.isFight)
			{
				_oneButton.gameObject.SetActive(false);
				return;
			}
			_oneButton.gameObject.SetActive(true);
            if (Dalnoro.App.Property.ItemManager.GetItemCount(HotProjectDefined.mysteryPathOpenItem) <= 0)
            {
                _oneButton.SetGray(true);
                return;
            }
			if (HeroPathPVEManager.isQuick)
			{
				_oneButton.SetGray(true);
				return;
			}
			_oneButton.SetGray(false);
		}

		/// <summary>
		/// Stays at 1 until Awake copies the grid's cell width.
		/// </summary>
		private float cellWidth = 1f;//单元格宽度
		/// <summary>
		/// Builds the cell uids as BossLevel+3, then 0, then each groupList entry, then
		/// BossLevel+2. For example, groupList [4,5,6] gives [BossLevel+3, 0, 4, 5, 6,
		/// BossLevel+2]. With reset, the start index comes from the current node's group and drops
		/// by one when it is above 1: group 3 gives 2, group 1 stays 1, and no node gives 0. After
		/// that the view moves left by half a cell. Without reset, -1 is passed as the start index.
		/// </summary>
		public void Refresh(bool reset = true)
		{
			_layerLabel.text = string.Format(LangDefined.GetText("第{0}层"), HeroPathPVEManager.layer);
			CheckShowBuffSelectPanel();
			// When no level map is loaded, the label is still set and the buff check still runs,
			// but the scroll view and the append button keep their previous state.
			if (HeroPathPVEManager.levelMaps.Count == 0) return;
            List<HotfixCurrencyLoopBaseInfo> groupLs = new List<HotfixCurrencyLoopBaseInfo>();
            List<uint> infos = HeroPathPVEManager.groupList;
			var bossInfoFirst = new HotfixCurrencyLoopBaseInfo();
			bossInfoFirst.uid = HeroPathPVEManager.BossLevel + 3;
            groupLs.Add(bossInfoFirst);
            HotfixCurrencyLoopBaseInfo firstInfo = new HotfixCurrencyLoopBaseInfo();
            firstInfo.uid = (uint)0;
			groupLs.Add(firstInfo);

            for (int i = 0; i < infos.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo d = new HotfixCurrencyLoopBaseInfo();
                d.uid = (uint)infos[i];
                groupLs.Add(d);
            }
            
            var bossInfo = new HotfixCurrencyLoopBaseInfo();
            bossInfo.uid = HeroPathPVEManager.BossLevel + 2;
            groupLs.Add(bossInfo);
			if (reset)
            {
                var node = HeroPathPVEManager.GetCurrentNode();
                int CurrentIndex = 0;
                if (node != null)
                {
                    CurrentIndex = (int)node.group;
                    if (CurrentIndex > 1)
                    {
                        --CurrentIndex;
                    }
                }
                _layerSv.Init(groupLs, CurrentIndex, false);
				_layerSv.scrollView.MoveRelative(new Vector3(-cellWidth * 0.5f, 0, 0));
			}
            else
            {
                _layerSv.Init(groupLs, -1, false);
            }

			_appendBtn.SetActive(NewMysteryAppendManager.HeroPathPVEVerify());
		}
		/// <summary>
		/// Opens the buff selection panel only when buffs are waiting to be chosen and
		/// AdventureResultPanel is not showing. OnModuleHide calls this again when that panel
		/// hides, so the selection appears afterwards.
		/// </summary>
		public void CheckShowBuffSelectPanel()
		{
			if (HeroPathPVEManager.chooseBuffs.Count > 0)
			{
				if (!UIManager.IsModuleView("AdventureResultPanel"))
					UIManager.ShowModule(HotfixUIModuleName.HeroPathPVEBuffSelectPanel);
			}
		}

		public override void OnClose(GameObject button = null)
		{
		}

		public override void OnDestory()
		{
		}

		public override void Start()
		{
		}
		/// <summary>
		/// Every handler added here is removed in OnDisable. Without the matching removal, the
		/// static manager events would keep calling a disabled panel, and enabling the panel again
		/// would stack duplicate calls.
		/// </summary>
		public override void OnEnable()
		{
			UIEventListener.Get(_buffBtn).onClick += OnClickBuffs;
			UIEventListener.Get(_heroBtn).onClick += OnClickHero;
			UIEventListener.Get(_shopBtn).onClick += OnClickShop;
			UIEventListener.Get(_reliveBtn).onClick += OnClickRevive;
			UIEventListener.Get(_helpBtn).onClick += OnClickHelp;
			UIEventListener.Get(_closeBtn).onClick += OnClickClose;
			UIEventListener.Get(_oneButton.gameObject).onClick += OnOneClick;
			UIEventListener.Get(_appendBtn.gameObject).onClick += OnClickApend;
            HeroPathPVEManager.OnNodeAction += OnEnterNode;
			HeroPathPVEManager.OnGetBox += OnGetBox;
			HeroPathPVEManager.OnFightOver += OnFightOver;
			HeroPathPVEManager.OnInit += OnInitInfo;
			UIManager.OnModuleHide += OnModuleHide;
			QuickButlerManager.OnQHeroPathPvEuickButler += OnQHeroPathPvEuickButler;
		}



		public override void OnDisable()
		{
			UIEventListener.Get(_buffBtn).onClick -= OnClickBuffs;
			UIEventListener.Get(_heroBtn).onClick -= OnClickHero;
			UIEventListener.Get(_shopBtn).onClick -= OnClickShop;
			UIEventListener.Get(_reliveBtn).onClick -= OnClickRevive;
			UIEventListener.Get(_helpBtn).onClick -= OnClickHelp;
			UIEventListener.Get(_closeBtn).onClick -= OnClickClose;
            UIEventListener.Get(_oneButton.gameObject).onClick -= OnOneClick;
            UIEventListener.Get(_appendBtn.gameObject).onClick -= OnClickApend;
            HeroPathPVEManager.OnNodeAction -= OnEnterNode;
            HeroPathPVEManager.OnGetBox -= OnGetBox;
            HeroPathPVEManager.OnFightOver -= OnFightOver;
            HeroPathPVEManager.OnInit -= OnInitInfo;
            UIManager.OnModuleHide -= OnModuleHide;
			QuickButlerManager.OnQHeroPathPvEuickButler -= OnQHeroPathPvEuickButler;
		}
		private void OnQHeroPathPvEuickButler()
		{
			RefreshOneButton();
		}

		private void OnClickApend(GameObject go)
		{
			UIManager.ShowModule(HotfixUIModuleName.NewMysteryAppendPanel);
		}



        private void OnOneClick(GameObject go)
        {
            if (Dalnoro.App.Property.ItemManager.GetItemCount(HotProjectDefined.mysteryPathOpenItem) <= 0)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("获得{0}后开启"),
                    ItemDefined.GetInstance().GetItemName(HotProjectDefined.mysteryPathOpenItem)), 1f);
                return;
            }
			if (HeroPathPVEManager.isQuick)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("您已一键领取本期奖励"), 1f);
				return;
			}
			if (HeroPathPVEManager.isFight)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("您已进行了挑战,无法一键领取"), 1f);
				return;
			}
            UIManager.ShowModule(HotfixUIModuleName.HeroPathPVEOneAwardPanel);
        }

		/// <summary>
		/// Reacts only when AdventureResultPanel hides, to show any buff choice that was held back
		/// while it was visible.
		/// </summary>
		private void OnModuleHide(string muduleName, bool arg2)
		{
			if ("AdventureResultPanel" == muduleName)
			{
				CheckShowBuffSelectPanel();
			}
		}
		private void OnInitInfo()
		{
			RefreshOneButton();
			Refresh();
		}
		private void OnFightOver()
		{
			RefreshOneButton();
		}
		private void OnGetBox()
		{
			Refresh();
		}
		/// <summary>
		/// Ignores both arguments. Refresh runs with reset true, so the view scrolls back to the
		/// current group.
		/// </summary>
		private void OnEnterNode(uint arg1, uint arg2)
		{
			Refresh();
		}

		public void OnClickShop(GameObject btn)
		{
			UIManager.ShowModule("ShopNewPanel", (byte)7);
		}

		public void OnClickHero(GameObject btn)
		{
			UIManager.ShowModule(HotfixUIModuleName.HeroPathPVEHeroListPanel);

		}

		/// <summary>
		/// Collects heroes whose hpRatio is below 1 and shows a tip when there are none. It then
		/// blocks the revive panel when the layer equals 3 and node (BossLevel+1, 1) is passed.
		/// Otherwise it opens HeroPathPVERevivePanel.
		/// </summary>
		public void OnClickRevive(GameObject btn)
		{
            var deadHeros = new List<HeroPathHeroInfo>();
            foreach (var item in HeroPathPVEManager.heros)
			{
                if (item.hpRatio < 1)
				{
                    deadHeros.Add(item);
                }
			}
            if (deadHeros.Count == 0)
			{
                UIManager.ShowFloatTips("没有可回复/复活的英雄");
                return;
			}
			if (HeroPathPVEManager.layer == 3 && HeroPathPVEManager.GetNode(HeroPathPVEManager.BossLevel + 1, 1).isPassed == true)
			{
				UIManager.ShowFloatTips("已经通关");
				return;
			}
			else
			{
				UIManager.ShowModule(HotfixUIModuleName.HeroPathPVERevivePanel);
			}
		}

		public void OnClickBuffs(GameObject btn)
		{
			UIManager.ShowModule(HotfixUIModuleName.HeroPathPVEBuffListPanel);
		}
		
		public void OnClickHelp(GameObject btn)
		{
			UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("HeroPathHelp"));
		}

		public void OnClickClose(GameObject btn)
		{
			UIManager.HideModule(HotfixUIModuleName.HeroPathPVEPanel, true);
		}

		/// <summary>
		/// For a Store node with parm1 other than -1 or 0, the item list is shown first. Refresh
		/// runs in every case, including when the node is not found.
		/// </summary>
		public void OnEnterNodeCallback(uint group, uint idx, int parm1, int parm2)
		{
			var node = HeroPathPVEManager.GetNode(group, idx);
			if (node != null)
			{
				if (node.NodeType == HeroPathPVENodeType.Store && parm1 != -1 && parm1 != 0)
				{
					PropertyManager.ShowItemList("", 1);
				}
			}
			Refresh();
		}


	}
}
