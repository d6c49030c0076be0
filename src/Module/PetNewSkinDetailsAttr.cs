/*
 * Fills one attribute row. It looks up the attribute definition by its type key, shows the type
 * name in Label, and shows the value as formatted by AttributeDefined.GetShowValue in PreLabel.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module {
  public class PetNewSkinDetailsAttr : IGameHotFixItemInterface {
    private global::UILabel _nameLabel;
    private global::UILabel _preLabel;
    public override void Awake() {
      _nameLabel = transform.Find("Label").GetComponent<global::UILabel>();
      _preLabel = transform.Find("PreLabel").GetComponent<global::UILabel>();
    }
    public void Init(string type, float value) {
      AttributeDefinition def = AttributeDefined.GetInstance().GetAttributeDefinition(type);
      _nameLabel.text = def.typeName;
      _preLabel.text = AttributeDefined.GetInstance().GetShowValue(def, value);
    }
    public override void OnDestory() {}
    public override void OnDisable() {}
    public override void OnEnable() {}
    public override void Start() {}
  }
}
