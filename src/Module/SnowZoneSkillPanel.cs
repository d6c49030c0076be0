/*
 * Drives a skill-upgrade panel with a snow mode and a sand mode, each split into two skill groups
 * that a switch button toggles between. Awake caches four slot containers and the detail widgets.
 * Init picks the mode from the group byte it is given, sets the switch and fills the visible
 * container. RefreshList places a skill item in each slot whose name matches a skill id of the
 * current group, and RefreshUp fills the detail area from the selected item. Snow mode reads and
 * requests through SnowZoneManager, sand mode through SandGreenManager, and OnEnable/OnDisable
 * wire the clicks and the level-up events of both managers.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.Utils;
using Dalnoro.App.Chat;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.App.SnowZone;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
	public class SnowZoneSkillPanel : IGameHotFixPanelInterface
	{
		/// <summary>
		/// Holds SnowZonePanel.ModeType_Snow or ModeType_Sand, set in Init from the group; every
		/// refresh and click handler branches on it to pick SnowZoneManager or SandGreenManager.
		/// </summary>
		private byte _uiType;
		/// <summary>
		/// Prefab templates from the PrefabMount: skill items are made lazily per slot in
		/// InitPosItem, and cost rows on demand in RefreshCostList.
		/// </summary>
		private GameObject SnowZoneSkillItem;
		private GameObject SnowZoneSkilCostItem;

		/// <summary>
		/// Containers whose children are slots; a slot is identified only by its child name, which
		/// RefreshList compares with the skill id as a decimal string.
		/// </summary>
		private Transform _group1;
		private Transform _group2;
		private Transform _group3;
		private Transform _group4;

		private ToggleButton _switchButton;

		private GameObject _upGroup;
		private GameObject _upButton;
		private GameObject _exchangeButton;
		private ItemIconLoad _exchangeIcon1;
		private UILabel _exchangeLabel1;
		private ItemIconLoad _exchangeIcon2;
		private UILabel _exchangeLabel2;

		private GameObject _helpButton;

		private UILabel _nameLabel;
		private UILabel _desLabel;
		private UILabel _nextDesLabel;
		private UIScrollView _sv;
		private UIGrid _grid;
		/// <summary>
		/// One slot list per container, built in Awake; a slot's item stays null until a skill with
		/// that id is first shown.
		/// </summary>
		private List<SnowZoneSkillPos> _itemList1 = new List<SnowZoneSkillPos>();
		private List<SnowZoneSkillPos> _itemList2 = new List<SnowZoneSkillPos>();
		private List<SnowZoneSkillPos> _itemList3 = new List<SnowZoneSkillPos>();
		private List<SnowZoneSkillPos> _itemList4 = new List<SnowZoneSkillPos>();
		/// <summary>
		/// Pool of cost rows, reused across refreshes; rows past the current cost count are hidden,
		/// not destroyed.
		/// </summary>
		private List<SnowZoneSkilCostItem> _costList = new List<SnowZoneSkilCostItem>();
		/// <summary>
		/// Highlighted skill item, or null when nothing is selected; RefreshList selects the first
		/// matching skill whenever this is null.
		/// </summary>
		private SnowZoneSkillItem _selectItem;

		private PrefabMount _mount;
		/// <summary>
		/// Current skill group, compared with SnowZoneSkillInfo.group; set in Init and changed in
		/// OnSwitchClick.
		/// </summary>
		private byte _group;

		private GameObject _resBar;
		public override void Awake()
		{
			maskClickClose = false;
			_mount = transform.GetComponent<PrefabMount>();
			SnowZoneSkillItem = _mount.GetGameObject("SnowZoneSkillItem");
			SnowZoneSkilCostItem = _mount.GetGameObject("SnowZoneSkilCostItem");
			// Each child becomes a slot, so a child must be named with a skill id for RefreshList
			// to place an item in it.
			_group1 = transform.Find("Group1");
			string name = typeof(SnowZoneSkillItem).Name;
			for(int i = 0; i < _group1.childCount; i++)
			{
				Transform child = _group1.GetChild(i);
				SnowZoneSkillPos pos = new SnowZoneSkillPos();
				pos.tf = child;
				_itemList1.Add(pos);
			}
			_group2 = transform.Find("Group2");
			for(int i = 0; i < _group2.childCount; i++)
			{
				Transform child = _group2.GetChild(i);
				SnowZoneSkillPos pos = new SnowZoneSkillPos();
				pos.tf = child;
				_itemList2.Add(pos);
			}

			_group3 = transform.Find("Group3");
			for(int i = 0; i < _group3.childCount; i++)
			{
				Transform child = _group3.GetChild(i);
				SnowZoneSkillPos pos = new SnowZoneSkillPos();
				pos.tf = child;
				_itemList3.Add(pos);
			}
			_group4 = transform.Find("Group4");
			for(int i = 0; i < _group4.childCount; i++)
			{
				Transform child = _group4.GetChild(i);
				SnowZoneSkillPos pos = new SnowZoneSkillPos();
				pos.tf = child;
				_itemList4.Add(pos);
			}

			_switchButton = transform.Find("SwitchButton").GetComponent<ToggleButton>();

			_upGroup = transform.Find("UpGroup").gameObject;
			_upButton = _upGroup.transform.Find("UpButton").gameObject;
			_exchangeButton = _upGroup.transform.Find("ExchangeButton").gameObject;
			// The exchange row shows two items: the source item with its owned count, and item 1
			// with the converted amount, both filled in RefreshUp.
			_exchangeIcon1 = _exchangeButton.transform.Find("Item1/Icon").AddComponent<ItemIconLoad>();
			_exchangeLabel1 = _exchangeButton.transform.Find("Item1/NumLabel").GetComponent<UILabel>();
			_exchangeIcon2 = _exchangeButton.transform.Find("Item2/Icon").AddComponent<ItemIconLoad>();
			_exchangeLabel2 = _exchangeButton.transform.Find("Item2/NumLabel").GetComponent<UILabel>();

			_nameLabel = _upGroup.transform.Find("NameLabel").GetComponent<UILabel>();
			_desLabel = _upGroup.transform.Find("DesLabel").GetComponent<UILabel>();
			_nextDesLabel = _upGroup.transform.Find("NextDesLabel").GetComponent<UILabel>();
			_sv = _upGroup.transform.Find("ScrollView").GetComponent<UIScrollView>();
			_grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

			_helpButton = transform.Find("Title/HelpButton").gameObject;
			_resBar = transform.Find("Title/ResBar").gameObject;
		}

		/// <summary>
		/// obj must be a boxed byte: unboxing null throws NullReferenceException and another boxed
		/// type throws InvalidCastException. _selectItem is cleared before RefreshUI so that the
		/// new group's first skill gets selected. Example: Pack gives snow mode with the switch
		/// selected, so Group1 is shown.
		/// </summary>
		public override void Init(object obj = null, bool isResume = false)
		{
			_selectItem = null;
			_group =(byte)obj;
			// Only Weapon and Pack select snow mode; any other group value is treated as sand.
			if(_group == SnowZoneSkillGroup.Weapon ||_group == SnowZoneSkillGroup.Pack)
			{
				_uiType =  SnowZonePanel.ModeType_Snow;
			}else{
				_uiType = SnowZonePanel.ModeType_Sand;
			}
			if(_uiType == SnowZonePanel.ModeType_Snow)
			{
				// The switch's selected state stands for the second group of the mode (Pack or
				// SandPack), and RefreshUI reads it to choose the container.
				_switchButton.selected = _group == SnowZoneSkillGroup.Pack;
			}else{
				_switchButton.selected = _group == SnowZoneSkillGroup.SandPack;
			}
			
			RefreshUI();

			if(_uiType == SnowZonePanel.ModeType_Snow)
			{
				AddBar(SnowZoneManager.ExchangeItemId);
			}else{
				AddBar(269);
			}
			
		}

		/// <summary>
		/// Builds resource bar entries for the given ids and shows them as a named widget parented
		/// under the title's ResBar.
		/// </summary>
		private void AddBar(params uint[] ids)
		{
			List<ResourcesBarItemInfo> resourcesBarInfoList = ComponentUtil.CreateResourceBar(ids);

			ResourcesToolBarInfo info = new ResourcesToolBarInfo();
			info.parent = _resBar;
			info.infoList = resourcesBarInfoList;
			UIManager.ShowWidget("ResourcesToolBar", "SnowZoneSkillPanelResourcesToolBar", info, "tl");
		}

		/// <summary>
		/// Only one of the four containers stays active: Group1 (switch selected) or Group2 in snow
		/// mode, and Group3 (selected) or Group4 in sand mode.
		/// </summary>
		private void RefreshUI()
		{
			if(_uiType == SnowZonePanel.ModeType_Snow)
			{
				_group3.gameObject.SetActive(false);
				_group4.gameObject.SetActive(false);
				if(_switchButton.selected)
				{
					_group1.gameObject.SetActive(true);
					_group2.gameObject.SetActive(false);
					RefreshList(_itemList1);
				}else{
					_group1.gameObject.SetActive(false);
					_group2.gameObject.SetActive(true);
					RefreshList(_itemList2);
				}
			}else{
				_group1.gameObject.SetActive(false);
				_group2.gameObject.SetActive(false);
				if(_switchButton.selected)
				{
					_group3.gameObject.SetActive(true);				
					_group4.gameObject.SetActive(false);
					RefreshList(_itemList3);
				}else{
					_group3.gameObject.SetActive(false);
					_group4.gameObject.SetActive(true);
					RefreshList(_itemList4);
				}
			}
		}

		/// <summary>
		/// Both mode branches run the same steps. Below the last level it shows the next level's
		/// name, cost rows and description, and the current description or a localized fallback
		/// when def is null. At the last level it hides costs and the next description, and for
		/// GoldFinger it shows the exchange row.
		/// </summary>
		private void RefreshUp()
		{
			if(_uiType == SnowZonePanel.ModeType_Snow)
			{
				if(_selectItem!=null)
				{
					_upGroup.SetActive(true);
					_exchangeButton.SetActive(false);
					SnowZoneSkillDefinition def = _selectItem.info.def;

					// When def is null and the level is already at or past defList.Count, neither
					// branch runs and the detail area keeps what it last showed.
					if(def != null || _selectItem.info.level < _selectItem.info.defList.Count)
					{
						if( _selectItem.info.level < _selectItem.info.defList.Count)
						{
							// Find returns null when no definition has level + 1, and defNext is
							// dereferenced right after, so defList needs an entry for every level
							// up to its count.
							SnowZoneSkillDefinition defNext= _selectItem.info.defList.Find((p)=>{
								return p.level == _selectItem.info.level + 1; 
							});
							_upButton.SetActive(true);
							RefreshCostList(defNext);
	
							_nextDesLabel.gameObject.SetActive(true);
							_nextDesLabel.text = defNext.des;

							if(def == null)
							{
								_desLabel.text = LangDefined.GetText("效果未激活");
							}else{
								_desLabel.text = def.des;
							}

							_nameLabel.text = defNext.name;
							
						}else{
							// At the last level there is nothing to pay, so every cost row under
							// the grid is hidden.
							NGUITools.SetActiveChildren(_grid.gameObject, false);
							_nextDesLabel.gameObject.SetActive(false);
							_upButton.SetActive(false);
							
							_desLabel.text = def.des;
							_nameLabel.text = def.name;

							if(def.type == SnowZoneSkillType.GoldFinger)
							{
								_exchangeButton.SetActive(true);
								_exchangeIcon1.Init(def.value2.ToUInt32());
								long count = ItemManager.GetItemCount(def.value2.ToUInt32());
								_exchangeLabel1.text = count.ToString();
								_exchangeIcon2.Init(1);
								int bl = 0;
								// TryParse leaves bl at 0 when value1 is not a number. Example: 5
								// owned and value1 "10" give 50, while value1 "x" gives 0.
								int.TryParse(def.value1, out bl);
								_exchangeLabel2.text = (count*bl).ToString();
							}
						}
					}
				}else{
					_upGroup.SetActive(false);
				}
			}else{

				if(_selectItem!=null)
				{
					_upGroup.SetActive(true);
					_exchangeButton.SetActive(false);
					SnowZoneSkillDefinition def = _selectItem.info.def;
					if(def != null || _selectItem.info.level < _selectItem.info.defList.Count)
					{
						if( _selectItem.info.level < _selectItem.info.defList.Count)
						{
							SnowZoneSkillDefinition defNext= _selectItem.info.defList.Find((p)=>{
								return p.level == _selectItem.info.level + 1; 
							});
							_upButton.SetActive(true);
							RefreshCostList(defNext);
	
							_nextDesLabel.gameObject.SetActive(true);
							_nextDesLabel.text = defNext.des;

							if(def == null)
							{
								_desLabel.text = LangDefined.GetText("效果未激活");
							}else{
								_desLabel.text = def.des;
							}

							_nameLabel.text = defNext.name;
							
						}else{
							NGUITools.SetActiveChildren(_grid.gameObject, false);
							_nextDesLabel.gameObject.SetActive(false);
							_upButton.SetActive(false);
							
							_desLabel.text = def.des;
							_nameLabel.text = def.name;

							if(def.type == SnowZoneSkillType.GoldFinger)
							{
								_exchangeButton.SetActive(true);
								_exchangeIcon1.Init(def.value2.ToUInt32());
								long count = ItemManager.GetItemCount(def.value2.ToUInt32());
								_exchangeLabel1.text = count.ToString();
								_exchangeIcon2.Init(1);
								int bl = 0;
								int.TryParse(def.value1, out bl);
								_exchangeLabel2.text = (count*bl).ToString();
							}
						}
					}
				}else{
					_upGroup.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Reuses pooled rows before creating new ones. Example: 3 costs with 5 pooled rows re-init
		/// rows 0-2 and hide rows 3-4; 3 costs with 1 pooled row create 2 new rows. Null or unequal
		/// cost arrays hide every grid child. The grid is then repositioned and the scroll view
		/// reset.
		/// </summary>
		private void RefreshCostList(SnowZoneSkillDefinition def)
		{
			if(def.costIds != null && def.costNums != null && def.costIds.Length == def.costNums.Length)
			{
				for(int i = 0; i < def.costIds.Length; i++)
				{
					SnowZoneSkilCostItem item = null;
					if(i< _costList.Count)
					{
						item = _costList[i];
						item.gameObject.SetActive(true);
					}else{
						// A new row is cloned under the grid and bound through its HotfixItem; the
						// bound panel is kept as the pooled row.
						GameObject go = NGUITools.AddChild(_grid.gameObject, SnowZoneSkilCostItem);
						HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
						hotfixItem.InitWithHotfixName(typeof(SnowZoneSkilCostItem).Name);
						item = hotfixItem.panel as SnowZoneSkilCostItem;
						_costList.Add(item);
					}
					item.Init(def.costIds[i], def.costNums[i]);
				}

				for(int i = def.costIds.Length; i < _costList.Count; i++)
				{
					_costList[i].gameObject.SetActive(false);
				}
			}else{
				NGUITools.SetActiveChildren(_grid.gameObject, false);
			}
			
			_grid.Reposition();
			_sv.ResetPosition();
		}

		/// <summary>
		/// Walks every skill of the current mode's manager, keeps those in _group, and binds each
		/// to the slot named after its id; skills without a slot are skipped. Selection changes
		/// only when nothing is selected, so the first match in list order wins. RefreshUp runs at
		/// the end.
		/// </summary>
		private void RefreshList(List<SnowZoneSkillPos> itemList)
		{
			if(_uiType == SnowZonePanel.ModeType_Snow)
			{
				List<SnowZoneSkillInfo> infoList = SnowZoneManager.skillList;
				for(int i= 0; i < infoList.Count;i++)
				{
					SnowZoneSkillInfo info = infoList[i];
					if(info.group == _group)
					{
						string id = info.id.ToString();
						SnowZoneSkillPos pos = itemList.Find((p)=>{
							return p.tf.name == id; 
						});
						if(pos != null)
						{
							if(pos.item == null)
							{
								InitPosItem(pos);
							}
							pos.item.Init(info);

							if(_selectItem == null)
							{
								_selectItem = pos.item;
								if(_selectItem!=null)
								{
									_selectItem.Select(true);
								}
							}
						}
					}
				}
				RefreshUp();
			}else
			{
				List<SnowZoneSkillInfo> infoList = SandGreenManager.skillList;
				for(int i= 0; i < infoList.Count;i++)
				{
					SnowZoneSkillInfo info = infoList[i];
					if(info.group == _group)
					{
						string id = info.id.ToString();
						SnowZoneSkillPos pos = itemList.Find((p)=>{
							return p.tf.name == id; 
						});
						if(pos != null)
						{
							if(pos.item == null)
							{
								InitPosItem(pos);
							}
							pos.item.Init(info);

							if(_selectItem == null)
							{
								_selectItem = pos.item;
								if(_selectItem!=null)
								{
									_selectItem.Select(true);
								}
							}
						}
					}
				}

				RefreshUp();
			}
		}

		/// <summary>
		/// Clones the skill item into the slot, hands it the slot's OpenToggle child, and registers
		/// the click handler on the new item.
		/// </summary>
		private void InitPosItem(SnowZoneSkillPos pos)
		{
			GameObject go = NGUITools.AddChild(pos.tf.gameObject, SnowZoneSkillItem);
			HotfixItem item = go.GetComponent<HotfixItem>();
			item.InitWithHotfixName(typeof(SnowZoneSkillItem).Name);
			pos.item = item.panel as SnowZoneSkillItem;
			pos.item.openToggle = pos.tf.Find("OpenToggle").GetComponent<ToggleButton>();
			UIEventListener.Get(pos.item.gameObject).onClick += OnItemClick;
		}

		/// <summary>
		/// Resolves the clicked object's HotfixItem panel; clicking the item that is already
		/// selected does nothing.
		/// </summary>
		private void OnItemClick(GameObject go)
		{
			HotfixItem item = go.GetComponent<HotfixItem>();
			if(item != null)
			{
				if(item.panel is SnowZoneSkillItem)
				{
					SnowZoneSkillItem skillItem = item.panel as SnowZoneSkillItem;
					if(skillItem != _selectItem)
					{
						if(_selectItem != null)
						{
							_selectItem.Select(false);
						}

						_selectItem = skillItem;

						_selectItem.Select(true);
						RefreshUp();
					}
				}
			}
		}

		/// <summary>
		/// Checks in order: not at the last level, a next definition exists, the prerequisite skill
		/// is found and at previousLevel, and every cost is owned. Only then is an upgrade
		/// requested. Example: costs [A, B] with nums [10, 2] and owned A=12, B=1 fail on B with a
		/// tip.
		/// </summary>
		private void OnUpClick(GameObject go)
		{
			if(_uiType == SnowZonePanel.ModeType_Snow)
			{
				if(_selectItem != null && _selectItem.info.level < _selectItem.info.defList.Count )
				{
					SnowZoneSkillDefinition nextDef = _selectItem.info.defList.Find((p)=>{
							return p.level == _selectItem.info.level + 1; 
					});
					if(nextDef != null)
					{
						// previousId 0 means the next level has no prerequisite.
						if(nextDef.previousId != 0)
						{
							SnowZoneSkillInfo preInfo = SnowZoneManager.skillList.Find((p)=>{
								return p.id == nextDef.previousId;
							});

							if(preInfo == null)
							{
								UIManager.ShowFloatTips(string.Format(LangDefined.GetText("请先将前置技能升级到{0}"),nextDef.previousLevel), 1);
								return;
							}else{

								if(preInfo.level < nextDef.previousLevel)
								{
									// If the prerequisite has no definitions, the method returns
									// without showing a tip.
									if(preInfo.defList.Count>0)
									{
										UIManager.ShowFloatTips(string.Format(LangDefined.GetText("请先将{0}升级到{1}"), preInfo.defList[0].name, nextDef.previousLevel), 1);
									}
									return;
								}

							}
							
						}
						// Null or unequal cost arrays fall through without a request or a tip.
						if(nextDef.costIds != null && nextDef.costNums != null && nextDef.costIds.Length == nextDef.costNums.Length)
						{
							for(int i = 0; i < nextDef.costIds.Length; i ++)
							{
								if(ItemManager.GetItemCount(nextDef.costIds[i]) < nextDef.costNums[i])
								{
									UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法升级"), 1);
									return;
								}
							}
							SnowZoneManager.ReqSkillUp(_selectItem.info.id);
						}
					}
				}
			}else{
				if(_selectItem != null && _selectItem.info.level < _selectItem.info.defList.Count )
				{
					SnowZoneSkillDefinition nextDef = _selectItem.info.defList.Find((p)=>{
							return p.level == _selectItem.info.level + 1; 
					});
					if(nextDef != null)
					{
						if(nextDef.previousId != 0)
						{
							SnowZoneSkillInfo preInfo = SandGreenManager.skillList.Find((p)=>{
								return p.id == nextDef.previousId;
							});

							if(preInfo == null)
							{
								UIManager.ShowFloatTips(string.Format(LangDefined.GetText("请先将前置技能升级到{0}"),nextDef.previousLevel), 1);
								return;
							}else{

								if(preInfo.level < nextDef.previousLevel)
								{
									if(preInfo.defList.Count>0)
									{
										UIManager.ShowFloatTips(string.Format(LangDefined.GetText("请先将{0}升级到{1}"), preInfo.defList[0].name, nextDef.previousLevel), 1);
									}
									return;
								}

							}
							
						}
						if(nextDef.costIds != null && nextDef.costNums != null && nextDef.costIds.Length == nextDef.costNums.Length)
						{
							for(int i = 0; i < nextDef.costIds.Length; i ++)
							{
								if(ItemManager.GetItemCount(nextDef.costIds[i]) < nextDef.costNums[i])
								{
									UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法升级"), 1);
									return;
								}
							}
							SandGreenManager.ReqSkillUp(_selectItem.info.id);
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the selection before toggling, so RefreshList selects the first skill of the new
		/// group. The new group comes from the toggled state within the current mode; the mode
		/// itself never changes here.
		/// </summary>
		private void OnSwitchClick(GameObject go)
		{
			if(_selectItem != null)
			{
				_selectItem.Select(false);
			}
			_selectItem = null;
			_switchButton.selected = !_switchButton.selected;
			if(_uiType == SnowZonePanel.ModeType_Snow)
			{
				if(_switchButton.selected)
				{
					_group = SnowZoneSkillGroup.Pack;
				}else{
					_group = SnowZoneSkillGroup.Weapon;
				}
			}else{
				if(_switchButton.selected)
				{
					_group = SnowZoneSkillGroup.SandPack;
				}else{
					_group = SnowZoneSkillGroup.SandWeapon;
				}
			}
			RefreshUI();
		}

		public override void OnClose(GameObject button = null)
		{

		}

		public override void OnDestory()
		{

		}

		/// <summary>
		/// Removes what OnEnable added, clears the selection, and unsubscribes from both managers
		/// whatever the mode.
		/// </summary>
		public override void OnDisable()
		{
			for(int i = 0; i < _itemList1.Count; i++)
			{
				if(_itemList1[i].item != null)
				{
					UIEventListener.Get(_itemList1[i].item.gameObject).onClick -= OnItemClick;
				}
			}

			for(int i = 0; i < _itemList2.Count; i++)
			{
				if(_itemList2[i].item != null)
				{
					UIEventListener.Get(_itemList2[i].item.gameObject).onClick -= OnItemClick;
				}
			}

			UIEventListener.Get(_upButton).onClick -= OnUpClick;
			UIEventListener.Get(_switchButton).onClick -= OnSwitchClick;
			UIEventListener.Get(_exchangeButton).onClick -= OnExchangeButton;

			UIEventListener.Get(_helpButton ).onClick -= OnHelpClick;

			_selectItem = null;
			SnowZoneManager.OnSkillLevelUp -= OnSkillLevelUp;
			SandGreenManager.OnSkillLevelUp -= OnSkillLevelUp;
		}

		/// <summary>
		/// Item handlers are added only for slots that already hold items; items created later get
		/// theirs in InitPosItem. Both managers' level-up events are subscribed, so OnSkillLevelUp
		/// runs in either mode.
		/// </summary>
		public override void OnEnable()
		{
			for(int i = 0; i < _itemList1.Count; i++)
			{
				if(_itemList1[i].item != null)
				{
					UIEventListener.Get(_itemList1[i].item.gameObject).onClick += OnItemClick;
				}
			}

			for(int i = 0; i < _itemList2.Count; i++)
			{
				if(_itemList2[i].item != null)
				{
					UIEventListener.Get(_itemList2[i].item.gameObject).onClick += OnItemClick;
				}
			}

			UIEventListener.Get(_upButton).onClick += OnUpClick;
			UIEventListener.Get(_switchButton).onClick += OnSwitchClick;
			UIEventListener.Get(_exchangeButton).onClick += OnExchangeButton;

			UIEventListener.Get(_helpButton ).onClick += OnHelpClick;

			SnowZoneManager.OnSkillLevelUp += OnSkillLevelUp;
			SandGreenManager.OnSkillLevelUp += OnSkillLevelUp;
		}

		private void OnHelpClick(GameObject go)
		{
			UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("SnowZoneDes2"));
		}

		/// <summary>
		/// Acts only when the current definition is GoldFinger and at least one source item is
		/// owned. After the confirm alert it requests the exchange by def.id, with def captured by
		/// the callback.
		/// </summary>
		private void OnExchangeButton(GameObject go)
		{
			if(_uiType == SnowZonePanel.ModeType_Snow)
			{
				if(_selectItem != null)
				{
					SnowZoneSkillDefinition def = _selectItem.info.def;
					if(def != null && def.type == SnowZoneSkillType.GoldFinger)
					{
						if(ItemManager.GetItemCount(def.value2.ToUInt32()) > 0)
						{
							string content = string.Format(LangDefined.GetText("是否将{0}兑换成{1}"), ItemDefined.GetInstance().GetItemName(def.value2.ToUInt32()), ItemFixedName.Gold);
							UIManager.ShowAlert("DefaultConfirmAlertPanel", content, (p)=>{
								SnowZoneManager.ReqExchange(def.id);
							});
						}else{
							UIManager.ShowFloatTips(LangDefined.GetText("没有可兑换的资源"), 1);
						}
					}
				}
			}else{
				if(_selectItem != null)
				{
					SnowZoneSkillDefinition def = _selectItem.info.def;
					if(def != null && def.type == SnowZoneSkillType.GoldFinger)
					{
						if(ItemManager.GetItemCount(def.value2.ToUInt32()) > 0)
						{
							string content = string.Format(LangDefined.GetText("是否将{0}兑换成{1}"), ItemDefined.GetInstance().GetItemName(def.value2.ToUInt32()), ItemFixedName.Gold);
							UIManager.ShowAlert("DefaultConfirmAlertPanel", content, (p)=>{
								SandGreenManager.ReqExchange(def.id);
							});
						}else{
							UIManager.ShowFloatTips(LangDefined.GetText("没有可兑换的资源"), 1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Redraws the selected item only when its id matches, but refreshes the detail area on
		/// every event, including events from the other mode's manager.
		/// </summary>
		private void OnSkillLevelUp(uint id)
		{
			if(_selectItem!=null )
			{
				if(_selectItem.info.id == id)
				{
					_selectItem.RefreshUI();
				}
			}
			RefreshUp();
		}

		public override void Start()
		{

		}
	}
}
