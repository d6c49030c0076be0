/*
 * Draws one pet skin entry in a looping scroll list. Init unwraps the skin stored under the "info"
 * key of the entry's extended dictionary. RefreshUI takes an icon from the pooled icon cache when
 * none is held, fills it, marks it selected when the entry's type is 1, and shows the in-use flag
 * when the skin's petUid is nonzero. OnDisable returns the icon to the pool, so the next RefreshUI
 * fetches a new one.
 */
using Qingame.Sproto;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Pet;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Defined;

namespace Dalnoro.Module {
  public class PetNewSkinSelectItem : IGameHotFixLoopItemInterface {
    private CommonIcon _icon;
    private global::UnityEngine.GameObject _useFlag;
    private global::UISprite _rarity;
    private PetSkinInfo _petSkinInfo;
    public PetSkinInfo petSkinInfo {
      get { return _petSkinInfo; }
    }
    private HotfixCurrencyLoopBaseInfo _baseInfo;
    public HotfixCurrencyLoopBaseInfo baseInfo {
      get { return _baseInfo; }
    }
    public override void Awake() {
      _useFlag = gameObject.transform.Find("UseFlag").gameObject;
      _rarity = gameObject.transform.Find("Rarity").GetComponent<global::UISprite>();
    }
    public override void Init(object obj) {
      _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
      object infoValue = null;
      // If the key is missing, _petSkinInfo keeps whatever skin the item held before.
      if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out infoValue)) {
        _petSkinInfo = infoValue as PetSkinInfo;
      }
    }
    public override void OnDestory() {}
    public override void OnDisable() {
      if (_icon != null) {
        GameObjectPoolManager.ManualDropToCache(_icon, true);
        _icon = null;
      }
    }
    public override void OnEnable() {}
    public override void OnItemSelected(bool flag) {}
    public override void PlayStartTween(float delay, float time) {}
    public override void RefreshUI() {
      if (_icon == null) {
        _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Icon").gameObject, _icon);
      }
      HotCommonIcon.Init(_icon, _petSkinInfo);
      _icon.isSelect = _baseInfo.type == 1;
      _icon.SetCommonLabel(true);
      _useFlag.SetActive(_petSkinInfo.petUid != 0);
      HotNewPetQualityEnum.SetQualitySprite(_rarity, _petSkinInfo.def.quality, true);
    }
    public override void Start() {}
  }
}
