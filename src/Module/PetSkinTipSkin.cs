/*
 * Shows a tooltip for a pet skin with its model, names, description, quality, lock state, and the
 * attributes of one level at a time. Init loads the level attribute list for the skin id and
 * starts on the last entry. The left and right buttons, hooked up in OnEnable and removed in
 * OnDisable, move _index through _attrDefList and call RefreshAttr, which fills the attribute
 * panels built in Awake.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.Pet;
using Dalnoro.Module;

namespace Dalnoro.Module {
	public class PetSkinTipSkin : IGameHotFixTipsSkinInterface {
		public override void Awake() {
			_petNameLabel = transform.Find ("PetNameLabel").GetComponent<UILabel> ();
			_loader = transform.Find ("ModelContainer").AddComponent<UIPetModelView> ();
			_nameLabel = transform.Find ("NameLabel").GetComponent<UILabel> ();
			_desLabel = transform.Find ("DesLabel").GetComponent<UILabel> ();
			_qualityLabel = transform.Find ("QualityLabel").GetComponent<UILabel> ();
			_levelLabel = transform.Find ("LevelLabel").GetComponent<UILabel> ();
			_leftButton = _levelLabel.transform.Find ("LeftButton").gameObject;
			_rightButton = _levelLabel.transform.Find ("RightButton").gameObject;
			_attrGrid = transform.Find ("AttrGrid").GetComponent<UIGrid> ();
			// Each grid child gets a HotfixItem hosting a PetNewSkinDetailsAttr panel, so the
			// number of children caps how many attributes one level can show.
			for (int i = 0; i < _attrGrid.transform.childCount; i++) {
				var item = _attrGrid.transform.GetChild (i).AddComponent<HotfixItem> ();
				item.InitWithHotfixName (typeof (PetNewSkinDetailsAttr).Name);
				var attr = item.panel as PetNewSkinDetailsAttr;
				_attrList.Add (attr);
			}
			_lockLabel = transform.Find ("LockLabel").gameObject;
		}

		public override void Init(object obj = null, bool isResume = false) {
			_def = null;
			_attrDefList = null;
			// Any other argument leaves the previous display on screen, but with _def and
			// _attrDefList cleared so the buttons do nothing.
			if (obj is PetSkinDefinition) {
				_def = obj as PetSkinDefinition;
				_attrDefList = PetSkinDefined.GetInstance ().GetAttrList (_def.id);
				// Opens on the last, highest-listed level, so only the left button can start
				// active. An empty attribute list makes this -1, and no attribute is shown.
				_index = _attrDefList.Count - 1;
				_rightButton.SetActive (false);
				_leftButton.SetActive (_attrDefList.Count > 1);
				_attrDef = _attrDefList.Count > 0 ? _attrDefList [_index] : null;
				_nameLabel.text = _def.name;
				_desLabel.text = _def.skinDes;
				_qualityLabel.text = (HotNewPetQualityEnum.GetDesPetQuality (_def.quality));
				// The lock label stays visible while PetSkinManager does not report the skin as
				// active.
				_lockLabel.SetActive (!PetSkinManager.IsActive (_def.id));

				// The owning pet's name is looked up from the skin's cultivate uids at
				// PetSkinDefined.MinQuality. When no pet matches, the label keeps its old text.
				var petDef = PetUpgradeDefined.GetInstance ().GetPetDefByCultivateUidAndQuality (_def.cultivateUids, (uint)PetSkinDefined.MinQuality);
				if (petDef != null) {
					_petNameLabel.text = petDef.name;
				}
				_loader.InitNew (_def.modelId, 100f, 0, "idle");
				RefreshAttr ();
			}
		}

		public override Vector3 SetTargetPos() {
			transform.localPosition = Vector3.zero;
			return Vector3.zero;
		}

		private void RefreshAttr() {
			int index = 0;
			if (_attrDef != null) {
				_levelLabel.text = _attrDef.level.ToString ();
				for (int i = 0; i < _attrDef.attrType.Length; i++) {
					// Types and values are paired by index and stop at the shorter array or the
					// last panel. A level with three types but only two values shows two rows.
					if (i < _attrDef.attrValue.Length && index < _attrList.Count) {
						var panel = _attrList [index];
						panel.gameObject.SetActive (true);
						panel.Init (_attrDef.attrType [i], _attrDef.attrValue [i]);
						index++;
					}
				}
			}
			for (int i = index; i < _attrList.Count; i++) {
				_attrList [i].gameObject.SetActive (false);
			}
			// Repositioning closes the gaps left by hidden panels.
			_attrGrid.Reposition ();
		}

		public override void OnClose(GameObject button = null) {
		}

		public override void OnDestory() {
		}

		public override void OnDisable() {
			UIEventListener.Get (_leftButton).onClick -= OnLeftClick;
			UIEventListener.Get (_rightButton).onClick -= OnRightClick;
		}

		public override void OnEnable() {
			UIEventListener.Get (_leftButton).onClick += OnLeftClick;
			UIEventListener.Get (_rightButton).onClick += OnRightClick;
		}

		private void OnLeftClick(GameObject go) {
			// With three levels the tip opens at index 2. One click left moves to 1 with both
			// buttons shown, and another moves to 0 and hides the left button.
			if (_attrDefList != null && _index > 0) {
				_index--;
				_attrDef = _attrDefList [_index];
				RefreshAttr ();
				if (_index == 0) {
					_leftButton.SetActive (false);
				}
				_rightButton.SetActive (true);
			}
		}

		private void OnRightClick(GameObject go) {
			// Mirrors OnLeftClick: the right button hides on reaching the last level, and the left
			// one always reappears.
			if (_attrDefList != null && _index < _attrDefList.Count - 1) {
				_index++;
				_attrDef = _attrDefList [_index];
				RefreshAttr ();
				if (_index == _attrDefList.Count - 1) {
					_rightButton.SetActive (false);
				}
				_leftButton.SetActive (true);
			}
		}
		
		public override void Start() {
		}

		private List<PetNewSkinDetailsAttr> _attrList = new List<PetNewSkinDetailsAttr> ();
		private UILabel _petNameLabel;
		private UIPetModelView _loader;
		private UILabel _nameLabel;
		private UILabel _desLabel;
		private UILabel _qualityLabel;
		private UILabel _levelLabel;
		private GameObject _leftButton;
		private GameObject _rightButton;
		private GameObject _lockLabel;
		private UIGrid _attrGrid;
		private PetSkinDefinition _def;
		private int _index;
		private List<PetClothesAttrDefinition> _attrDefList;
		private PetClothesAttrDefinition _attrDef;
	}
}
