/*
 * Shows the totems entry on a camp's battlefield and works like the mine entry. It is placed with
 * per-camp coordinates, loads a background texture chosen by camp, and stays locked until nowIndex
 * reaches the definition's param3. Init and RefreshState both rebuild it, and a click opens the
 * totems panel once unlocked or shows a float tip.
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
    public class AncientWarsBattlefieldTotems : IGameHotFixItemInterface {
        private GameObject _lock;
        private AncientWarsCampInfo _campInfo;
        private AncientWarsDefinition _def;
        private PreviewLoad _bgLoad;
        /// <summary>
        /// Holds the per-camp coordinates, read with keys "x"+camp and "y"+camp.
        /// </summary>
        private UIData _data;

        public override void Awake() {
            _bgLoad = transform.Find("BgTexture").AddComponent<PreviewLoad>(); 
            _data = transform.GetComponent<UIData>();

            _lock = transform.Find("Lock").gameObject;
        }
        public void Init(AncientWarsCampInfo campInfo) {
            _campInfo = campInfo;
            RefreshUI();
        }
        private void RefreshUI() {
            if (_campInfo != null) {
                // For camp 1, the keys are "x1" and "y1", each passed with the current coordinate;
                // z is reset to 0.
                transform.localPosition = new Vector3(_data.GetValueByKey("x" + _campInfo.camp, transform.localPosition.x), _data.GetValueByKey("y" + _campInfo.camp, transform.localPosition.y), 0);

                _def = AncientWarsDefined.GetInstance().GetDeByType(_campInfo.camp, AncientWarsDefined.AncientWarsTotems);
                // The texture id is TotemsTex plus the camp number, and it is reloaded on every
                // refresh.
                _bgLoad.Init(HotfixAssetChildPath.PreviewAncientWars, AncientWarsManager.TotemsTex + _campInfo.camp);

                // The totems use param3 as the unlock threshold, not param1 as the mine does;
                // nowIndex at or above it unlocks.
                bool state = _def.param3 <= _campInfo.nowIndex;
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
        /// Repeats the param3 test with the cached _def. Before Init, _campInfo is null and clicks
        /// are ignored.
        /// </summary>
        private void OnItemClick(GameObject go) {
            if (_campInfo != null) {
                if (_def != null) {
                    if (_def.param3 <= _campInfo.nowIndex) {
                        UIManager.ShowModule(HotfixUIModuleName.AncientWarsTotemsPanel, _campInfo);
                    } else {
                        UIManager.ShowFloatTips(LangDefined.GetText("未开启"), 1);
                    }
                }
            }
        }
        public override void Start() { }

        
    }
}
