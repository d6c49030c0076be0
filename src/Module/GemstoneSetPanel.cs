/*
 * Shows one gemstone item for a hero's equipment part (name, icon and up to two attribute rows)
 * and lets the player socket it. Init takes an object array of hero, part, slot index and item. It
 * collects the gem types already on that part from the hero's "Gem" entry, then RefreshUI fills
 * the labels. Those collected types grey the set button and stop a click that would add a second
 * gem of the same type. A click goes to the fair-arena manager when the hero has "FairArena" pass
 * data, otherwise to the gemstone manager, and the events subscribed in OnEnable hide the panel
 * when either reports a change.
 */
using Dalnoro.App.FairArena;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
	public class GemstoneSetPanel : IGameHotFixPanelInterface
	{
		/// <summary>
		/// _nameList and _valueList are parallel: index i of each comes from the same child of
		/// "Attr", so their counts always match.
		/// </summary>
		private List<UILabel> _nameList = new List<UILabel>();
		private List<UILabel> _valueList = new List<UILabel>();
		private UILabel _nameLabel;
		private CommonIcon _icon;
		private GameObject _setButton;

		HeroInfo _heroInfo;
		byte _part;
		int _index;
		ItemInfo _itemInfo;

		/// <summary>
		/// Types of gems already socketed on _part, cleared on every Init so a reopened panel drops
		/// the previous part's types.
		/// </summary>
		List<uint> typeListTemp = new List<uint>();

		public override void Awake()
		{
			maskClickClose = true;
			_nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
			_icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon").gameObject);
			_setButton = transform.Find("SetButton").gameObject;
			var _attrTable = transform.Find("Attr");
			for (int i = 0; i < _attrTable.childCount; i++)
			{
				var nameLabel = _attrTable.GetChild(i).GetComponent<UILabel>();
				_nameList.Add(nameLabel);
				_valueList.Add(nameLabel.transform.Find("ValueLabel").GetComponent<UILabel>());
			}
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			typeListTemp.Clear();
			// Expected order is HeroInfo, byte part, int index, ItemInfo; the unboxing casts on
			// p[1] and p[2] throw for any other boxed type, and a non-array obj keeps the previous
			// fields.
			if (obj is object[])
			{
				var p = obj as object[];
				_heroInfo = p[0] as HeroInfo;
				_part = (byte)p[1];
				_index = (int)p[2];
				_itemInfo = p[3] as ItemInfo;
			}
			if (_heroInfo != null)
			{
				object value;
				if (_heroInfo.emptyHotObject != null && _heroInfo.emptyHotObject.TryGetValue("Gem", out value))
				{
					// Only the first entry whose part equals _part is used.
					var part = (value as List<EquipGemstonePartInfo>).Find((p) => p.part == _part);
					if (part != null)
					{
						for (int i = 0; i < part.list.Count; i++)
						{
							typeListTemp.Add(part.list[i].def.type);
						}
					}
				}
				// Runs after typeListTemp is filled, so the button's gray state reflects the
				// current part.
				RefreshUI();
			}
		}

		private void RefreshUI()
		{
			_nameLabel.text = _itemInfo.definition.name;
			_icon.Init(_itemInfo);
			GemstoneDefinition gemDef;
			// Fair-arena heroes see the attributes of the highest level from GetGemstoneMax;
			// everyone else sees level 1.
			if (_heroInfo.passHotData.ContainsKey("FairArena"))
			{
				var max = GemstoneDefined.GetInstance().GetGemstoneMax(_itemInfo.itemId);
				gemDef=GemstoneDefined.GetInstance().GetGemstoneDefinition(_itemInfo.itemId, max);
			}
			else
            {
				gemDef = GemstoneDefined.GetInstance().GetGemstoneDefinition(_itemInfo.itemId, 1);
			}
			
			if (gemDef != null)
			{
				if (_nameList.Count > 0)
				{
					// Row 0 shows the base attribute and row 1 the camp-bound bonus; any further
					// rows in the prefab are hidden.
					SetAttr(_nameList[0], _valueList[0], gemDef.baseAttr, gemDef.baseValue);
				}
				if (_nameList.Count > 1)
				{
					SetAttr(_nameList[1], _valueList[1], gemDef.exCampAttr, gemDef.exCampValue, gemDef.exCamp);
				}
				for (int i = 2; i < _nameList.Count; i++)
				{
					_nameList[i].gameObject.SetActive(false);
				}
				// OnSetClick repeats this same-type check before sending any request.
				_setButton.GetComponent<UIWidget>()?.SetGray(typeListTemp.Contains(gemDef.type));
			}
		}

		private void SetAttr(UILabel nameLabel, UILabel valueLabel, string type, double value, byte camp = 0)
		{
			if (string.IsNullOrEmpty(type))
			{
				// Hiding the name label also hides its value label, which is its child.
				nameLabel.gameObject.SetActive(false);
				return;
			}
			nameLabel.gameObject.SetActive(true);
			var attrDefinition = AttributeDefined.GetInstance().GetAttributeDefinition(type);
			if (attrDefinition != null)
			{
				nameLabel.text = attrDefinition.typeName;
				// Camp 0 means the bonus has no camp. Example: a hero of camp 2 viewing a camp-3
				// bonus gets "+value(camp name)" with both labels greyed, while a camp-2 hero sees
				// it plain.
				if (camp != 0)
				{
					var valueText = string.Format("+{0}({1})", AttributeDefined.GetInstance().GetShowValue(attrDefinition, value), UnitCamp.GetName(camp));
					if (_heroInfo.definition.camp == camp)
					{
						valueLabel.text = valueText;
					}
					else
					{
						valueLabel.text = GetGray(valueText);
						nameLabel.text = GetGray(nameLabel.text);
					}
				}
				else
				{
					valueLabel.text = "+" + AttributeDefined.GetInstance().GetShowValue(attrDefinition, value);
				}
				
			}
		}

		private string GetGray(string text)
		{
			// Wraps text in UILabel color markup using 999999, closing each opening tag with
			// "[-]".
			return "[C][999999]" + text + "[-][-]";
		}

		public override void OnClose(GameObject button = null)
		{

		}

		public override void OnDestory()
		{

		}

		public override void OnDisable()
		{
			// Removes exactly the three handlers added in OnEnable, so a hidden panel neither
			// reacts nor stacks duplicate handlers when shown again.
			UIEventListener.Get(_setButton).onClick -= OnSetClick;
			GemstoneManager.OnWearGemstone -= OnWearGemstone;
			FairArenaManager.OnHeroGemsStoneChange -= OnGemCHange;
		}

		public override void OnEnable()
		{
			UIEventListener.Get(_setButton).onClick += OnSetClick;
			GemstoneManager.OnWearGemstone += OnWearGemstone;
			FairArenaManager.OnHeroGemsStoneChange += OnGemCHange;
		}

		private void OnGemCHange()
        {
			UIManager.HideModule(HotfixUIModuleName.GemstoneSetPanel);
		}

		private void OnWearGemstone(HeroInfo obj)
        {
			UIManager.HideModule(HotfixUIModuleName.GemstoneSetPanel);
		}

		private void OnSetClick(GameObject go)
		{
			GemstoneDefinition gemDef;

			if (_heroInfo.passHotData.ContainsKey("FairArena"))
            {
				// The check uses the level-1 definition in both flows. GetGemstoneDefinition must
				// not return null here, because gemDef.type is read without a check.
				gemDef = GemstoneDefined.GetInstance().GetGemstoneDefinition(_itemInfo.itemId, 1);
				if (typeListTemp.Contains(gemDef.type))
				{
					UIManager.ShowFloatTips("不能镶嵌相同类型的宝石");
					return;
				}
				// The fair-arena request sends the definition's gemId and slot index, while the
				// normal request sends the item itself and does not use _index.
				FairArenaManager.SetHeroGemStone(_heroInfo, _part, (uint)_index, gemDef.gemId);
			}
			else
            {
				gemDef = GemstoneDefined.GetInstance().GetGemstoneDefinition(_itemInfo.itemId, 1);
				if (typeListTemp.Contains(gemDef.type))
				{
					UIManager.ShowFloatTips("不能镶嵌相同类型的宝石");
					return;
				}
				GemstoneManager.ReqWearGemstone(_heroInfo, _part, _itemInfo);
			}
			
		}

		public override void Start()
		{

		}
	}
}
