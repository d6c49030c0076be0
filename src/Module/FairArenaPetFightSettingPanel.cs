/*
 * Panel for assigning pets to the teams of a fair-arena formation. Awake wires up a slot sub-panel
 * and a pet list sub-panel, and gives the list's item prefab its hotfix loop-item component. Init
 * takes a FightParam, fills the list from FairArenaManager.petList and loads a background. Picking
 * a pet in the list, or dragging one slot onto another, edits FairArenaManager.tempFormationList
 * directly, where each team's pet is the first entry of its petList. Save sends SaveFormations3,
 * and the OnFormationSave event shows a tip and closes the panel one frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App;
using Dalnoro.App.FairArena;
using Dalnoro.App.Fight;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    /// <summary>
    /// 宠物设置面板
    /// </summary>
    public class FairArenaPetFightSettingPanel : IGameHotFixPanelInterface
    {
		private GameObject _saveButton;
		private UILabel _fightPowerLabel;
		private FairArenaPetPositionSubPanel _petSubPanel;
		private FairArenaPetFightSettingListSubPanel _petListPanel;
		private GameObject _noGrownPetRemind;

		private PrefabMount _prefabMount;

		private FightParam _fightParam;

		private UIDynamicLoader _bgLoader;

		public override void Awake()
		{
			maskClickClose = false;

			_prefabMount = gameObject.GetComponent<PrefabMount>();

			_saveButton = gameObject.transform.Find("SaveButton").gameObject;
			_noGrownPetRemind = gameObject.transform.Find("NoGrownPetRemind").gameObject;
			_fightPowerLabel = gameObject.transform.Find("FightPowerLabel").GetComponent<UILabel>();

			_fightPowerLabel.gameObject.SetActive(false);

			// Both sub-panels are hotfix items created by name; their panel objects are cast back
			// to the concrete types so their events can be subscribed in OnEnable.
			var petSubPanel = transform.Find("ChampionPetPositionSubPanel").AddComponent<HotfixItem>();
			petSubPanel.InitWithHotfixName(typeof(FairArenaPetPositionSubPanel).Name);
			_petSubPanel = petSubPanel.panel as FairArenaPetPositionSubPanel;

			var petListPanel = transform.Find("ChampionPetFightSettingListSubPanel").AddComponent<HotfixItem>();
			petListPanel.InitWithHotfixName(typeof(FairArenaPetFightSettingListSubPanel).Name);
			_petListPanel = petListPanel.panel as FairArenaPetFightSettingListSubPanel;

			var petListItemObj = _prefabMount.GetGameObject("FairArenaPetFightSettingListItem");
			// The component is added only if it is missing, so reopening the panel does not stack
			// copies on the shared prefab.
			if (petListItemObj.GetComponent<HotfixCurrencyLoopBaseItem>() == null)
			{
				petListItemObj.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(FairArenaPetFightSettingListItem).Name;
			}

			_petListPanel.itemObject = petListItemObj;
			
			_bgLoader = transform.AddComponent<UIDynamicLoader>();
		}

		/// <summary>
		/// obj must be a FightParam, since _fightParam is read without a null check.
		/// </summary>
		public override void Init(object obj, bool isResume)
		{
			_fightParam = obj as FightParam;
			_petSubPanel.Init();
			var tempList = FairArenaManager.petList;
			if (tempList != null && tempList.Count > 0)
			{
				_noGrownPetRemind.SetActive(false);
				_petListPanel.gameObject.SetActive(true);
				// Sorts FairArenaManager.petList in place, so every other reader of that list sees
				// the new order.
				tempList.Sort(OnPetListSort);
				_petListPanel.Init(tempList);
			}
			else
			{
				_noGrownPetRemind.SetActive(true);
				_petListPanel.gameObject.SetActive(false);
			}

			if (_fightParam.sceneDef == null)
			{
				// With no scene set, a random scene is chosen and stored on the FightParam, so
				// later readers of the same param use the same scene.
				_fightParam.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
				_bgLoader.Init("Dynamic/Bg", _fightParam.sceneDef.bgPanelId, true);
			}
			else
			{
				_bgLoader.Init("Dynamic/Bg", _fightParam.sceneDef.bgPanelId, true);
			}

			UpdateFightPower();
		}

		public override void OnEnable()
		{
			UIEventListener.Get(_saveButton).onClick += OnSaveButtonClick;
			FairArenaManager.OnFormationSave += OnSaveFormationCallBack;
			_petListPanel.OnItemSelected += PetListPanel_OnItemSelect;
			_petListPanel.OnItemSelecting += PetListPanel_OnItemSelecting;
			_petSubPanel.OnDragModelOut += PetSubPanel_OnDragModelOut;
			_petSubPanel.OnDragReplacing += OnDragReplacing;
		}

		public override void OnDisable()
		{
			UIEventListener.Get(_saveButton).onClick -= OnSaveButtonClick;
			FairArenaManager.OnFormationSave -= OnSaveFormationCallBack;
			_petListPanel.OnItemSelected -= PetListPanel_OnItemSelect;
			_petListPanel.OnItemSelecting -= PetListPanel_OnItemSelecting;
			_petSubPanel.OnDragModelOut -= PetSubPanel_OnDragModelOut;
			_petSubPanel.OnDragReplacing -= OnDragReplacing;
		}

		/// <summary>
		/// Handles dropping one slot onto another, and only when the target slot holds a pet and
		/// both indices fall inside tempFormationList. The target team gets the source pet, or ends
		/// up empty if the source had none. The source team gets the target's pet, giving a swap or
		/// a move. It always returns 0.
		/// </summary>
		private int OnDragReplacing(object source, object target)
		{
			var sourceModel = source as PetNewPositionItem;
			var targetModel = target as PetNewPositionItem;
			var targetInfo = targetModel.petInfo;
			if (targetInfo != null)
			{
				var sourceIndex = _petSubPanel.GetIndexByItem(sourceModel);
				var targetIndex = _petSubPanel.GetIndexByItem(targetModel);
				if (sourceIndex < FairArenaManager.tempFormationList.Count && targetIndex < FairArenaManager.tempFormationList.Count)
				{
					var tempTargetList = FairArenaManager.tempFormationList[targetIndex].petList;
					tempTargetList.Clear();
					if (sourceModel.petInfo != null)
					{
						var petPosition = new FightPositionInfo();
						petPosition.uid = sourceModel.petInfo.uid;
						petPosition.unitId = sourceModel.petInfo.petId;
						// Each pet entry is written with the fixed cell index 21.
						petPosition.cellIndex = 21;
						tempTargetList.Add(petPosition);
					}
					var tempSourceList = FairArenaManager.tempFormationList[sourceIndex].petList;
					tempSourceList.Clear();
					var info = new FightPositionInfo();
					info.uid = targetInfo.uid;
					info.unitId = targetInfo.petId;
					info.cellIndex = 21;
					tempSourceList.Add(info);
				}
			}
			return 0;
		}

		protected void UpdateFightPower()
		{
		}

		private void OnSaveButtonClick(GameObject go)
		{
			FairArenaManager.SaveFormations3(_fightParam.fightWayType);
		}

		private void OnSaveFormationCallBack()
		{
			UIManager.ShowFloatTips(LangDefined.GetText("保存宠物阵容成功！"));
			Tick.StartCoroutineInvoke(DelayClose());
		}

		private IEnumerator DelayClose()
		{
			yield return null;
			UIManager.HideModule(HotfixUIModuleName.FairArenaPetFightSettingPanel);
		}

		/// <summary>
		/// A pet dragged out of its slot is passed back to the list with SelectItem(info, false).
		/// </summary>
		private void PetSubPanel_OnDragModelOut(PetNewPositionItem model)
		{
			var info = model.petInfo;
			if (info != null)
			{
				_petListPanel.SelectItem(info, false);
			}
		}

		private void PetListPanel_OnItemSelect(PetNewInfo item)
		{
			UpdateFightPower();
		}

		/// <summary>
		/// Decides whether a list selection may go ahead and returns true when the pet is placed. A
		/// pet already in a team is set again in its existing slot; otherwise it goes into the
		/// first free team. It returns false when it is not present and no team is free.
		/// </summary>
		private bool PetListPanel_OnItemSelecting(PetNewInfo info, bool needAlert)
		{
			var petIndex = GetPetIndex(info);
			if (petIndex != -1)
			{
				// The team index is reduced modulo 3 to pick the slot, so team 4 maps to slot 1.
				_petSubPanel.SetPet(info, petIndex % 3, false);
				return true;
			}
			else
			{
				var freePetIndex = GetFreePetIndex();
				if (freePetIndex != -1)
				{
					_petSubPanel.SetPet(info, freePetIndex % 3, true);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the index of the first team whose first pet has this uid, or -1 if none does.
		/// </summary>
		public static int GetPetIndex(PetNewInfo info)
		{
			var tempList = FairArenaManager.tempFormationList;
			for (int i = 0; i < tempList.Count; i++)
			{
				var petList = tempList[i].petList;
				if (petList.Count > 0 && petList[0].uid == info.uid)
				{
					return i;
				}
			}

			return -1;
		}
		
		/// <summary>
		/// A team counts as free when its pet list is empty or its first pet has uid 0; it returns
		/// the first such index or -1.
		/// </summary>
		private int GetFreePetIndex()
		{
			var tempList = FairArenaManager.tempFormationList;
			for (int i = 0; i < tempList.Count; i++)
			{
				var petList = tempList[i].petList;
				if (petList.Count <= 0 || petList[0].uid == 0)
				{
					return i;
				}
			}

			return -1;
		}
		
		private int OnPetListSort(PetNewInfo itemX, PetNewInfo itemY)
		{
			if (itemX == null)
			{
				return 1;
			}

			if (itemY == null)
			{
				return -1;
			}

			bool petX = false;
			bool petY = false;

			if (petX && !petY)
			{
				return -1;
			}else if (!petX && petY)
			{
				return 1;
			}

			return 0;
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
    }
}
