/*
 * Detail view of a pet skin that shows its name, description, quality, unlock state and model,
 * plus the attribute bonuses for one level at a time. Init loads the skin's list of per-level
 * attribute definitions and starts at the last entry. The left and right buttons step through that
 * list. RefreshAttr writes the chosen entry into a fixed pool of attribute rows built in Awake
 * from AttrGrid's children. Init and the click handlers keep _index, _attrDef and the two buttons'
 * visibility in step.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Pet;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module {
  public class PetNewSkinDetailsPanel : IGameHotFixPanelInterface {
    private global::UILabel _petNameLabel;
    private global::UIPetModelView _loader;
    private global::UILabel _nameLabel;
    private global::UILabel _desLabel;
    private global::UILabel _qualityLabel;
    private global::UILabel _levelLabel;
    private global::UnityEngine.GameObject _leftButton;
    private global::UnityEngine.GameObject _rightButton;
    private List<PetNewSkinDetailsAttr> _attrList = new List<PetNewSkinDetailsAttr>();
    private global::UnityEngine.GameObject _lockLabel;
    private global::UIGrid _attrGrid;
    private PetSkinDefinition _def;
    private int _index;
    private List<PetClothesAttrDefinition> _attrDefList;
    private PetClothesAttrDefinition _attrDef;
    public override void Awake() {
      _petNameLabel = transform.Find("PetNameLabel").GetComponent<global::UILabel>();
      _loader = transform.Find("ModelContainer").AddComponent<global::UIPetModelView>();
      _nameLabel = transform.Find("NameLabel").GetComponent<global::UILabel>();
      _desLabel = transform.Find("DesLabel").GetComponent<global::UILabel>();
      _qualityLabel = transform.Find("QualityLabel").GetComponent<global::UILabel>();
      _levelLabel = transform.Find("LevelLabel").GetComponent<global::UILabel>();
      _leftButton = _levelLabel.transform.Find("LeftButton").gameObject;
      _rightButton = _levelLabel.transform.Find("RightButton").gameObject;
      _attrGrid = transform.Find("AttrGrid").GetComponent<global::UIGrid>();
      // One PetNewSkinDetailsAttr is attached to each existing grid child, so the number of rows
      // that can show is capped by the grid's child count.
      for (int i = 0; i < _attrGrid.transform.childCount; i++) {
        HotfixItem item = _attrGrid.transform.GetChild(i).AddComponent<HotfixItem>();
        item.InitWithHotfixName(typeof(PetNewSkinDetailsAttr).Name);
        PetNewSkinDetailsAttr panel = item.panel as PetNewSkinDetailsAttr;
        _attrList.Add(panel);
      }
      _lockLabel = transform.Find("LockLabel").gameObject;
    }
    public override void Init(object obj = null, bool isResume = false) {
      // These are cleared first, so after a non-skin argument the click handlers see a null list
      // and do nothing.
      _def = null;
      _attrDefList = null;
      if (obj is PetSkinDefinition) {
        _def = obj as PetSkinDefinition;
        _attrDefList = PetSkinDefined.GetInstance().GetAttrList(_def.id);
        // Starts on the last entry, so only the left button can be visible. With 3 entries _index
        // is 2, right is hidden and left is shown; with 1 entry both are hidden. An empty list
        // gives _index -1, a null _attrDef, and every row hidden.
        _index = _attrDefList.Count - 1;
        _rightButton.SetActive(false);
        _leftButton.SetActive(_attrDefList.Count > 1);
        _attrDef = _attrDefList.Count > 0 ? _attrDefList[_index] : null;
        _nameLabel.text = _def.name;
        _desLabel.text = _def.skinDes;
        _qualityLabel.text = HotNewPetQualityEnum.GetDesPetQuality(_def.quality);
        _lockLabel.SetActive(!PetSkinManager.IsActive(_def.id));
        // The pet name comes from the pet definition that matches the skin's cultivateUids at
        // PetSkinDefined.MinQuality; when none matches, the label keeps its previous text.
        NewPetDefinition petDef = PetUpgradeDefined.GetInstance().GetPetDefByCultivateUidAndQuality(_def.cultivateUids, (uint)PetSkinDefined.MinQuality);
        if (petDef != null) {
          _petNameLabel.text = petDef.name;
        }
        _loader.InitNew(_def.modelId);
        RefreshAttr();
      }
    }
    private void RefreshAttr() {
      // index counts the rows filled so far, so the loop below can hide every row after the last
      // one used.
      int index = 0;
      if (_attrDef != null) {
        _levelLabel.text = _attrDef.level.ToString();
        // Types and values are paired by position, and a type with no matching value or with no
        // free row is skipped. With 4 types, 3 values and 5 rows, rows 0 to 2 are filled and rows
        // 3 and 4 are hidden.
        for (int i = 0; i < _attrDef.attrType.Length; i++) {
          if (i < _attrDef.attrValue.Length && index < _attrList.Count) {
            PetNewSkinDetailsAttr item = _attrList[index];
            item.gameObject.SetActive(true);
            item.Init(_attrDef.attrType[i], _attrDef.attrValue[i]);
            index++;
          }
        }
      }
      for (int i = index; i < _attrList.Count; i++) {
        _attrList[i].gameObject.SetActive(false);
      }
      // The grid is repositioned after rows are toggled, so the active rows are laid out again.
      _attrGrid.Reposition();
    }
    public override void OnClose(global::UnityEngine.GameObject button = null) {}
    public override void OnDestory() {}
    public override void OnDisable() {
      global::UIEventListener.Get(_leftButton).onClick -= OnLeftClick;
      global::UIEventListener.Get(_rightButton).onClick -= OnRightClick;
    }
    public override void OnEnable() {
      global::UIEventListener.Get(_leftButton).onClick += OnLeftClick;
      global::UIEventListener.Get(_rightButton).onClick += OnRightClick;
    }
    private void OnLeftClick(global::UnityEngine.GameObject go) {
      // Each step moves toward index 0. Reaching 0 hides the left button, and any step makes the
      // right button visible again.
      if (_attrDefList != null && _index > 0) {
        _index--;
        _attrDef = _attrDefList[_index];
        RefreshAttr();
        if (_index == 0) {
          _leftButton.SetActive(false);
        }
        _rightButton.SetActive(true);
      }
    }
    private void OnRightClick(global::UnityEngine.GameObject go) {
      // This mirrors OnLeftClick: the right button hides at the last index, and the left button is
      // shown again.
      if (_attrDefList != null && _index < _attrDefList.Count - 1) {
        _index++;
        _attrDef = _attrDefList[_index];
        RefreshAttr();
        if (_index == _attrDefList.Count - 1) {
          _rightButton.SetActive(false);
        }
        _leftButton.SetActive(true);
      }
    }
    public override void Start() {}
  }
}
