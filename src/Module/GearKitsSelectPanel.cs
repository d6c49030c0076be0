/*
 * Lets the player pick which kit from the current level's kit list goes on one map point's box,
 * and saves that choice through GearManager. Init takes an object array holding the map point
 * definition and the level definition. RefreshList then rebuilds a pooled list of
 * GearKitsSelectItem entries, and RefreshUI shows the chosen kit's details. Item clicks and the
 * clear button change _selectItem. OnOkClick compares _selectItem with the kit already saved for
 * _boxId in GearManager.kitsList to decide which save request to send, if any. Handlers are
 * attached in OnEnable and removed in OnDisable, and the panel hides itself when a level ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Gear;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GearKitsSelectPanel : IGameHotFixPanelInterface
    {
        private GameObject _info;
        private UILabel _nameLabel;
        private UILabel _noLabel;
        private UILabel _desLabel;
        private IconLoad _icon;
        private GameObject _okButton;
        private GameObject _clearButton;
        private UIScrollView _sv;
        private UIGrid _grid;
        private List<GearKitsSelectItem> _itemList = new List<GearKitsSelectItem>();

        /// <summary>
        /// Key matched against the boxId of GearManager.kitsList entries; Init copies it from the
        /// point definition.
        /// </summary>
        private uint _boxId;
        private GearMapPointDefinition _pointDef;

        private GearLevelDefinition _levelDef;
        private GearMapDefinition _mapDef;

        /// <summary>
        /// Prefab template taken from the PrefabMount and cloned by GetItem; the field has the same
        /// name as the item type.
        /// </summary>
        private GameObject GearKitsSelectItem;

        private PrefabMount _mount;

        /// <summary>
        /// Currently highlighted item, or null when nothing is chosen; RefreshUI and OnOkClick both
        /// read it.
        /// </summary>
        private GearKitsSelectItem _selectItem;

        public override void Awake()
        {
            maskClickClose = false;
            _mount = transform.GetComponent<PrefabMount>();

            GearKitsSelectItem = _mount.GetGameObject("GearKitsSelectItem");

            _info = transform.Find("Info").gameObject;
            _nameLabel = _info.transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = _info.transform.Find("DesLabel").GetComponent<UILabel>();
            _icon = _info.transform.Find("Icon").AddComponent<IconLoad>();


            _okButton = transform.Find("OkButton").gameObject;
            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();
            _clearButton = _info.transform.Find("ClearButton").gameObject;

            _sv = transform.Find("Sv").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Expects obj to be an object array whose first entry is the map point definition and
            // whose second is the level definition.
            object[] param = obj as object[];

            _pointDef = param[0] as GearMapPointDefinition;
            // When the first entry is not a GearMapPointDefinition, the panel keeps its previous
            // state and builds no list.
            if (_pointDef == null)
            {
                return;
            }
            _boxId = _pointDef.boxId;

            _levelDef = param[1] as GearLevelDefinition;
            _mapDef = GearDefined.GetInstance().GetMapDef(_levelDef.mapId);

           

            // RefreshList must run first because it sets _selectItem, which RefreshUI uses to
            // choose between the empty label and the info block.
            RefreshList();

            RefreshUI();
        }

        private void RefreshUI()
        {
            if (_selectItem == null)
            {
                _noLabel.gameObject.SetActive(true);
                _info.SetActive(false);
                return;
            }

            // The clear button shows only when the selected item is the kit already saved for this
            // box.
            var kits = GearManager.kitsList.Find(p => { return p.boxId == _boxId; });
            if (kits != null && kits.kitsId == _selectItem.kitsId)
            {
                _clearButton.SetActive(true);
            }
            else
            {
                _clearButton.SetActive(false);
            }

            _noLabel.gameObject.SetActive(false);
            _info.SetActive(true);

            var kitsDef = GearDefined.GetInstance().GetKitsDef(_selectItem.kitsId);
            // With no definition for the kit id, the labels and icon keep what the previous
            // selection showed.
            if (kitsDef != null)
            {
                _nameLabel.text = kitsDef.name;
                _desLabel.text = kitsDef.kitsDes;
                _icon.Init(HotfixAssetChildPath.IconGear, kitsDef.icon);
            }
        }

        private void RefreshList()
        {
            // A point of type 3 whose unit is missing or is not a treasure limits the unsaved kits
            // to those for which KitsIsSetinEemy returns true.
            bool isMove = false;
            if (_pointDef.type == 3)
            {
                var unitDef = GearDefined.GetInstance().GetUnitDef(_pointDef.param.ToUInt32());
                if (unitDef == null || unitDef.type != GearUnitDefinition.Treasure)
                {
                    isMove = true;
                }
            }
            var kits = GearManager.kitsList.Find(p => { return p.boxId == _boxId; });
            _selectItem = null;

            int kitsCount = 0;
            // kitsId and kitsNum are parallel arrays, and only the pairs present in both are used;
            // lengths 5 and 3 give three entries.
            if (_levelDef.kitsId != null && _levelDef.kitsNum != null)
            {
                kitsCount = Math.Min(_levelDef.kitsId.Length, _levelDef.kitsNum.Length);
            }
            int itemNum = 0;
            for (int i = 0; i < kitsCount; i++)
            {
                // The kit already saved on this box is listed and preselected with its saved
                // param, even when its use count has reached the level's allowance.
                if (kits != null && kits.kitsId == _levelDef.kitsId[i])
                {
                    var item = GetItem(itemNum);

                    _selectItem = item;

                    itemNum++;
                    item.Init(_pointDef, _mapDef, _levelDef.kitsId[i], _levelDef.kitsNum[i], kits.param);
                    _selectItem.SetSelect(true);
                }
                else if (isMove && !GearDefined.GetInstance().KitsIsSetinEemy(_levelDef.kitsId[i]))
                {
                    continue;
                }
                else
                {
                    // Other kits are listed only while their used count is below the level's
                    // allowance; an allowance of 2 with 2 already used hides the kit. New items
                    // start with param 1.
                    if (GearManager.GetUseKitsCount(_levelDef.kitsId[i]) < _levelDef.kitsNum[i])
                    {
                        var item = GetItem(itemNum);
                        itemNum++;
                        item.Init(_pointDef, _mapDef, _levelDef.kitsId[i], _levelDef.kitsNum[i], 1);
                    }

                }
            }

            //隐藏剩下的
            for (int i = itemNum; i < _itemList.Count; i++)
            {
                // Items past itemNum are leftovers from an earlier refresh; they are hidden rather
                // than destroyed so GetItem can reuse them.
                _itemList[i].gameObject.SetActive(false);
            }

            // The grid is repositioned so the visible items are laid out without gaps left by
            // hidden ones, then the scroll view returns to its starting position.
            _grid.Reposition();
            _sv.ResetPosition();
        }


        /// <summary>
        /// Returns the pooled item at index after reactivating it, or clones the prefab into the
        /// grid when the pool is too short. RefreshList asks for indexes 0, 1, 2 and so on in
        /// order, so the list never has gaps.
        /// </summary>
        public GearKitsSelectItem GetItem(int index)
        {
            if (index < _itemList.Count)
            {
                var item = _itemList[index];
                item.gameObject.SetActive(true);
                return item;
            }
            var itemObj = NGUITools.AddChild(_grid.gameObject, GearKitsSelectItem);
            HotfixItem hotfixItem = itemObj.GetComponent<HotfixItem>();
            // A HotfixItem whose panel is not yet bound is bound to the GearKitsSelectItem script
            // by name before the cast.
            if (hotfixItem.panel == null)
            {
                hotfixItem.InitWithHotfixName(typeof(GearKitsSelectItem).Name);
            }
            var script = hotfixItem.panel as GearKitsSelectItem;

            _itemList.Add(script);
            // New items get their click and select handlers here; OnEnable attaches them again to
            // pooled items after a disable.
            UIEventListener.Get(script.gameObject).onClick += OnItemClick;
            script.OnSelect += OnItemClick;
            return script;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_okButton).onClick -= OnOkClick;
            UIEventListener.Get(_clearButton).onClick -= OnClearClick;
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
                _itemList[i].OnSelect -= OnItemClick;
            }

            GearManager.OnLevelOver -= OnLevelOver;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_okButton).onClick += OnOkClick;
            UIEventListener.Get(_clearButton).onClick += OnClearClick;
            for (int i = 0; i < _itemList.Count; i++)
            {
                // Removing before adding keeps a single subscription per item, because GetItem
                // already subscribed new items and OnEnable can run repeatedly.
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnItemClick;

                _itemList[i].OnSelect -= OnItemClick;
                _itemList[i].OnSelect += OnItemClick;
            }

            GearManager.OnLevelOver += OnLevelOver;
        }


        private void OnLevelOver()
        {
            UIManager.HideModule(HotfixUIModuleName.GearKitsSelectPanel, true);
        }

        private void OnItemClick(GameObject go)
        {
            HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
            if (hotfixItem != null && hotfixItem.panel is GearKitsSelectItem)
            {
                var item = hotfixItem.panel as GearKitsSelectItem;
                // Direction and Jump kits with param 0 cannot be chosen; a tip is shown and the
                // selection stays unchanged.
                if (item.type == GearKitsDefinition.Direction || item.type == GearKitsDefinition.Jump)
                {
                    if (item.param == 0)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("无法选择"));
                        return;
                    }
                }
                // Clicking the current selection again does nothing; otherwise the highlight moves
                // to the clicked item and the info area refreshes.
                if (item != _selectItem)
                {
                    if (_selectItem != null)
                    {
                        _selectItem.SetSelect(false);
                    }
                    _selectItem = item;
                    _selectItem.SetSelect(true);
                    RefreshUI();
                }
            }
        }

        private void OnClearClick(GameObject go)
        {
            // Clearing only drops the local selection; nothing is sent until OK is pressed.
            if (_selectItem != null)
            {
                _selectItem.SetSelect(false);
            }
            _selectItem = null;
            RefreshUI();

        }

        private void OnOkClick(GameObject go)
        {
            var kits = GearManager.kitsList.Find(p => { return p.boxId == _boxId; });
            // A saved kit with no selection sends a request flagged false for the saved kit and
            // its param.
            if (kits != null && _selectItem == null)
            {
                GearManager.ReqSaveKits(false, _boxId, kits.kitsId, kits.param);
            }
            else if (_selectItem != null && kits == null)
            {
                // A selection with nothing saved sends a request flagged true with the selected
                // kit and param.
                GearManager.ReqSaveKits(true, _boxId, _selectItem.kitsId, _selectItem.param);
            }
            else if (kits != null && _selectItem != null)
            {
                // For a different kit the player is asked to confirm, with the saved kit named.
                // The save and the close happen only in the confirm callback, hence the early
                // return.
                if (kits.kitsId != _selectItem.kitsId)
                {
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("格子已设置了锦囊:{0}，是否确认替换"), GearDefined.GetInstance().GetKitsName(kits.kitsId)), (o) =>
                    {
                        GearManager.ReqSaveKits(true, _boxId, _selectItem.kitsId, _selectItem.param);
                        UIManager.HideModule(HotfixUIModuleName.GearKitsSelectPanel, true);
                    }, null, null);
                    return;
                }
                else if (kits.param != _selectItem.param)
                {
                    // The same kit with a different param is saved again; the same kit and param
                    // sends nothing.
                    GearManager.ReqSaveKits(true, _boxId, _selectItem.kitsId, _selectItem.param);
                }
            }
            // The case where both are null also reaches here and simply closes the panel.
            UIManager.HideModule(HotfixUIModuleName.GearKitsSelectPanel, true);
        }

        public override void Start()
        {
        }
    }

}
