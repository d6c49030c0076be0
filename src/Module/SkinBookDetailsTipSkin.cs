/*
 * Shows a tooltip for a clothes skin: its model, names, star count, lock state, and the attributes
 * granted at a chosen level. Init takes a ClothesDefinition, and ResetProp fetches the definition
 * that GetMaxDef returns for its star count. RefreshUI opens on that definition's level. The level
 * buttons, wired in OnEnable and unwired in OnDisable, then step _lvSelect between 1 and that
 * level and call RefreshAttr.
 */
using Qingame;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.Module;

namespace Dalnoro.Module {
	public class SkinBookDetailsTipSkin : IGameHotFixTipsSkinInterface {
		public override void Awake() {
			_model = transform.Find ("ModelContainer").AddComponent<UIModelView> ();
			HotUIModelView.SetShowSkin (_model, true);
			_nameLabel = transform.Find ("NameLabel").GetComponent<UILabel> ();
			_desLabel = transform.Find ("DesLabel").GetComponent<UILabel> ();
			_star = transform.Find ("Star").gameObject.AddComponent<CommonIconHeroStar> ();
			_lockSprite = transform.Find ("LockSprite").AddComponent<ToggleButton> ();
			// The level readout reuses the attribute row panel, which RefreshAttr fills with the
			// level number and an empty name.
			_levelLabel = transform.Find ("LevelLabel").AddComponent<HotfixItem> ().InitWithHotfixName (typeof (SkinBookDetailsAttrItem).Name).panel as SkinBookDetailsAttrItem;
			_heroNameLabel = transform.Find ("HeroNameLabel").GetComponent<UILabel>();
			var grid = transform.Find ("AttrGrid");
			for (int i = 0; i < grid.childCount; i++) {
				// Rows are found as SkinBookDetailsAttrItem0, SkinBookDetailsAttrItem1 and so on,
				// one per child of AttrGrid.
				_items.Add (grid.Find ("SkinBookDetailsAttrItem" + i.ToString ()).AddComponent<HotfixItem> ().InitWithHotfixName (typeof (SkinBookDetailsAttrItem).Name).panel as SkinBookDetailsAttrItem);
			}
			_lvLeftButton = transform.Find ("LeftButton").gameObject;
			_lvRightButton = transform.Find ("RightButton").gameObject;
		}

		public override void Init(object obj = null, bool isResume = false) {
			_info = obj as ClothesDefinition;
			_model.InitNew (_info.skinDefinition.chara, 0, 120f, null, _info.skinDefinition, "idle");
			ResetProp ();
			RefreshUI ();
		}

		public override Vector3 SetTargetPos() {
			transform.localPosition = Vector3.zero;
			return Vector3.zero;
		}

		private void ResetProp() {
			byte initStar = _info.star;
			// The level field of this definition is the upper bound for the level buttons.
			_maxDef = ClothesExpDefined.GetInstance ().GetMaxDef (initStar);
		}

		private void RefreshUI() {
			_nameLabel.text = _info.skinDefinition.name;
			_desLabel.text = _info.skinDefinition.des;
			byte initStar = _info.star;
			_star.Init (initStar);
			// Opening on the maximum level means the right button starts hidden. The left button
			// shows only if that maximum is above 1.
			_lvSelect = _maxDef.level;
			_lvLeftButton.SetActive (_lvSelect > 1);
			_lvRightButton.SetActive (_lvSelect < _maxDef.level);
			RefreshAttr ();
			// The lock toggle stays selected while NewSkinManager does not report the skin as
			// active.
			_lockSprite.selected = !NewSkinManager.IsActive (_info.id);
			var unitDef = UnitDefined.GetInstance ().GetUnitDefinition (_info.skinDefinition.chara);
			if (unitDef != null) {
				_heroNameLabel.text = unitDef.name;
			}
		}

		public override void OnClose(GameObject button = null) {
		}

		public override void OnDestory() {
		}

		public override void OnDisable() {
			UIEventListener.Get (_lvLeftButton).onClick -= OnLvLeftClick;
			UIEventListener.Get (_lvRightButton).onClick -= OnLvRightClick;
		}

		public override void OnEnable() {
			UIEventListener.Get (_lvLeftButton).onClick += OnLvLeftClick;
			UIEventListener.Get (_lvRightButton).onClick += OnLvRightClick;
		}

		private void OnLvRightClick(GameObject go) {
			// Levels run from 1 to _maxDef.level. With a maximum of 3, two left clicks from 3
			// reach 1, which hides the left button.
			if (_lvSelect < _maxDef.level) {
				_lvSelect++;
				_lvLeftButton.SetActive (_lvSelect > 1);
				_lvRightButton.SetActive (_lvSelect < _maxDef.level);
				RefreshAttr ();
			}
		}

		private void OnLvLeftClick(GameObject go) {
			if (_lvSelect > 1) {
				_lvSelect--;
				_lvLeftButton.SetActive (_lvSelect > 1);
				_lvRightButton.SetActive (_lvSelect < _maxDef.level);
				RefreshAttr ();
			}
		}

		private void RefreshAttr() {
			// Attribute ids and amounts come from the definition for this skin id and level,
			// paired by index. Rows past the number of ids are hidden.
			var attrDef = ClothesAttrDefined.GetInstance ().GetDefinition (_info.id, _lvSelect);
			_levelLabel.Refresh (_lvSelect.ToString (), string.Empty);
			for (int i = 0; i < _items.Count; i++) {
				var item = _items [i];
				if (i < attrDef.attrId.Length) {
					item.gameObject.SetActive (true);
					string attrId = attrDef.attrId [i];
					var attrDefinition = AttributeDefined.GetInstance ().GetAttributeDefinition (attrId);
					item.Refresh (AttributeDefined.GetInstance ().GetShowValue (attrDefinition, attrDef.attrNum [i]), attrDefinition.typeName);
				} else {
					item.gameObject.SetActive (false);
				}
			}
		}

		public override void Start() {
		}

		private List<SkinBookDetailsAttrItem> _items = new List<SkinBookDetailsAttrItem> ();
		private UILabel _nameLabel;
		private UILabel _desLabel;
		private CommonIconHeroStar _star;
		private ClothesDefinition _info;
		private ClothesExpDefinition _maxDef;
		private SkinBookDetailsAttrItem _levelLabel;
		private GameObject _lvLeftButton;
		private GameObject _lvRightButton;
		private uint _lvSelect;

		private ToggleButton _lockSprite;
		private UIModelView _model;
		private UILabel _heroNameLabel;
	}
}
