/*
 * Modal list from which the player picks one pet and hands it back to a caller. Init takes an
 * object array holding the pet list, an AlertInfo and up to two optional flags, and wraps each pet
 * under the "pet" key so PetNewSelectItem can unpack it. Selecting a row records that row's pet.
 * The OK button then takes one of three paths: ask to take a team pet off the team and wait for
 * NewPetDownLineEvent, ask for confirmation on a pet with a nonzero mainPetId, or confirm at once.
 * Each path passes the pet to AlertInfo.OnConfirm and hides the panel.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Qingame.Sproto;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module {
  public class PetNewSelectPanel : IGameHotFixPanelInterface {
    private global::UILabel _noLabel;
    private HotfixCurrencyLoopScrollView _svList;
    private PrefabMount _prefabMount;
    private global::UnityEngine.GameObject _okButton;
    private List<App.PetNewInfo> _list;
    private App.PetNewInfo _selectInfo;
    private AlertInfo _alertInfo;
    private bool _isNeedDown = false;
    private bool _isNeedDependents = false;
    public override void Awake() {
      maskClickClose = false;
      _noLabel = transform.Find("NoLabel").GetComponent<global::UILabel>();
      _svList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
      _prefabMount = transform.GetComponent<PrefabMount>();
      global::UnityEngine.GameObject item = _prefabMount.GetGameObject("PetNewSelectItem");
      _svList.ConfigScrollView(item, ArrangeDirection.TOP_TO_BUTTOM, 130, 130, 0, 6);
      _okButton = transform.Find("OkButton").gameObject;
    }
    public override void Init(object obj = null, bool isResume = false) {
      // State is reset on every open so a selection or flag from an earlier use does not carry
      // over. The flags stay false when the array has fewer than three or four elements.
      _selectInfo = null;
      _isNeedDown = false;
      _isNeedDependents = false;
      // A non-array argument leaves _list and _alertInfo as they were after the previous open.
      if (obj is object[]) {
        object[] optionalData = obj as object[];
        _list = optionalData[0] as List<App.PetNewInfo>;
        _alertInfo = optionalData[1] as AlertInfo;
        if (optionalData.Length >= 3) {
          _isNeedDown = (bool)optionalData[2];
        }
        if (optionalData.Length >= 4) {
          _isNeedDependents = (bool)optionalData[3];
        }
      }
      // A null or empty list shows the empty-state label and clears the scroll view by passing
      // null.
      if (_list == null || _list.Count == 0) {
        _noLabel.gameObject.SetActive(true);
        _svList.Init(null);
        return;
      }
      _noLabel.gameObject.SetActive(false);
      List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
      for (int i = 0; i < _list.Count; i++) {
        HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
        info.hotfixExtendedDict = new Dictionary<string, object> {
          { "pet", _list[i] },
        };
        infos.Add(info);
      }
      _svList.Init(infos);
    }
    public override void OnClose(global::UnityEngine.GameObject button = null) {}
    public override void OnDestory() {}
    public override void OnDisable() {
      // The down-line listener is removed here as well, so an event that arrives after the panel
      // is disabled cannot confirm a selection.
      global::UIEventListener.Get(_okButton).onClick -= OnOkClick;
      _svList.OnItemSelectEvent -= OnItemSelectEvent;
      HotfixEventUtil.RemoveEventListener("NewPetDownLineEvent", NewPetDownLineEvent);
    }
    public override void OnEnable() {
      // NewPetDownLineEvent is not registered here; OnOkClick registers it only when a down-line
      // request is sent.
      global::UIEventListener.Get(_okButton).onClick += OnOkClick;
      _svList.OnItemSelectEvent += OnItemSelectEvent;
    }
    private void OnItemSelectEvent(global::UnityEngine.GameObject go, bool arg2) {
      HotfixCurrencyLoopBaseItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
      // Only rows backed by PetNewSelectItem change the selection. The bool argument is not read,
      // so _selectInfo keeps the last selected row's pet.
      if (item != null && item.panel as PetNewSelectItem != null) {
        PetNewSelectItem panel = item.panel as PetNewSelectItem;
        _selectInfo = panel.petInfo;
      }
    }
    private void OnOkClick(global::UnityEngine.GameObject go) {
      if (_selectInfo == null) {
        UIManager.ShowFloatTips(LangDefined.GetText("请先选择灵宠"));
        return ;
      }
      // The team check runs before the dependent check, so a pet that is both on the team and has
      // a mainPetId gets only the down-line prompt.
      if (_isNeedDown && _selectInfo.isTeam) {
        string desText = LangDefined.GetText("该灵宠处于上阵状态，是否下阵？");
        UIManager.ShowAlert("DefaultConfirmAlertPanel", desText, (object o) => {
          // Removing before adding keeps a single registration even if the prompt is confirmed
          // more than once.
          HotfixEventUtil.RemoveEventListener("NewPetDownLineEvent", NewPetDownLineEvent);
          HotfixEventUtil.AddEventListener("NewPetDownLineEvent", NewPetDownLineEvent);
          // Confirmation is deferred here: OnConfirm runs in NewPetDownLineEvent once the
          // down-line result event fires.
          PetNewManager.ReqPetDownLine(new List<uint>() { _selectInfo.uid });
        }, null, null, null, null, null, null);
      } else if (_isNeedDependents && _selectInfo.mainPetId != 0) {
        string desText = LangDefined.GetText("该灵宠是眷属，是否确认选择？");
        UIManager.ShowAlert("DefaultConfirmAlertPanel", desText, (object o) => {
          if (_alertInfo != null) {
            _alertInfo.OnConfirm(_selectInfo);
          }
          UIManager.HideModule("PetNewSelectPanel", true);
        }, null, null, null, null, null, null);
      } else { 
        if (_alertInfo != null) {
          _alertInfo.OnConfirm(_selectInfo);
        }
        UIManager.HideModule("PetNewSelectPanel", true);
      }
    }

    // 监听下阵回调
    private void NewPetDownLineEvent(object obj) {
      // The handler stays registered after it fires and is only removed in OnDisable or before the
      // next registration.
      if (_selectInfo == null) {
        UIManager.ShowFloatTips(LangDefined.GetText("请先选择灵宠"));
        return;
      }
      if (_alertInfo != null) {
        _alertInfo.OnConfirm(_selectInfo);
      }
      UIManager.HideModule("PetNewSelectPanel", true);
    }
    public override void Start() {}
  }
}
