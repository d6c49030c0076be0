/*
 * Shows one pet skill as a name, description, icon, lock marker and tap tooltip, with an optional
 * scale-in tween. Awake stores the tween's from and to values once, so every later Init replays
 * the same range. Init cancels any icon load still pending for this item before starting a new
 * one. OnDisable cancels the pending load and removes the tooltip registration.
 */
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Enums;

namespace Dalnoro.Module {
  public class PetNewSkillItem : IGameHotFixItemInterface {
    private PetNewSkillInfo _skillInfo;
    private global::UILabel _desLabel;
    private global::UILabel _levelLabel;
    private global::UILabel _skillName;
    private global::UITexture _icon;
    private global::UnityEngine.GameObject _lock;
    private global::TweenScale _tw;
    private global::UnityEngine.Vector3 _from;
    private global::UnityEngine.Vector3 _to;
    public override void Awake() {
      _icon = gameObject.transform.Find("Icon").GetComponent<global::UITexture>();
      _levelLabel = gameObject.transform.Find("LevelLabel").GetComponent<global::UILabel>();
      _desLabel = gameObject.transform.Find("SkillDes").GetComponent<global::UILabel>();
      _skillName = gameObject.transform.Find("SkillName").GetComponent<global::UILabel>();
      _lock = gameObject.transform.Find("Lock").gameObject;
      _tw = gameObject.GetComponent<global::TweenScale>();
      _tw.enabled = false;
      _from = _tw.from;
      _to = _tw.to;
    }
    public void Init(PetNewSkillInfo info, int i, bool isShow, uint advanceSkill = 0) {
      // A null info or definition returns early and leaves the previous skill's text, icon and
      // tooltip in place.
      if (info == null || info.def == null) {
        return;
      }
      _skillInfo = info;
      _desLabel.text = _skillInfo.def.des;
      _skillName.text = _skillInfo.def.name;
      // Cancelling first stops a slower earlier load for this callback from overwriting the new
      // icon.
      AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
      AssetManager.iconLoader.Load("Icon/Skill", _skillInfo.def.iconId, OnLoadIconComplete);
      // Unregistering before RegisterClick keeps one tooltip binding when the same item is
      // initialised again with another skill.
      TipsManager.UnRegister(gameObject);
      TipsManager.RegisterClick("SkillTipsSkin", gameObject, TipsType.ETSkillInfo, new object[] { info.def, i, true, 99999, advanceSkill});
      _lock.SetActive(info.isLock);
      if (isShow) {
        _tw.enabled = true;
        _tw.from = _from;
        _tw.to = _to;
        _tw.ResetToBeginning();
        _tw.PlayForward();
      } else {
        // Without the tween the scale is set straight to one, so an item whose tween was stopped
        // part-way does not stay shrunk.
        _tw.enabled = false;
        OnFinish();
      }
    }
    private void OnFinish() {
      gameObject.transform.localScale = global::UnityEngine.Vector3.one;
    }
    public override void OnDestory() {}
    private void OnLoadIconComplete(global::UnityEngine.Texture2D obj) {
      _icon.mainTexture = obj;
    }
    public override void OnDisable() {
      AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
      TipsManager.UnRegister(gameObject);
    }
    public override void OnEnable() {}
    public override void Start() {}
  }
}
