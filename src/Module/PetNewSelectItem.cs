/*
 * Renders one pet entry in a looping scroll list of pets to choose from. Init unwraps the pet
 * stored under the "pet" key of the list entry's extended dictionary, and it finds the rarity
 * sprite and icon the first time it runs. RefreshUI then draws the icon, level and quality from
 * that pet. OnItemSelected toggles the icon's highlight, and the owning panel reads petInfo to
 * learn which pet was picked.
 */
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module {
  public class PetNewSelectItem : IGameHotFixLoopItemInterface {
    private global::UILabel _levelLabel;
    private global::UISprite _rarity;

    private CommonIcon _icon;
    private PetNewInfo _petInfo;
    public PetNewInfo petInfo {
      get { return _petInfo; }
    }
    private HotfixCurrencyLoopBaseInfo _baseInfo;
    public override void Awake() {
      _levelLabel = gameObject.transform.Find("Info/LevelLabel").GetComponent<global::UILabel>();
    }
    public override void Init(object obj) {
      // The rarity sprite and icon are looked up in Init rather than Awake, and the null checks
      // mean a repeated Init does not attach a second icon component.
      if (_rarity == null) {
        _rarity = gameObject.transform.Find("Info/Rarity")?.GetComponent<global::UISprite>();
      }
      if (_icon == null) {
        _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject.transform.Find("Icon"));
      }
      _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
      object petValue;
      if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("pet", out petValue)) {
        _petInfo = petValue as PetNewInfo;
      }
      // Each Init starts the item without the highlight; only OnItemSelected turns it on.
      _icon.isSelect = false;
    }
    public override void OnDestory() {}
    public override void OnDisable() {}
    public override void OnEnable() {}
    public override void OnItemSelected(bool flag) {
      if (_icon != null) {
        _icon.isSelect = flag;
      }
    }
    public override void PlayStartTween(float delay, float time) {}
    public override void RefreshUI() {
      HotCommonIcon.Init(_icon, _petInfo, false);
      _levelLabel.text = _petInfo.level.ToString();
      HotNewPetQualityEnum.SetQualitySprite(_rarity, _petInfo.definition.quality, true);
    }
    public override void Start() {}
  }
}
