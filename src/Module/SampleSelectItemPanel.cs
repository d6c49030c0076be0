/*
 * Shows a picker over parm.selectList and reports the chosen index. Init writes the title and
 * description and builds one scroll entry per ItemInfo. Each entry's uid is its list index, and
 * every entry carries the same parm. Tapping a cell toggles parm.curSelect and redraws the old and
 * the new cell. The select button hides the module and then passes curSelect to
 * selectIndexCallback. Both handlers are attached in OnEnable and detached in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Misc;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module {
    public class SampleSelectItemPanel : IGameHotFixPanelInterface {
        private SampleSelectItemOpenParm parm;

        private HotfixCurrencyLoopScrollView _svList;
        private UILabel _noHeroLabel;
        private UILabel _selectNumLabel;
        private GameObject _selectButton;
        private PrefabMount _prefabMount;
        private UILabel _titleLabel;
        private UILabel _desLabel;

        public override void Awake() {
            maskClickClose = false;
             _prefabMount = transform.GetComponent<PrefabMount>();
            _noHeroLabel = transform.Find("NoHeroLabel").GetComponent<UILabel>();
            _svList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            GameObject _timeObj = _prefabMount.GetGameObject("GemSelectItem");
            // Cells are cloned from the PrefabMount entry keyed "GemSelectItem", so the panel
            // behaves as that cell type in OnItemSelectEvent.
            _svList.ConfigScrollView(_timeObj, ArrangeDirection.Left, 150f, 150f, 0f, 6, false);
            _selectButton = transform.Find("SelectButton").gameObject;
            _titleLabel = transform.Find("Title/TitleLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// obj must be a SampleSelectItemOpenParm, because parm is dereferenced right away. The
        /// list is rebuilt on every open.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false) {
            parm = obj as SampleSelectItemOpenParm;
            if (_selectNumLabel != null) {
                _selectNumLabel.gameObject.SetActive(false);
            }
            _titleLabel.text = parm.title;
            _desLabel.text = parm.des;
            OnSelectChanged(0);
        }

        private void OnSelectClick(GameObject go) {
            UIManager.HideModule(HotfixUIModuleName.GemSelectPanel, true);
            // The callback gets -1 when nothing is selected. It runs after the hide request.
            parm.selectIndexCallback?.Invoke(parm.curSelect);
        }

        /// <summary>
        /// The argument is not read. Example: with three items, the entries get uids 0, 1 and 2,
        /// which are the values curSelect can hold. An empty list shows the no-hero label and gives
        /// the scroll view an empty list.
        /// </summary>
        private void OnSelectChanged(int obj) {
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < parm.selectList.Count; i++) {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>() {
                    { "info", parm.selectList[i] },
                    { "parm", parm }
                };
                info.uid = (uint)i;
                infos.Add(info);
            }

            _noHeroLabel.gameObject.SetActive(infos.Count <= 0);
            _svList.Init(infos);
        }

        /// <summary>
        /// Taps on cells with no gem info or definition are ignored. Tapping the selected cell
        /// clears the selection. Example: curSelect is 1 and the cell with uid 4 is tapped.
        /// curSelect becomes 4, cell 1 is redrawn through GetItem(1) if it exists, and then cell 4
        /// is redrawn.
        /// </summary>
        private void OnItemSelectEvent(GameObject go, bool arg2) {
            if (go.GetComponent<HotfixCurrencyLoopBaseItem>().panel is GemSelectItem item) {
                if (item.gemInfo == null || item.gemInfo.def == null) {
                    return;
                }
                
                if (parm.curSelect >= 0 && item.baseInfo.uid == parm.curSelect) {
                    parm.curSelect = -1;
                    item.RefreshSelect();
                    return;
                }

                // The previous index is saved before curSelect is overwritten, so the previously
                // highlighted cell can still be found and cleared.
                int index = parm.curSelect;
                HotfixCurrencyLoopBaseItem itemItem = null;
                parm.curSelect = (int)item.baseInfo.uid;

                itemItem = _svList.GetItem(index);
                if (itemItem != null) {
                    GemSelectItem lastItem = itemItem.panel as GemSelectItem;
                    if (lastItem != null) {
                        lastItem.RefreshSelect();
                    }
                }
                item.RefreshSelect();
            }
        }

        public override void OnClose(GameObject button = null) {

        }

        public override void OnDestory() {

        }

        /// <summary>
        /// Removing exactly the handlers that OnEnable added keeps repeated show and hide cycles
        /// from stacking duplicate subscriptions.
        /// </summary>
        public override void OnDisable() {
            UIEventListener.Get(_selectButton).onClick -= OnSelectClick;
            _svList.OnItemSelectEvent -= OnItemSelectEvent;
        }

        public override void OnEnable() {
            UIEventListener.Get(_selectButton).onClick += OnSelectClick;
            _svList.OnItemSelectEvent += OnItemSelectEvent;
        }

        public override void Start() {

        }
    }
}
