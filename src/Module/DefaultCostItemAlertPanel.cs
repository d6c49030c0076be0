/*
 * A confirmation panel for equipment fusion. It shows a title and two icons: the required
 * equipment and the required item, each with a count taken from CostItemInfo. Init stores the info
 * and calls RefreshUI. OnEnable wires confirm, cancel and close, and closes the panel when
 * EquipManager reports a synthesis. The counts are per-fusion amounts from the selected definition
 * multiplied by haveNum.
 */
using System;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class DefaultCostItemAlertPanel : IGameHotFixPanelInterface
    {
        private GameObject _cancleBtn;
        private GameObject _sureBtn;
        private UILabel _cancleLabel;
        private UILabel _sureLabel;
        private UILabel _titleLabel;
        private GameObject _clostBtn;
        private UIGrid _grid;
        private CostItemInfo _info;

        private CommonIcon _costEquipIcon;
        private CommonIcon _costItemIcon;

        public override void Awake()
        {
            _cancleBtn = this.transform.Find("CancelBtn").gameObject;
            _cancleLabel = _cancleBtn.transform.Find("Label").GetComponent<UILabel>();
            _sureBtn = this.transform.Find("ConfirmBtn").gameObject;
            _sureLabel = _sureBtn.transform.Find("Label").GetComponent<UILabel>();
            _titleLabel = this.transform.Find("Title/Label").GetComponent<UILabel>();
            _clostBtn = this.transform.Find("Title/CloseButton").gameObject;
            _grid = this.transform.Find("UIGrid").GetComponent<UIGrid>();

            // The two icons are created once under the grid, equipment first, and are reused by
            // every Init.
            _costEquipIcon = AssetManager.AddUIComponent<CommonIcon>(this._grid.transform);
            _costItemIcon = AssetManager.AddUIComponent<CommonIcon>(this._grid.transform);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Any other argument keeps the CostItemInfo from the previous Init.
            if (obj != null && obj is CostItemInfo)
            {
                _info = obj as CostItemInfo;
            }

            RefreshUI();
        }


        private void RefreshUI()
        {
            // Icons update only when a definition is selected. If the required equipment is not
            // found, the equipment icon keeps its old content.
            if (_info != null && _info.selectDef != null)
            {
                EquipDefinition needEquip = EquipDefined.GetInstance().GetEquipDefinition(_info.selectDef.fusionNeedId);
                if (needEquip != null)
                {
                    _costEquipIcon.Init(3, (BasePropertyDefinition)needEquip, true, 0);
                    _costEquipIcon.numLabel = _info.CostEquipCount.ToString();
                }

                _costItemIcon.Init(2, _info.selectDef.fusionId);
                _costItemIcon.numLabel = _info.CostItemCount.ToString();
            }

            _titleLabel.text = _info.title;
        }

        public override void OnClose(GameObject button = null)
        {
            // Hides this panel by its module name.
            UIManager.HideModule("DefaultCostItemAlertPanel", true);
        }

        /// /// <summary>
        /// Raises the destory event.
        /// </summary>
        public override void OnDestory()
        {
        }

        /// /// <summary>
        /// Raises the disable event.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_sureBtn).onClick -= OnSureClick;
            UIEventListener.Get(_cancleBtn).onClick -= OnCancleClick;
            UIEventListener.Get(_clostBtn).onClick -= OnClose;
            EquipManager.OnEquipSynthesis -= OnEquipSynthesis;
        }

        /// /// <summary>
        /// Raises the enable event.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_sureBtn).onClick += OnSureClick;
            UIEventListener.Get(_cancleBtn).onClick += OnCancleClick;
            UIEventListener.Get(_clostBtn).onClick += OnClose;
            EquipManager.OnEquipSynthesis += OnEquipSynthesis;
        }

        /// <summary>
        /// A finished synthesis closes the panel, whatever the id or count.
        /// </summary>
        private void OnEquipSynthesis(uint id, int num)
        {
            OnClose();
        }

        /// <summary>
        /// Confirm does not close the panel; closing is left to the caller's action or to the
        /// synthesis event.
        /// </summary>
        void OnSureClick(GameObject go)
        {
            if (_info.sureAct != null)
            {
                _info.sureAct();
            }
        }

        void OnCancleClick(GameObject go)
        {
            // Without a cancel action the panel closes itself; with one, closing is left to the
            // caller.
            if (_info.cancleAct == null)
            {
                OnClose();
                return;
            }
            _info.cancleAct(go);
        }

        /// /// <summary>
        /// Start this instance.
        /// </summary>
        public override void Start()
        {
        }
    }

    class CostItemInfo
    {
        public EquipDefinition selectDef;

        public string cancleTitle = "取消";
        public string sureTitle = "确认";
        public Action sureAct;
        public Action<GameObject> cancleAct;

        public string title = "";

        /// <summary>
        /// Multiplier for both cost counts.
        /// </summary>
        public uint haveNum = 0;

        public uint CostItemCount
        {
            get
            {
                // With no definition selected both counts are 0.
                if (selectDef == null)
                    return 0;
                // Example: fusionItemNums 2 and haveNum 3 give 6. The uint product wraps on
                // overflow in the default unchecked context.
                return this.selectDef.fusionItemNums * this.haveNum;
            }
        }
        public uint CostEquipCount
        {
            get
            {
                if (selectDef == null)
                    return 0;
                return this.selectDef.fusionNums * this.haveNum;
            }
        }
    }

}
