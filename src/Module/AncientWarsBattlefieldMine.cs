/*
 * Shows the mine entry on a camp's battlefield. Init and RefreshState place it with per-camp
 * coordinates and lock it until the camp's nowIndex reaches the mine definition's param1. A click
 * opens the mine panel once it is unlocked, or shows a float tip otherwise.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.AncientWars;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.Award;
using Dalnoro.Mount;

namespace Dalnoro.Module {
    public class AncientWarsBattlefieldMine : IGameHotFixItemInterface {
        private GameObject _lock;
        private AncientWarsCampInfo _campInfo;
        private AncientWarsDefinition _def;
        /// <summary>
        /// Holds the per-camp coordinates, read with keys "x"+camp and "y"+camp.
        /// </summary>
        private UIData _data;

        public override void Awake() {
            _lock = transform.Find("Lock").gameObject;
            _data = transform.GetComponent<UIData>();
        }
        public void Init(AncientWarsCampInfo campInfo) {
            _campInfo = campInfo;
            RefreshUI();
        }
        private void RefreshUI() {
            if (_campInfo != null) {
                // For camp 2, the keys are "x2" and "y2", each passed with the current coordinate;
                // z is always reset to 0.
                transform.localPosition = new Vector3(_data.GetValueByKey("x" + _campInfo.camp, transform.localPosition.x), _data.GetValueByKey("y" + _campInfo.camp, transform.localPosition.y), 0);

                _def = AncientWarsDefined.GetInstance().GetDeByType(_campInfo.camp, AncientWarsDefined.AncientWarsMine);
                // The mine is unlocked when param1 is at most nowIndex; with param1 3, nowIndex 3
                // unlocks it and nowIndex 2 keeps it locked.
                bool state = _def.param1 <= _campInfo.nowIndex;
                _lock.SetActive(!state);
            }
        }
        public void RefreshState() {
            RefreshUI();
        }
        public override void OnDestory()  { }
        public override void OnDisable()  {
            UIEventListener.Get(this.gameObject).onClick -= OnItemClick;
        }

        public override void OnEnable()  {
            UIEventListener.Get(this.gameObject).onClick += OnItemClick;
        }
        /// <summary>
        /// Uses the same test as RefreshUI with the cached _def. Before Init, _campInfo is null and
        /// clicks are ignored.
        /// </summary>
        private void OnItemClick(GameObject go) {
            if (_campInfo != null) {
                if (_def != null) {
                    if (_def.param1 <= _campInfo.nowIndex) {
                        UIManager.ShowModule(HotfixUIModuleName.AncientWarsMinePanel, _campInfo);
                    } else {
                        UIManager.ShowFloatTips(LangDefined.GetText("未开启"), 1);
                    }
                }
            }
        }
        public override void Start() { }

        
    }
}
