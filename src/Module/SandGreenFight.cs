/*
 * Runs a level-ladder panel: a horizontal loop scroll of level cells around
 * SandGreenManager.levelId, a grid that totals the rewards earned so far, and a one-cell
 * scroll-and-reveal animation when the player advances. Awake caches child widgets, and AwakeList
 * must run before Init, RefreshList or either animation method because they use sv, and
 * ShowNextAnim also uses _showSv and cellWidth, all of which AwakeList sets. OnEnable subscribes
 * to button clicks and SandGreenManager events, and OnDisable removes the same handlers and stops
 * coroutines still in progress. A finished fight recomputes the reward grid, and hiding the result
 * panel reruns Init(-1).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Qingame.Utils;
using Dalnoro.Mount;
using System.Collections;
using Qingame;
using Qingame.Sproto;
using Dalnoro.App;
using Dalnoro.App.Chat;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.SnowZone;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
	// SandGreenFight
	public class SandGreenFight : IGameHotFixItemInterface
	{
		/// <summary>
		/// Invoked when ShowNextAnim ends; animPlayStart below is invoked when it begins.
		/// </summary>
		public System.Action animPlayComplete;
		public System.Action animPlayStart;
		UIScrollView _showSv;
		UIScrollView _getSv;
		UIGrid _getGrid;
		GameObject _teamButton;
		public GameObject SnowZoneGetItem;
		public SnowZoneCommonGroup commonGroup;
		public GameObject ItemPerfab;
		List<HotfixCurrencyLoopBaseInfo> showList = new List<HotfixCurrencyLoopBaseInfo>();
		List<ItemGetInfo> _getList = new List<ItemGetInfo>();
		List<SnowZoneGetItem> _getItemList = new List<SnowZoneGetItem>();
		GameObject _refreshButton;
		public Action OnBgChange;
		HotfixCurrencyLoopScrollView sv;

		ToggleButton _flagToggle;
		/// <summary>
		/// Falls back to true when the toggle is missing; RefreshList copies this value into each
		/// cell as "day".
		/// </summary>
		public bool toggle
		{
			get {
				if(_flagToggle != null)
				{
					return _flagToggle.selected;
				}
				return true;}
		}

		public override void Awake ()
		{
			_getSv = transform.Find("GetGroup/ScrollView").GetComponent<UIScrollView>();
			_getGrid = _getSv.transform.Find("Grid").GetComponent<UIGrid>();

			_refreshButton = transform.Find("RefreshButton").gameObject;
			_flagToggle = transform.Find ("FlagToggle").GetComponent<ToggleButton> ();
			_teamButton = transform.Find ("TeamButton").gameObject;

			// Hosts the SnowZoneCommonGroup hotfix panel on the CommonGroup child, and Init later
			// uses that panel to refresh buffs, first-clear rewards and ranks.
			HotfixItem com = transform.Find ("CommonGroup").AddComponent<HotfixItem> ();
			com.InitWithHotfixName (typeof(SnowZoneCommonGroup).Name);
			commonGroup = com.panel as SnowZoneCommonGroup;
		}

		/// <summary>
		/// A pending random choice forces offset to -1. For example, with levelId 5, offset 0 gives
		/// RefreshList(4) and offset -1 gives RefreshList(3); any levelId + offset of 1 or less
		/// starts at 0.
		/// </summary>
		public void Init(int offset = 0)
		{
			if (SandGreenManager.randomList.Count > 0)
				offset = -1;
			
			// isBlack flips once for each boss level before the current one, and the current level
			// is not counted because the loop breaks first; with bosses at 3 and 6 and current
			// level 7 it flips twice, so the toggle ends up selected.
			bool isBlack = false;
			List<SnowZoneDefinition> dataList = SnowZoneDefined.GetInstance().GetLevelList(true);
			for(int i=0;i<dataList.Count;i++)
			{
				if(dataList[i].levelId == SandGreenManager.levelId)
				{
					break;
				}
				if(dataList[i].isBoss)
					isBlack = !isBlack;
			}

			_flagToggle.selected = !isBlack;
			HotfixPlayerPrefsUtil.SetSandGreenIndex (0);
			showList.Clear();

			if(SandGreenManager.levelId + offset > 1)
			{
				RefreshList((int)SandGreenManager.levelId - 1 + offset);

			}
			else
			{
				RefreshList(0);
			}

			if (SandGreenManager.randomList.Count > 0) {
				// Opens the panel for the first pending random type, resets the cells' animation
				// states now, and resets them again two frames later; the coroutine handle is kept
				// so OnDisable can stop it.
				ShowRandomPanel(SandGreenManager.randomList[0]);
				ResetAnimToStart ();
				lateFrameCoroutine = Qingame.Utils.Tick.StartCoroutineInvoke (ResetAnimToStartLateUpdate ());
			}

			commonGroup.RefreshBuff (SnowZonePanel.ModeType_Sand);
			commonGroup.RefreshFirstList (SnowZonePanel.ModeType_Sand);
			commonGroup.RefreshRankList ();
			RefreshGetList ();
			OnBgChange?.Invoke ();
		}

		Coroutine lateFrameCoroutine;
		IEnumerator ResetAnimToStartLateUpdate()
		{
			yield return null;
			yield return null;
			ResetAnimToStart ();
		}

		/// <summary>
		/// Sums base rewards for levels in (getLevelId, levelId] and eternal first-clear rewards
		/// for levels in (sandGetFirstLevelId, levelId], and merges entries with the same type and
		/// id. With levelId 4 and getLevelId 2, the base rewards of levels 3 and 4 are added
		/// together.
		/// </summary>
		void RefreshGetList()
		{
			_getList.Clear ();
			List<SnowZoneDefinition> dataList = SnowZoneDefined.GetInstance().GetLevelList(true);
			for(int i=0;i<dataList.Count;i++)
			{
				SnowZoneDefinition def = dataList [i];

				if (def.levelId <= SandGreenManager.levelId) {
					if (def.levelId > SandGreenManager.getLevelId) {
						for (int j = 0; j < def.itemList.list.Count; j++) {
							var award = def.itemList.list [j];
							// Linear search by type and id; a match has its count added to instead
							// of getting a new entry.
							var info = _getList.Find ((p) => {
								return p.type == award.type && p.id == award.id;
							});
							if (info == null) {
								info = new ItemGetInfo ();
								info.type = award.type;
								info.id = award.id;
								_getList.Add (info);
							}
							info.count += award.count;
						}
					}

					if (def.levelId > SandGreenManager.sandGetFirstLevelId ) {
						for (int j = 0; j < def.eternalFirstList.list.Count; j++) {
							var award = def.eternalFirstList.list [j];
							var info = _getList.Find ((p) => {
								return p.type == award.type && p.id == award.id;
							});
							if (info == null) {
								info = new ItemGetInfo ();
								info.type = award.type;
								info.id = award.id;
								_getList.Add (info);
							}
							info.count += award.count;
						}
					}
				}
			}

			if (_getList.Count > 0) {
				// Each BaseAwardAdd skill scales the type 5 entry whose id is value1 by (1 +
				// value2), truncated to long; 200 with ratio 0.25 becomes 250, and several such
				// skills multiply in turn.
				var skills = SandGreenManager.skillList;
				for (int i = 0; i < skills.Count; i++) {
					var battleDef = skills [i].battleDef;
					if (battleDef != null) {
						if (battleDef.type == SnowZoneSkillType.BaseAwardAdd) {
							uint id = 0;
							float ratio = 0;
							// A skill whose value1 or value2 fails to parse is ignored.
							if (uint.TryParse (battleDef.value1, out id) && float.TryParse (battleDef.value2, out ratio)) {
								var item = _getList.Find ((p) => {
									return p.type == 5 && p.id == id;
								});
								if (item != null) {
									item.count = (long)(item.count * (1 + ratio));
								}
							}
						}
					}
				}
			} else if (dataList.Count > 0) {
				// Nothing earned yet, so the first level's reward types are shown as a preview
				// with count 0.
				var def = dataList [0];
				for (int j = 0; j < def.itemList.list.Count; j++) {
					var award = def.itemList.list [j];
					var info = _getList.Find ((p) => {
						return p.type == award.type && p.id == award.id;
					});
					if (info == null) {
						info = new ItemGetInfo ();
						info.type = award.type;
						info.id = award.id;
						_getList.Add (info);
					}
					info.count = 0;
				}
			}

			// Reuses pooled SnowZoneGetItem cells by index and creates new grid children only when
			// the pool is short; surplus cells are hidden below, not destroyed.
			for (int i = 0; i < _getList.Count; i++) {
				SnowZoneGetItem comp = null;
				if (i < _getItemList.Count) {
					comp = _getItemList [i];
					comp.gameObject.SetActive (true);
				} else {
					HotfixItem com = NGUITools.AddChild (_getGrid.gameObject, SnowZoneGetItem).GetComponent<HotfixItem> ();
					com.InitWithHotfixName (typeof(SnowZoneGetItem).Name);
					comp = com.panel as SnowZoneGetItem;
					_getItemList.Add (comp);
				}
				comp.Init (_getList [i]);
			}

			for (int i = _getList.Count; i < _getItemList.Count; i++) {
				_getItemList[i].gameObject.SetActive (false);
			}

			_getGrid.Reposition ();
			_getSv.ResetPosition ();
		}

		/// <summary>
		/// Sets up the loop scroll from the grid's cell size, and the prefab's
		/// HotfixCurrencyLoopBaseItem makes each cell host a SandGreenFightItem panel; cellWidth
		/// sets how far ShowNextAnim scrolls.
		/// </summary>
		public void AwakeList()
		{
			UIGrid _showGrid = transform.Find ("Scroll View/Grid").GetComponent<UIGrid> ();
			sv = transform.Find ("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();

			ItemPerfab.AddComponent<HotfixCurrencyLoopBaseItem> ().hotfixName = "SandGreenFightItem";
            cellWidth = _showGrid.cellWidth;
			sv.ConfigScrollView(ItemPerfab, ArrangeDirection.HORIZONTAL, _showGrid.cellWidth, _showGrid.cellHeight, 0, 1, false);
			sv.immediatelyNum = 7;
			sv.isImmediately = true;
			_showSv = sv.GetComponent<UIScrollView> ();
		}

		/// <summary>
		/// Places the list one step before Init's position (levelId 5 gives RefreshList(3)) so
		/// ShowNextAnim can scroll forward one cell. levelId 1 and 2 both start at 0, and levelId 0
		/// leaves the list as it is.
		/// </summary>
		public void PlayMoveAnim()
		{
			if(SandGreenManager.levelId > 2)
			{
				RefreshList((int)SandGreenManager.levelId - 1 - 1);
			}
			else if(SandGreenManager.levelId == 2)
			{
				RefreshList(0);
			}
			else if(SandGreenManager.levelId == 1)
			{
				RefreshList(0);
			}

			ResetAnimToStart ();

			moveCoroutine = Tick.StartCoroutineInvoke (ShowNextAnim());
		}

		/// <summary>
		/// Puts the three cells near levelId into their pre-animation states: levelId + 1 goes
		/// black with its role hidden, levelId + 2 waits to appear, and levelId's role waits to
		/// disappear. GetItem returns null for a cell it does not have, and that cell is skipped.
		/// </summary>
		public void ResetAnimToStart()
		{
			var item = sv.GetItem (SandGreenManager.levelId - 1 + 1 + 1);
			if (item != null) {
				var panel = item.panel as SandGreenFightItem;
				panel.ResetToBlack ();
				panel.ResetRoleBeforeApear ();
			}

			item = sv.GetItem (SandGreenManager.levelId - 1 + 1 + 1 + 1);
			if (item != null) {
				var panel = item.panel as SandGreenFightItem;
				panel.ResetBeforeApear ();
			}

			item = sv.GetItem (SandGreenManager.levelId - 1 + 1);
			if (item != null) {
				var panel = item.panel as SandGreenFightItem;
				panel.ResetRoleBeforeDisApear ();
			}
		}

		Coroutine moveCoroutine;
		/// <summary>
		/// Looks up the same three cells as ResetAnimToStart, scrolls left about one cell over
		/// about one second when levelId is above 1, then plays the cell animations and invokes
		/// animPlayComplete.
		/// </summary>
		IEnumerator ShowNextAnim()
		{
			animPlayStart?.Invoke ();
			SandGreenFightItem passedItem = null;
			SandGreenFightItem nextItem = null;
			SandGreenFightItem nextNextItem = null;
			var item = sv.GetItem (SandGreenManager.levelId - 1 + 1 + 1);
			if (item != null) {
				nextItem = item.panel as SandGreenFightItem;
			}
			item = sv.GetItem (SandGreenManager.levelId - 1 + 1 + 1 + 1);
			if (item != null) {
				nextNextItem = item.panel as SandGreenFightItem;
				nextNextItem.ResetBeforeApear ();
			}

			item = sv.GetItem (SandGreenManager.levelId - 1 + 1);
			if (item != null) {
				passedItem = item.panel as SandGreenFightItem;
			}

			if (SandGreenManager.levelId > 1) {
				var t = 0f;
				while (t < 1f)
				{
					t += Time.deltaTime;
					yield return null;
					// Moves after the yield, by cellWidth times this frame's deltaTime, so the
					// whole loop covers about one cell width.
					_showSv.MoveRelative(cellWidth * Vector3.left * Time.deltaTime);
					if (nextNextItem == null) {
						// The levelId + 2 cell may be returned only once scrolling has started, so
						// the lookup repeats each frame until it succeeds.
						item = sv.GetItem (SandGreenManager.levelId - 1 + 1 + 1 + 1);
						if (item != null) {
							nextNextItem = item.panel as SandGreenFightItem;
							nextNextItem.ResetBeforeApear ();
						}
					}
				}
				// t ends at or above 1, so (1 - t) is zero or negative and this last move goes
				// slightly back to the right.
				_showSv.MoveRelative(cellWidth * (1-t) * Vector3.left * Time.deltaTime);
			}

			if (passedItem != null) {
				passedItem.PlayRoleDisappear ();
			}
			if (nextItem != null) {
				nextItem.PlayShowBlackToWhite ();
				nextItem.PlayRoleAppear ();
			}
			yield return null;
			if (nextNextItem != null) {
				nextNextItem.PlayTweenAppear();
				// Gives the appear tween a second before completion is reported.
				yield return new UnityEngine.WaitForSeconds (1f);
			}
			moveCoroutine = null;
			animPlayComplete?.Invoke ();
		}

        float cellWidth;
        public void RefreshList(int index = 0)
		{
			showList.Clear();
			List<SnowZoneDefinition> dataList = SnowZoneDefined.GetInstance().GetLevelList(true);
			for(int i=0;i<dataList.Count;i++)
			{
				SnowZoneDefinition dif = dataList[i];

				// Lists levels up to two past levelId, and those more than one past it are flagged
				// black; for levelId 5 that is levels 1 to 7, with 7 black.
				if(dif.levelId < SandGreenManager.levelId + 3)
				{
					HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
					info.uid = dif.levelId;
					info.hotfixExtendedDict = new Dictionary<string, object>();
					info.hotfixExtendedDict["day"] = toggle;
					info.hotfixExtendedDict["black"] = dif.levelId > SandGreenManager.levelId + 1;
					showList.Add(info);

				}
			}
			// index is the position the loop scroll starts at.
			sv.Init(showList, index, false);
		}

		public override void OnDestory ()
		{
		}

		public override void Start ()
		{
		}

		public override void OnEnable ()
		{
			UIEventListener.Get(_refreshButton).onClick += OnRefreshClick;
			SandGreenManager.OnFightOver += OnFightOver;
			SandGreenManager.OnSetRandom += OnSetRandom;
			UIManager.OnModuleHide += OnCloseResultPanel;
			UIEventListener.Get(_teamButton).onClick += OnTeamClick;
		}

		/// <summary>
		/// Must mirror OnEnable exactly, or handlers would pile up over enable cycles.
		/// </summary>
		public override void OnDisable ()
		{
			UIEventListener.Get (_refreshButton).onClick -= OnRefreshClick;
			SandGreenManager.OnFightOver -= OnFightOver;
			SandGreenManager.OnSetRandom -= OnSetRandom;
			UIManager.OnModuleHide -= OnCloseResultPanel;
			UIEventListener.Get (_teamButton).onClick -= OnTeamClick;

			if (moveCoroutine != null) {
				Tick.StopCoroutineInvoke (moveCoroutine);
			}
			if (lateFrameCoroutine != null) {
				Tick.StopCoroutineInvoke (lateFrameCoroutine);
			}
		}

		private void OnTeamClick(GameObject go)
		{
			TryFight (0);
		}

		/// <summary>
		/// levelid 0 (the only value OnTeamClick passes) opens the fight settings in save mode,
		/// with a different button label and the snowSave flag; the scene comes from the SnowZone
		/// section's bgPreview when that section exists.
		/// </summary>
		void TryFight (uint levelid)
		{
			FightParam fightParam = new FightParam();
			fightParam.fightWayType = (int)FightWayType.SnowZone;
			fightParam.showEnemy = false;
			fightParam.goCallBack = OnSaveCallBack;
			fightParam.extraInfo = levelid;
			fightParam.isSaveMode = false;
			fightParam.OnHandleItemFunc = OnHandleItemFunc;

			if (levelid == 0) {
				fightParam.goLabelDes = LangDefined.GetText ("保存"); 
				fightParam.isSaveMode = true;
				fightParam.passHotData ["snowSave"] = "1";
			}

			SectionDefinition section = DuplicateDefined.GetInstance().GetSectionDefinition((uint)DuplicateType.SnowZone);
			if(section != null)
			{
				fightParam.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(section.bgPreview);
			}

			UIManager.ShowModule("FightSettingPanel2", fightParam);
		}

		/// <summary>
		/// Shows the stored hero state in the list: a dead hero has hp 0, a living one has its
		/// saved hp ratio, and both get mp 0.5. A hero with no record shows full hp and its mp is
		/// left alone. The _icon name label is always cleared.
		/// </summary>
		private void OnHandleItemFunc(FightSettingHeroListItem item)
		{
			var heroInfo = SandGreenManager.GetHeroInfo (item.Info.uid);
			if (heroInfo != null) {
				if (heroInfo.isDie) {
					item.isDied = true;
					item.hpRatio = 0f;
				} else {
					item.isDied = false;
					item.hpRatio = heroInfo.hpRatio;
				}
				item.mpRatio = 0.5f;
			} else {
				item.isDied = false;
				item.hpRatio = 1;
			}
			(item.GetPrivateField ("_icon") as CommonIcon).nameLabel = string.Empty;
		}

		/// <summary>
		/// Closes the settings panel and saves only when HotFightSettingHandler.sandGreenInfo is
		/// set.
		/// </summary>
		void OnSaveCallBack(FightParam obj)
		{
			UIManager.HideModule ("FightSettingPanel2" ,true);

			if (HotFightSettingHandler.sandGreenInfo != null) {
				SandGreenManager.SaveFightSetting ();
			}
		}

		/// <summary>
		/// The byte argument is ignored; the random result only marks the animation as played and
		/// runs it.
		/// </summary>
		void OnSetRandom (byte obj)
		{
			SandGreenManager.PlayedSvAnim ();
			PlayMoveAnim ();
		}

		/// <summary>
		/// Asks for confirmation only while heroes exist; with no heroes the click does nothing.
		/// </summary>
		void OnRefreshClick(GameObject go)
		{
			if (SandGreenManager.heroList.Count > 0) {
				UIManager.ShowAlert ("DefaultConfirmAlertPanel", LangDefined.GetText ("是否重新开始挑战?"), (object obj) => {
					SandGreenManager.ReqRefrsh ();
				}, null, null, null, null, null, null);
			}
		}

		void OnFightOver ()
		{
			RefreshGetList ();
		}

		/// <summary>
		/// Type 1 opens the add-hero panel unless the hero pool is full, in which case it shows a
		/// tip; types 2 and 3 open the reply and buff panels, and any other value does nothing.
		/// </summary>
		private void ShowRandomPanel(byte type)
		{
			switch (type) {
			case 1:
				if (SandGreenManager.heroList.Count >= SandGreenManager.heroPool) {
					UIManager.ShowFloatTips (LangDefined.GetText ("英雄池已满,无法添加"), 1f);
				} else {
					UIManager.ShowModule ("SnowZoneAddHeroPanel", SnowZonePanel.ModeType_Sand);
				}
				break;
			case 2:
				UIManager.ShowModule ("SnowZoneReplyPanel", SnowZonePanel.ModeType_Sand);
				break;
			case 3:
				UIManager.ShowModule ("SnowZoneBuffPanel", SnowZonePanel.ModeType_Sand);
				break;
			}
		}

		void OnCloseResultPanel (string moduleName ,bool b)
		{
			// Init(-1) starts the list one cell earlier; Init applies -1 on its own anyway when a
			// random choice is pending.
			if ("AdventureResultPanel" == moduleName)
			{
				Init (-1);
			}
		}
	}
}
