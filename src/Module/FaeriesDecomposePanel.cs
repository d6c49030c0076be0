/*
 * Previews what decomposing the selected faeries returns, then sends the request. Init takes the
 * selection and clears the item totals. RefreshDecompos adds each faerie's per-quality returns,
 * and RefreshBlack adds back its level and advance costs. AddItem merges all of these by type and
 * id. RefreshUI wraps each merged item for the loop scroll view, whose cells are
 * FaeriesDecomposeItem prefabs. The OK handler, attached in OnEnable and removed in OnDisable,
 * asks for confirmation when a senior faerie is selected before requesting the decompose and
 * hiding the panel.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Faeries;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Util;
using Debug = UnityEngine.Debug;
using Dalnoro.App.Property;
using UnityEngine;
using Spine.Unity;
using System.Linq;

namespace Dalnoro.Module
{
    public class FaeriesDecomposePanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Every returned entry, whether a decompose return or a refunded cost, is recorded with
        /// this item type.
        /// </summary>
        private const byte FaeriesMaterialType = 5;

    	private GameObject _okButton;
     	private HotfixCurrencyLoopScrollView _sv;
    	private List<FaeriesInfo> _fList = new List<FaeriesInfo>();
    	private List<ItemGetInfo> _itemList = new List<ItemGetInfo>();
    	private PrefabMount _mount;
    	private GameObject FaeriesDecomposeItem;
        
        public override void Awake()
        {
			_mount = GetComponent<PrefabMount>();
			this.FaeriesDecomposeItem = _mount.GetGameObject("FaeriesDecomposeItem");
            _okButton = transform.Find("OkButton").gameObject;
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.isImmediately = true;
            _sv.immediatelyNum = 12;
            UIGrid grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // If the Grid has no UIGrid, cells fall back to 100 by 100 with 3 per line.
            if (grid != null)
            {
                _sv.ConfigScrollView(this.FaeriesDecomposeItem, ArrangeDirection.HORIZONTAL, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine, false);
            }
            else
            {
                _sv.ConfigScrollView(FaeriesDecomposeItem, ArrangeDirection.HORIZONTAL, 100, 100, 0, 3, false);
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Any other argument keeps the previous selection, so a resumed Init with no object
            // rebuilds the same list.
            if (obj is List<FaeriesInfo>)
            {
                _fList = obj as List<FaeriesInfo>;
            }
            // Clearing first keeps totals from piling up across repeated Init calls.
            _itemList.Clear();
            RefreshDecompos();
            RefreshUI();
        }

        private void RefreshDecompos()
        {
            for (int i = 0; i < _fList.Count; i++)
            {
                var info = _fList[i];
                var decomposeDef = FaeriesDefined.GetInstance().GetDecomposeDef(info.def.quality);
                if (decomposeDef != null)
                {
                    var len = 0;
                    // A quality with missing return arrays contributes nothing here. The other
                    // faeries and the cost refund in RefreshBlack still go through.
                    if (decomposeDef.returnId == null || decomposeDef.returnNum == null)
                    {
                        continue;
                    }
                    len = Math.Min(decomposeDef.returnId.Length, decomposeDef.returnNum.Length);
                    for (int k = 0; k < len; k++)
                    {
                        AddItem(FaeriesMaterialType, decomposeDef.returnId[k], decomposeDef.returnNum[k]);
                    }
                }
            }

            RefreshBlack();
        }

        /// <summary>
        /// Merges amounts by (type, id) and skips zero amounts. Example: two faeries that each
        /// return 5 of the same id give one entry with count 10.
        /// </summary>
        private void AddItem(byte type, uint id, uint num)
        {
            if (num <= 0)
            {
                return;
            }

            var item = _itemList.Find((p) => { return p.type == type && p.id == id; });
            if (item == null)
            {
                item = new ItemGetInfo(){type = type, id = id};
                _itemList.Add(item);
            }
            item.count += num;
        }

        /// <summary>
        /// 计算升级产出道具
        /// </summary>
        private void RefreshBlack()
        {
            for (int i = 0; i < _fList.Count; i++)
            {
                var info = _fList[i];
                // Every entry in this level cost's costItemDict is refunded through AddItem.
                var levelCost = FaeriesDefined.GetInstance().GetLevelCostAll(info.def.quality, info.level);
                if (levelCost == null || levelCost.def == null)
                {
                    continue;
                }

                foreach (var key in levelCost.def.costItemDict)
                {
                    AddItem(FaeriesMaterialType, key.Key, key.Value);
                }

                var advancedList = FaeriesDefined.GetInstance().GetAdvancedDefList(info.faeriesId);
                if (advancedList != null)
                {
                    for (int j = 0; j < advancedList.Count; j++)
                    {
                        var advancedDef = advancedList[j];
                        // Costs are refunded for every advanced phase up to and including the
                        // faerie's current phase.
                        if (advancedDef.phase <= info.phase)
                        {
                            int len = 0;
                            if (advancedDef.costItems != null && advancedDef.costNum != null)
                            {
                                len = Math.Min(advancedDef.costItems.Length, advancedDef.costNum.Length);
                            }
                            for (int k = 0; k < len; k++)
                            {
                                AddItem(FaeriesMaterialType, advancedDef.costItems[k], advancedDef.costNum[k]);
                            }
                        }
                    }
                }
            }
        }

        private void RefreshUI()
        {
            // Each item gets its own dictionary under "info", the key FaeriesDecomposeItem.Init
            // reads.
            var baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < _itemList.Count; i++)
            {
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = _itemList[i];
                baseInfos.Add(info);
            }
            _sv.Init(baseInfos, -1, false);
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Paired with the subscription in OnEnable, so the handler is attached at most once
            // while the panel is shown.
            UIEventListener.Get(_okButton).onClick -= OnOkClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_okButton).onClick += OnOkClick;
        }

        private void OnOkClick(GameObject go)
        {
            // 有稀有仙灵弹出提示
            if (_fList.Find((p)=>{ return p.def.isSenior; }) != null)
            {
                // The confirm callback runs the same request and hide as the normal path. The
                // return stops the request from firing before the player answers.
                UIManager.ShowAlert("DefaultConfirmAlertPanel", Dalnoro.Defined.LangDefined.GetText("当前选中了稀有仙灵，分解后无法复原，是否继续分解？"), (o) => 
                {
                    FaeriesManager.ReqDecompose(_fList);
                    UIManager.HideModule(HotfixUIModuleName.FaeriesDecomposePanel, true);
                },null, null, null, null,null, null);
                return;
            }

            // Runs only when no selected faerie is senior.
            FaeriesManager.ReqDecompose(_fList);
            UIManager.HideModule(HotfixUIModuleName.FaeriesDecomposePanel, true);
        }

        public override void Start()
        {
        }
    }
}
