/*
 * Shows the pet advancement screen: current and next values for level, phase, attributes and fight
 * power, the items the advance costs, and the skill unlocked at the next phase. Awake caches
 * labels and cost slots from the prefab hierarchy once. Init takes a PetNewInfo and looks up the
 * definition for phase advance + 1; only when both exist does it run Refresh, which fills info,
 * attributes and skill. Next-phase attributes come from a temporary PetNewInfo copy with advance
 * raised by one, run through the same calculation as the current pet. OnEnable and OnDisable
 * attach and detach the up-button handler in pairs, and a click that passes all checks sends the
 * advance request and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// 灵宠进阶
    /// </summary>
    public class PetAdvancedUpPanel : IGameHotFixPanelInterface
    {
        GameObject _upButton;

        /// <summary>
        /// Parallel lists indexed by attribute row, holding the name label, the current value and
        /// the next-phase value. Awake fills them from the children AttributeLabel0..N-1 of Attr.
        /// </summary>
        List<UILabel> _attrNameList = new List<UILabel>();
        List<UILabel> _attrList = new List<UILabel>();
        List<UILabel> _nextAttrList = new List<UILabel>();

        UILabel _levelLabel;
        UILabel _levelNextLabel;
        UILabel _phaseLevel;
        UILabel _nextPhaseLabel;

        UILabel _fightLabel;
        UILabel _fightNextLabel;

        Transform _grid;
        Transform _attrGroup;

        /// <summary>
        /// Set in Init; every Refresh step reads it and relies on it being non-null.
        /// </summary>
        PetNewInfo _petInfo;

        PrefabMount _prefabMount;
        List<HotfixItem> _itemList;
        UIGrid _costGrid;
        GameObject _needCostItem;

        UIGrid _skillGrid;
        List<HotfixItem> _skillItemList = new List<HotfixItem>();
        GameObject _skillItem;

        /// <summary>
        /// Definition for phase advance + 1. When it is null, Init skips Refresh and OnUpClick does
        /// nothing.
        /// </summary>
        NewPetAdwanceDefintion _def;

        UIPetModelView _loader;
		
		UITexture _skillIcon;
		UILabel _desLabel;
        UILabel _nameLabel;

		/// <summary>
		/// Resolves every node by a fixed path, so renaming a node in the prefab makes that Find
		/// return null and the chained GetComponent throw.
		/// </summary>
		public override void Awake()
		{
			_prefabMount = transform.GetComponent<PrefabMount>();

			_upButton = transform.Find("UpButton").gameObject;

			_grid = transform.Find("Grid");
			_attrGroup = _grid.transform.Find("AttrGroup");

			_levelLabel = _attrGroup.Find("LevelLabel/Label").GetComponent<UILabel>();
			_levelNextLabel = _attrGroup.Find("LevelLabel/NextLabel").GetComponent<UILabel>();
			_phaseLevel = _attrGroup.Find("PhaseLabel/Label").GetComponent<UILabel>();
			_nextPhaseLabel = _attrGroup.Find("PhaseLabel/NextLabel").GetComponent<UILabel>();
			_fightLabel = _attrGroup.Find("FightLabel/Label").GetComponent<UILabel>();
			_fightNextLabel = _attrGroup.Find("FightLabel/NextLabel").GetComponent<UILabel>();
			
			var attrLabel = _attrGroup.Find("Attr");
			// Each child of Attr must be named AttributeLabel{i} and have Label and NextLabel
			// children; for example, three children give rows AttributeLabel0 to AttributeLabel2.
			for (int i = 0; i < attrLabel.childCount; i++)
			{
				string labelName = "AttributeLabel" + i;
				_attrNameList.Add(attrLabel.Find(labelName).GetComponent<UILabel>());
				_attrList.Add(attrLabel.Find(labelName + "/Label").GetComponent<UILabel>());
				_nextAttrList.Add(attrLabel.Find(labelName + "/NextLabel").GetComponent<UILabel>());
			}

			_loader = transform.Find("Model").AddComponent<UIPetModelView>();

			_itemList = new List<HotfixItem>();
			_needCostItem = _prefabMount.GetGameObject("NeedCostItem");
			_costGrid = transform.Find("Need").GetComponent<UIGrid>();
			// Wraps every slot already placed under Need, so ShowResources reuses these before it
			// instantiates any new ones.
			for (int i = 0; i < _costGrid.transform.childCount; i++)
			{
				HotfixItem item = _costGrid.GetChild(i).AddComponent<HotfixItem>();
				item.hotfixName = "NeedCostItem";
				item.InitAwake();
				_itemList.Add(item);
			}

			
            _skillGrid = transform.Find("SkillGrid").GetComponent<UIGrid>();
            _skillIcon = _skillGrid.transform.Find("Icon").GetComponent<UITexture>();
			// The icon gets a collider sized to its texture so it can receive the click that
			// RefreshSkill registers with TipsManager.
			_skillIcon.transform.AddComponent<BoxCollider>();
			_skillIcon.autoResizeBoxCollider = true;
			_skillIcon.ResizeCollider();
            _desLabel = _skillGrid.transform.Find("TitleLabel").GetComponent<UILabel>();
            _nameLabel = _skillGrid.transform.Find("SkillNameLabel").GetComponent<UILabel>();
			// The name and description labels stay hidden; only the icon is ever shown in this
			// grid.
			_desLabel.gameObject.SetActive(false);
			_nameLabel.gameObject.SetActive(false);
            _skillItem = _prefabMount.GetGameObject("PetNewSkillItem");
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			// Reset first so that an argument which is not a PetNewInfo leaves no pet from an
			// earlier Init.
			_petInfo = null;
			if (obj is PetNewInfo)
				_petInfo = obj as PetNewInfo;
			if (_petInfo == null)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("未获取到灵宠信息"), 1f);
				return;
			}

			// Uses the next phase, so a pet at advance 3 looks up the phase 4 definition.
			_def = PetUpgradeDefined.GetInstance().GetPetDefinedByIdAndPhase(_petInfo.petId, _petInfo.advance + 1);
			if (_def == null)
            {
                return;
            }

			Refresh();
		}

		void Refresh()
		{
			RefreshInfo();
			RefreshAttr();
			RefreshSkill();
		}

		void RefreshInfo()
		{
			ShowResources();
			_levelLabel.text = _petInfo.level.ToString();
			// The next column shows the definition's advanceLevel and phase rather than values
			// computed from the pet.
			_levelNextLabel.text = _def.advanceLevel.ToString();
			_phaseLevel.text = _petInfo.advance.ToString();
			_nextPhaseLabel.text = _def.phase.ToString();
		}

		/// <summary>
		/// When there are no costs it returns before hiding anything, so the slots keep whatever
		/// they showed before.
		/// </summary>
		void ShowResources()
		{
            if (_def.costAwards == null ||
                _def.costAwards.Count <= 0)
            {
                return;
            }
			// Hides every slot, then enables one per cost entry. For example, 2 costs with 3
			// existing slots shows slots 0 and 1; 4 costs with 3 slots instantiates one more slot
			// from the NeedCostItem prefab.
			NGUITools.SetActiveChildren(_costGrid.gameObject, false);
			int index = 0;
			for (int i = 0; i < _def.costAwards.Count; i++)
			{
				HotfixItem awardItem;
				if (index >= _itemList.Count)
				{
					GameObject go = NGUITools.AddChild(_costGrid.gameObject, _needCostItem);
					awardItem = go.AddComponent<HotfixItem>();
					awardItem.hotfixName = "NeedCostItem";
					awardItem.InitAwake();
					_itemList.Add(awardItem);
				}
				else
				{
					awardItem = _itemList[i];
				}
				awardItem.gameObject.SetActive(true);
				(awardItem.panel as NeedCostItem).Init(_def.costAwards[i], false);
				index++;
			}
			// Asks the grid to lay out the active slots again.
			_costGrid.repositionNow = true;
		}

        void RefreshSkill()
        {
			// Hides every child of SkillGrid, including the icon. The icon returns only in the
			// load callback, so with no next skill the whole grid stays hidden.
			NGUITools.SetActiveChildren(_skillGrid.gameObject, false);
            PetNewSkillInfo skillInfo = _petInfo.nextSkillInfo;
            if (skillInfo != null)
            {
				// Cancels any earlier request bound to this callback before starting the new load.
				Dalnoro.App.Loader.AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
				Dalnoro.App.Loader.AssetManager.iconLoader.Load("Icon/Skill", skillInfo.def.iconId, OnLoadIconComplete);
				// Clears the icon's previous tip registration, then registers one that carries the
				// skill definition and the next phase (advance + 1).
				TipsManager.UnRegister(_skillIcon.gameObject);
				TipsManager.RegisterClick("SkillTipsSkin", _skillIcon.gameObject, (byte)2,
						new object[] { skillInfo.def, _petInfo.advance + 1, true, 99999 });
			}
        }

		private void OnLoadIconComplete(Texture2D obj)
        {
			_skillIcon.gameObject.SetActive(true);
            _skillIcon.mainTexture = obj;
        }


		/// <summary>
		/// Current and next values follow the same steps: describe the labels, build an attribute
		/// table, clear UnitAttributeUtil's private static _incTotalMap through reflection, call
		/// its private CalculateIncTotalAttribute on the table, then read fight power from that
		/// table.
		/// </summary>
		void RefreshAttr()
		{
            NewPetCalculateUtil.GetPetProDes(_attrNameList, _attrList, _petInfo, 1f, false, false);

			Qingame.Collections.DoubleTable attrTable = new Qingame.Collections.DoubleTable();
			NewPetCalculateUtil.AddPetAttr(_petInfo, attrTable, false, false);
			// Fetched once. The same map is cleared before each of the two
			// CalculateIncTotalAttribute calls, so each calculation starts from an empty map.
			var incTotalMap = ClassPrivateTool.GetStaticNoPublicField(typeof(UnitAttributeUtil), "_incTotalMap") as Dictionary<AttributeDefinition, double>;
			if (incTotalMap != null)
				incTotalMap.Clear();
			ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "CalculateIncTotalAttribute", new object[] { attrTable });
			_fightLabel.text = UnitCalculateUtil.GetFightPower(attrTable, 1, 1f, 1f).ToString();
			// Temporary copy holding only id, level and advance + 1; for example, a level 40 pet
			// at advance 2 is evaluated as level 40 at advance 3.
			PetNewInfo info = new PetNewInfo();
			info.petId = _petInfo.petId;
			info.advance = _petInfo.advance;
			info.advance += 1;
			info.level = _petInfo.level;
            // Passing null for the name labels writes only the next-value column; the names come
            // from the current pass above.
            NewPetCalculateUtil.GetPetProDes(null, _nextAttrList, info, 1f, false, false);
			attrTable = new Qingame.Collections.DoubleTable();
			NewPetCalculateUtil.AddPetAttr(info, attrTable, false, false);
			if (incTotalMap != null)
				incTotalMap.Clear();
			ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "CalculateIncTotalAttribute", new object[] { attrTable });
			_fightNextLabel.text = UnitCalculateUtil.GetFightPower(attrTable, 1, 1f, 1f).ToString();
		}

		/// <summary>
		/// Sends the request only when a next-phase definition exists, the cost check passes and
		/// the pet reports that it can advance. The panel closes right after sending.
		/// </summary>
		void OnUpClick(GameObject go)
		{
			if(_def != null)
            {
				if(PetUtil.isNewPetCanLevelUp(_def.costAwards, true))
                {
					if(_petInfo.isAdvance(true))
                    {
						PetNewManager.ReqAdvancePet(_petInfo.uid);
						OnClose();
					}
                }
            }
		}

		public override void OnClose(GameObject button = null)
		{
			// Hides the module by its GameObject name, with the (Clone) suffix that Unity adds to
			// instantiated prefabs removed.
			UIManager.HideModule(gameObject.name.Replace("(Clone)", string.Empty), true);
		}

		public override void OnDestory()
		{

		}

		public override void OnDisable()
		{
			// Mirrors OnEnable so the handler is attached once per enable. It also cancels a
			// pending icon load and removes the icon's tip registration.
			UIEventListener.Get(_upButton).onClick -= OnUpClick;
			Dalnoro.App.Loader.AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
			TipsManager.UnRegister(_skillIcon.gameObject);
		}

		public override void OnEnable()
		{
			UIEventListener.Get(_upButton).onClick += OnUpClick;
		}

		public override void Start()
		{

		}
    }
} // namespace Dalnoro.Module
