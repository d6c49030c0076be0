/*
 * Shows the detail view of one faerie, either an owned instance or a bare definition. Init picks
 * the mode from the argument's type. RefreshInfoUI, RefreshSkill and RefreshAttr then fill the
 * buttons, the skill block and the attribute rows, and the manager events rerun the same refreshes
 * for an owned faerie. Button clicks check lock and equip state before opening the breakthrough,
 * level-up or black panels, or before sending a lock request. OnEnable and OnDisable pair every
 * subscription, and OnDisable returns the pooled icon, so Init has to fetch it again each time the
 * panel shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Faeries;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
	public class FaeriesInfoPanel : IGameHotFixPanelInterface
	{
		private UIGrid _grid;
		private GameObject _info;
		private CommonIcon _icon;
		private UILabel _nameLabel;
		private UILabel _levelLabel;
		private UIGrid _attrGrid;
		private GameObject _skill;
		private IconLoad _skillIcon;
		private UILabel _skillNameLabel;
		private UILabel _skillDesLabel;

		private ToggleButton _lockButton;
		private GameObject _upButton;
		private UILabel _upLabel;
		private GameObject _getButton;
		private UIWidget _blakButton;
		private UIWidget _decomposButton;

		/// <summary>
		/// The two lists are parallel: index i of each comes from the same child of the Attr grid,
		/// and their count caps how many attribute rows RefreshAttr can fill.
		/// </summary>
		private List<UILabel> _attrLabels = new List<UILabel>();
		private List<UILabel> _valueLabels = new List<UILabel>();

		/// <summary>
		/// After Init at most one of _faeriesInfo and _def is set. The refresh event handlers, and
		/// every click handler except OnGetClick, return without effect while _faeriesInfo is null,
		/// so a definition-only view stays static.
		/// </summary>
		private FaeriesInfo _faeriesInfo = null;
		private FaeriesDefinition _def = null;

		public override void Awake()
		{
			_grid = transform.Find("Grid").GetComponent<UIGrid>();
			_info = _grid.transform.Find("Info").gameObject;
			_nameLabel = _info.transform.Find("NameLabel").GetComponent<UILabel>();
			_levelLabel = _info.transform.Find("LevelLabel").GetComponent<UILabel>();
			_upButton = _info.transform.Find("UpButton").gameObject;
			_upLabel = _upButton.transform.Find("UpLabel").GetComponent<UILabel>();
			_blakButton = _info.transform.Find("BlakButton").GetComponent<UIWidget>();
			_decomposButton = _info.transform.Find("DecomposButton").GetComponent<UIWidget>();
			_lockButton = _info.transform.Find("LockButton").GetComponent<ToggleButton>();
			_getButton = _info.transform.Find("GetButton").gameObject;

			_skill = _info.transform.Find("Skill").gameObject;
			_skillIcon = _skill.transform.Find("Icon").AddComponent<IconLoad>();
			_skillNameLabel = _skill.transform.Find("NameLabel").GetComponent<UILabel>();
			_skillDesLabel = _skill.transform.Find("DesLabel").GetComponent<UILabel>();

			_attrGrid = _info.transform.Find("Attr").GetComponent<UIGrid>();
			// Each child of the Attr grid is one row: the child's own UILabel shows the attribute
			// name and its ValueLabel child shows the value.
			for (int i = 0; i < _attrGrid.transform.childCount; i++)
			{
				var attrLabel = _attrGrid.transform.GetChild(i).GetComponent<UILabel>();
				_attrLabels.Add(attrLabel);
				_valueLabels.Add(attrLabel.transform.Find("ValueLabel").GetComponent<UILabel>());
			}
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			// Both references are cleared first so data from a previous showing cannot carry over;
			// an argument of any other type leaves both null and nothing is refreshed.
			_faeriesInfo = null;
			_def = null;

			// The icon is taken from the pool on demand because OnDisable hands it back and nulls
			// the field.
			if (_icon == null)
			{
				_icon = GameObjectPoolManager.iconCache.AddComponent(_info.transform.Find("Icon").gameObject);
			}

			if (obj is FaeriesInfo)
			{
				_faeriesInfo = obj as FaeriesInfo;
			}
			else if (obj is FaeriesDefinition)
			{
				_def = obj as FaeriesDefinition;
			}

			// In owned-faerie mode RefreshInfoUI sets the icon, level and buttons, then the skill
			// and attributes come from the faerie's current advanced stage and level.
			if (_faeriesInfo != null)
			{
				_nameLabel.text = _faeriesInfo.def.name;
				RefreshInfoUI();
				RefreshSkill(_faeriesInfo.adDef);
				RefreshAttr(_faeriesInfo.def, _faeriesInfo.adDef, _faeriesInfo.level);
				_levelLabel.text = "Lv." + _faeriesInfo.level;
			}
			else if (_def != null)
			{
				// Definition mode previews the fully grown faerie: every action button is hidden,
				// and the last advanced stage and the last exp entry for its quality stand for the
				// shown stage and level. If either list is empty, the skill block or the
				// attributes keep what they last showed.
				_icon.Init((byte)IconType.FaeriesL, _def.id);
				_nameLabel.text = _def.name;
				_upButton.gameObject.SetActive(false);
				_getButton.SetActive(false);
				_decomposButton.gameObject.SetActive(false);
				_blakButton.gameObject.SetActive(false);
				_lockButton.gameObject.SetActive(false);
				List<FaeriesAdvancedDefinition> advancedList = FaeriesDefined.GetInstance().GetAdvancedDefList(_def.id);

				if (advancedList != null && advancedList.Count > 0)
				{
					// The last entry is used as the final stage, so the list's order decides which
					// stage is previewed.
					FaeriesAdvancedDefinition ad = advancedList[advancedList.Count - 1];
					RefreshSkill(ad);

					List<FaeriesExpDefinition> expList = FaeriesDefined.GetInstance().GetExpDefList(_def.quality);

					if (expList != null && expList.Count > 0)
					{
						RefreshAttr(_def, ad, expList[expList.Count - 1].level);
						_levelLabel.text = "Lv." + expList[expList.Count - 1].level;
					}
				}
			}
		}

		private void RefreshInfoUI()
		{
			_levelLabel.text = "Lv." + _faeriesInfo.level;
			FaeriesDefinition def = _faeriesInfo.def;
			HotCommonIcon.Init(_icon, _faeriesInfo);

			// Any count text on the icon is cleared so only the faerie image shows.
			_icon.numLabel = string.Empty;

			_getButton.SetActive(false);
			_lockButton.gameObject.SetActive(true);
			_lockButton.selected = _faeriesInfo.isLock;
			// Decompose is shown only while the faerie is unequipped (heroUid 0), and the black
			// button only above level 1; SetGray uses the opposite test, so a shown button is
			// never grayed.
			_decomposButton.gameObject.SetActive(_faeriesInfo.heroUid == 0);
			_decomposButton.SetGray(_faeriesInfo.heroUid != 0);
			_blakButton.gameObject.SetActive(_faeriesInfo.level > 1);
			_blakButton.SetGray(_faeriesInfo.level <= 1);

			// The up button has three outcomes. If a next-phase stage exists and the level has
			// reached its advanceLevel, it offers breakthrough; otherwise it offers level-up when
			// an exp entry exists for level + 1; otherwise it stays hidden. Example: at phase 2
			// and level 30, a stage 3 with advanceLevel 30 gives breakthrough, while level 29
			// falls through to the exp check. OnUpClick repeats this test, so the label and the
			// panel it opens agree.
			FaeriesAdvancedDefinition adDef = FaeriesDefined.GetInstance().GetAdvancedDef(_faeriesInfo.faeriesId, (byte)(_faeriesInfo.phase + 1));
			_upButton.SetActive(false);

			if (adDef != null && _faeriesInfo.level >= adDef.advanceLevel)
			{
				_upButton.SetActive(true);
				_upLabel.text = LangDefined.GetText("突 破");
			}
			else
			{
				if (FaeriesDefined.GetInstance().GetExpDef(def.quality, _faeriesInfo.level + 1) != null)
				{
					_upButton.SetActive(true);
					_upLabel.text = LangDefined.GetText("升 级");
				}
			}
		}

		private void RefreshSkill(FaeriesAdvancedDefinition adDef)
		{
			// An addSkill of zero hides the block; when either lookup fails the block stays
			// visible with its previous icon and text.
			if (adDef.addSkill != 0)
			{
				_skill.SetActive(true);
				SkillDefinition skillDef = SkillDefined.GetInstance().GetSkillDefinition(adDef.addSkill, 0);
				SkillDesDefintion desDef = SkillDesDefined.GetInstance().GetSkillDesDefintion(adDef.addSkill);

				if (skillDef != null && desDef != null)
				{
					_skillIcon.Init("Icon/Skill", skillDef.iconId);
					_skillNameLabel.text = skillDef.name + " Lv." + skillDef.level;
					_skillDesLabel.text = desDef.des;
				}
			}
			else
			{
				_skill.SetActive(false);
			}
		}

		private void RefreshAttr(FaeriesDefinition def, FaeriesAdvancedDefinition adDef, uint lv)
		{
			// Growth counts only the levels above the first, so the level becomes a zero-based
			// count and level 0 is treated like level 1. Example: base 100, grow 5 and level 10
			// give 100 + 9 × 5 = 145.
			if (lv > 0) lv -= 1;

			int attrLen = 0;
			Dictionary<AttributeDefinition, double> dict = new Dictionary<AttributeDefinition, double>();

			// The three base arrays are read in parallel, so only the shortest length is used; if
			// any of them is null no base attributes are added.
			if (def.baseAttr != null && def.baseAttrValue != null && def.baseAttrGrow != null)
			{
				attrLen = Math.Min(def.baseAttr.Length, def.baseAttrValue.Length);
				attrLen = Math.Min(attrLen, def.baseAttrGrow.Length);
			}

			int index = 0;
			string strEx;

			for (int i = 0; i < attrLen; i++)
			{
				AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(def.baseAttr[i]);

				if (attrDef != null)
				{
					double value = def.baseAttrValue[i] + (float)lv * def.baseAttrGrow[i];
					ParseAddAttributeValue(dict, attrDef, value);
				}
			}

			// Stage bonuses merge into the same dictionary, so an attribute found in both the base
			// list and the stage list ends up as one combined row.
			attrLen = 0;
			if (adDef.addAttr != null && adDef.addAttrValue != null)
			{
				attrLen = Math.Min(adDef.addAttr.Length, adDef.addAttrValue.Length);
			}

			for (int i = 0; i < attrLen; i++)
			{
				AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(adDef.addAttr[i]);

				if (attrDef != null)
				{
					double value = adDef.addAttrValue[i];
					ParseAddAttributeValue(dict, attrDef, value);
				}
			}

			// Rows are filled in dictionary enumeration order; entries beyond the number of row
			// labels are skipped without error.
			foreach (var pair in dict)
			{
				if (_attrLabels.Count > index)
				{
					_attrLabels[index].gameObject.SetActive(true);
					_attrLabels[index].text = pair.Key.typeName;
					// ParseAddAttributeValue stores multiplicative attributes as 1 + rate, so 1 is
					// subtracted here to show the net rate.
					_valueLabels[index].text = AttributeDefined.GetInstance().GetShowValue(pair.Key,
						string.IsNullOrEmpty(pair.Key.baseType) ? pair.Value : pair.Value - 1);
					index++;
				}
			}

			// Extra attributes are listed only when FaeriesExDes returns text for the stage. Each
			// of these rows carries that text in parentheses after its name and shows its value as
			// is, without merging.
			strEx = HotfixHeroUtil.FaeriesExDes(adDef);

			if (!string.IsNullOrEmpty(strEx))
			{
				attrLen = 0;
				if (adDef.exAttr != null && adDef.exAttrValue != null)
				{
					attrLen = Math.Min(adDef.exAttr.Length, adDef.exAttrValue.Length);
				}

				for (int i = 0; i < attrLen; i++)
				{
					AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(adDef.exAttr[i]);

					if (attrDef != null)
					{
						if (_attrLabels.Count > index)
						{
							double value = adDef.exAttrValue[i];
							_attrLabels[index].gameObject.SetActive(true);
							_attrLabels[index].text = string.Format("{0}({1})", attrDef.typeName, strEx);
							_valueLabels[index].text = AttributeDefined.GetInstance().GetShowValue(attrDef, value);
							index++;
						}
					}
				}
			}

			// Rows left over from a previous, longer list are hidden, then the grid is laid out
			// again.
			for (int i = index; i < _attrLabels.Count; i++)
			{
				_attrLabels[i].gameObject.SetActive(false);
			}

			_attrGrid.Reposition();
		}

		/// <summary>
		/// Attributes with a baseType combine by multiplying and are stored as factors: 0.1 then
		/// 0.2 gives 1.1 × 1.2 = 1.32, which RefreshAttr shows as 0.32. Attributes without a
		/// baseType add, so 10 then 5 gives 15.
		/// </summary>
		private void ParseAddAttributeValue(Dictionary<AttributeDefinition, double> dict, AttributeDefinition attrDef, double value)
		{
			if (attrDef != null)
			{
				if (!string.IsNullOrEmpty(attrDef.baseType))
				{
					if (dict.ContainsKey(attrDef))
					{
						dict[attrDef] *= (1 + value);
					}
					else
					{
						dict.Add(attrDef, value + 1);
					}
				}
				else
				{
					if (dict.ContainsKey(attrDef))
					{
						dict[attrDef] += value;
					}
					else
					{
						dict.Add(attrDef, value);
					}
				}
			}
		}

		public override void OnClose(GameObject button = null)
		{
		}

		public override void OnDestory()
		{
		}

		/// <summary>
		/// Each handler added in OnEnable is removed here so a hidden panel gets no manager events;
		/// the icon goes back to the pool and is nulled so Init fetches a fresh one.
		/// </summary>
		public override void OnDisable()
		{
			UIEventListener.Get(_lockButton.gameObject).onClick -= OnLockClick;
			UIEventListener.Get(_upButton).onClick -= OnUpClick;
			UIEventListener.Get(_blakButton.gameObject).onClick -= OnBlakClick;
			UIEventListener.Get(_decomposButton.gameObject).onClick -= OnDecomposClick;
			UIEventListener.Get(_getButton).onClick -= OnGetClick;

			FaeriesManager.OnLevelUp -= OnLevelUp;
			FaeriesManager.OnLock -= OnLock;
			FaeriesManager.OnDecompose -= OnDecompose;
			FaeriesManager.OnBlack -= OnBlack;
			FaeriesManager.OnBreach -= OnBreach;

			if (_icon != null)
			{
				GameObjectPoolManager.ManualDropToCache(_icon, true);
				_icon = null;
			}
		}

		public override void OnEnable()
		{
			UIEventListener.Get(_lockButton.gameObject).onClick += OnLockClick;
			UIEventListener.Get(_upButton).onClick += OnUpClick;
			UIEventListener.Get(_blakButton.gameObject).onClick += OnBlakClick;
			UIEventListener.Get(_decomposButton.gameObject).onClick += OnDecomposClick;
			UIEventListener.Get(_getButton).onClick += OnGetClick;

			FaeriesManager.OnLevelUp += OnLevelUp;
			FaeriesManager.OnLock += OnLock;
			FaeriesManager.OnDecompose += OnDecompose;
			FaeriesManager.OnBlack += OnBlack;
			FaeriesManager.OnBreach += OnBreach;
		}

		/// <summary>
		/// The event argument is ignored; the panel redraws from its own _faeriesInfo whenever the
		/// event fires.
		/// </summary>
		private void OnBreach(FaeriesInfo obj)
		{
			if (_faeriesInfo != null)
			{
				RefreshInfoUI();
				RefreshSkill(_faeriesInfo.adDef);
				RefreshAttr(_faeriesInfo.def, _faeriesInfo.adDef, _faeriesInfo.level);
			}
		}

		private void OnBlack(FaeriesInfo obj)
		{
			if (_faeriesInfo != null)
			{
				RefreshInfoUI();
				RefreshSkill(_faeriesInfo.adDef);
				RefreshAttr(_faeriesInfo.def, _faeriesInfo.adDef, _faeriesInfo.level);
			}
		}

		/// <summary>
		/// Any decomposition closes this panel.
		/// </summary>
		private void OnDecompose()
		{
			UIManager.HideModule(HotfixUIModuleName.FaeriesInfoPanel, true);
		}

		private void OnLock(FaeriesInfo obj)
		{
			if (_faeriesInfo != null)
			{
				_lockButton.selected = _faeriesInfo.isLock;
			}
		}

		/// <summary>
		/// Level-up redraws the buttons and attributes but not the skill block, which RefreshSkill
		/// draws from the advanced stage alone.
		/// </summary>
		private void OnLevelUp(FaeriesInfo obj)
		{
			if (_faeriesInfo != null)
			{
				RefreshInfoUI();
				RefreshAttr(_faeriesInfo.def, _faeriesInfo.adDef, _faeriesInfo.level);
			}
		}

		private void OnGetClick(GameObject go)
		{
		}

		/// <summary>
		/// Locked and equipped faeries are refused with a float tip. The extra true in the argument
		/// array is the only difference from OnBlakClick's call to the same panel, which passes the
		/// faerie alone.
		/// </summary>
		private void OnDecomposClick(GameObject go)
		{
			if (_faeriesInfo == null)
				return;

			if (_faeriesInfo.isLock)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("已锁定无法分解"), 1);
				return;
			}

			if (_faeriesInfo.heroUid != 0)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("已装备无法分解"), 1);
				return;
			}

			UIManager.ShowModule(HotfixUIModuleName.FaeriesBlackPanel, new object[] { _faeriesInfo, true });
		}

		/// <summary>
		/// These are the same lock and equip checks as for decomposition, plus a level guard that
		/// matches the button's visibility rule in RefreshInfoUI.
		/// </summary>
		private void OnBlakClick(GameObject go)
		{
			if (_faeriesInfo == null || _faeriesInfo.level <= 1)
				return;

			if (_faeriesInfo.isLock)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("已锁定无法回退"), 1);
				return;
			}

			if (_faeriesInfo.heroUid != 0)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("已装备无法回退"), 1);
				return;
			}

			UIManager.ShowModule(HotfixUIModuleName.FaeriesBlackPanel, _faeriesInfo);
		}

		private void OnUpClick(GameObject go)
		{
			if (_faeriesInfo == null)
				return;

			FaeriesDefinition def = _faeriesInfo.def;
			FaeriesAdvancedDefinition adDef = FaeriesDefined.GetInstance().GetAdvancedDef(_faeriesInfo.faeriesId, (byte)(_faeriesInfo.phase + 1));

			if (adDef != null && _faeriesInfo.level >= adDef.advanceLevel)
			{
				UIManager.ShowModule(HotfixUIModuleName.FaeriesBreachPanel, _faeriesInfo);
			}
			else
			{

				if (FaeriesDefined.GetInstance().GetExpDef(def.quality, _faeriesInfo.level + 1) != null)
				{
					UIManager.ShowModule(HotfixUIModuleName.FaeriesUpPanel, _faeriesInfo);
				}
			}
		}

		/// <summary>
		/// This only sends the request; the toggle is set from isLock when the manager raises
		/// OnLock.
		/// </summary>
		private void OnLockClick(GameObject go)
		{
			if (_faeriesInfo == null)
				return;

			FaeriesManager.ReqLock(_faeriesInfo);
		}

		public override void Start()
		{
		}
	}
}
