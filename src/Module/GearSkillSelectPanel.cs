/*
 * Lets the player pick a gear skill for one GearTeamInfo. Init fills the scroll list with every
 * configured skill except the team's current one and those with no spare copies. Clicking a cell
 * stores its id in the static selectId and redraws all cells so each item re-checks its marker.
 * The OK button writes selectId back into the team before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App.Gear;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module {
    public class GearSkillSelectPanel : IGameHotFixPanelInterface {
        private GameObject _okButton;
        private HotfixCurrencyLoopScrollView _svList;
        private PrefabMount _prefabMount;
        private GearTeamInfo _info;

        /// <summary>
        /// Shared with GearSkillSelectItem, which reads it during RefreshUI; 0 means nothing
        /// picked, and Init resets it on each opening.
        /// </summary>
        public static uint selectId;
        public override void Awake() {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            _svList = transform.Find("Sv").AddComponent<HotfixCurrencyLoopScrollView>();
            GameObject itemGo = _prefabMount.GetGameObject("GearSkillSelectItem");
            UIGrid uiGrid = _svList.transform.Find("Grid").GetComponent<UIGrid>();
            // Cell size and items per line come from the prefab's Grid when it has a UIGrid;
            // otherwise the list uses 110 by 110 cells with one per line.
            if (uiGrid != null) {
                _svList.ConfigScrollView(itemGo, ArrangeDirection.HORIZONTAL, uiGrid.cellWidth, uiGrid.cellHeight, 0, uiGrid.maxPerLine, false);
            } else {
                _svList.ConfigScrollView(itemGo, ArrangeDirection.HORIZONTAL, 110, 110, 0, 1, false);
            }
            _okButton = transform.Find("OkButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false) {
            _info = obj as GearTeamInfo;
            selectId = 0;
            List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
            var skillList = GearDefined.GetInstance().skillList;
            for (int i = 0; i < skillList.Count; i++) {
                GearSkillDefinition def = skillList[i];
                if (_info.skillId == def.id) {
                    continue;
                }
                if(!IsLeftNum(def.id)) {
                    continue;
                }
                HotfixCurrencyLoopBaseInfo baseInfo = new HotfixCurrencyLoopBaseInfo();
                baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                baseInfo.hotfixExtendedDict["def"] = def;
                baseInfos.Add(baseInfo);
            }
            _svList.Init(baseInfos, -1, false);
        }

        /// <summary>
        /// Returns true when the owned item count for the skill id exceeds the number of entries in
        /// GearManager.temporaryList already using that skill. For example, 3 owned with 2 teams
        /// using it gives true, while 2 owned with 2 using gives false; owning none always gives
        /// false.
        /// </summary>
        private bool IsLeftNum(uint id) {
            long count = ItemManager.GetItemCount(id);
            if (count>0) {
                List<GearTeamInfo> list = GearManager.temporaryList.FindAll(p=> {
                    return p.skillId == id;
                });
                if (list == null || count > list.Count) {
                    return true;
                }
            }
            return false;
        }

        public override void OnClose(GameObject button = null) {
        }

        public override void OnDestory() {
        }

        public override void OnDisable() {
            _svList.OnItemSelectEvent -= OnItemSelectEvent;

            UIEventListener.Get(_okButton).onClick -= OnOkClick;
        }

        public override void OnEnable() {
            _svList.OnItemSelectEvent += OnItemSelectEvent;

            UIEventListener.Get(_okButton).onClick += OnOkClick;
        }

        private void OnOkClick(GameObject go) {
            // With no selection the team keeps its old skill; the panel closes either way.
            if (selectId != 0) {
                _info.skillId = selectId;
            }
            UIManager.HideModule(HotfixUIModuleName.GearSkillSelectPanel);
        }

        private void OnItemSelectEvent(GameObject go, bool arg2) {
            HotfixCurrencyLoopBaseItem baseItem = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (baseItem != null && baseItem.panel is GearSkillSelectItem) {
               GearSkillSelectItem item = baseItem.panel as GearSkillSelectItem;
                // Clicking the already selected cell, or a cell without a definition, changes
                // nothing and skips the full redraw.
                if (item.def != null && item.def.id != selectId) {
                    selectId = item.def.id;
                    _svList.UpdateAllItem();
                }
            }
        }

        public override void Start() {
        }

    }
}
