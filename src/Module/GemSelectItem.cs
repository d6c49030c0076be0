/*
 * Draws one gem cell of the gem picker. Init takes the GemSelectInfo stored under "def" in the
 * cell data, and RefreshUI borrows a pooled icon, fills it and registers a long-press tip. The
 * selected state comes from GemSelectPanel's static uid list, keyed by the cell's uid rather than
 * by gem id, so copies of one gem are selected separately.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module {
    public class GemSelectItem : IGameHotFixLoopItemInterface {
        private CommonIcon _icon;
        private GameObject _lockFlag;
        public HotfixCurrencyLoopBaseInfo baseInfo;
        public GemSelectInfo gemInfo;

        public override void Awake() {
            _lockFlag = gameObject.transform.Find("LockFlag").gameObject;
        }

        public override void Init(object obj) {
            baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            gemInfo = null;
            if (baseInfo.hotfixExtendedDict != null && baseInfo.hotfixExtendedDict.TryGetValue("def", out object o)) {
                gemInfo = o as GemSelectInfo;
            }
        }

        public override void OnDestory() {
        }

        /// <summary>
        /// The pooled icon is returned on disable and fetched again by the next RefreshUI.
        /// </summary>
        public override void OnDisable() {
            if (_icon != null) {
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }
        }

        public override void OnEnable() {
            TipsManager.UnRegister(gameObject);
        }

        public override void OnItemSelected(bool flag) {
        }

        public override void PlayStartTween(float delay, float time) {
        }

        public override void RefreshUI() {
            if (gemInfo != null && gemInfo.def != null) {
                if (_icon == null) {
                    _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Icon").gameObject, _icon);
                }
                _icon.Init(2, gemInfo.def, true);
                _icon.nameLabel = gemInfo.def.name;
                // When the panel shows lock info, the tip receives the definition together with
                // true instead of the bare definition.
                if (GemSelectPanel.isShowGemLock) {
                    TipsManager.RegisterLongPress("ItemTipsSkin", gameObject, 2, new object[] { gemInfo.def,true });
                } else {
                    TipsManager.RegisterLongPress("ItemTipsSkin", gameObject, 2, gemInfo.def);
                }
                
                RefreshSelect();
                _lockFlag.SetActive(gemInfo.isLock);
            }
        }

        /// <summary>
        /// Requires the icon that RefreshUI creates; the panel calls this after toggling a cell so
        /// that only that cell is updated.
        /// </summary>
        public void RefreshSelect() {
            var selected = GemSelectPanel.IsSelect(baseInfo.uid);
            _icon.isSelect = selected;
        }

        public override void Start() {
        }
    }
}
