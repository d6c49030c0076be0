/*
 * Shows one kit choice with its name and icon, plus a row of arrow buttons for kits of the
 * Direction or Jump type. Init stores the map point and map, looks up the kit definition and calls
 * RefreshUI, which greys out each arrow whose target cell is missing or of type 0 and moves the
 * chosen arrow index (_param) onto a usable one. Clicking a usable arrow sets _param and raises
 * OnSelect; kits of other types hide the arrows and use 0. Direction arrows reach the four
 * neighbouring cells and Jump arrows the four diagonal cells of the point's boxPos.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GearKitsSelectItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Raised with this item's GameObject after a usable arrow has been chosen.
        /// </summary>
        public Action<GameObject> OnSelect;
        private GearKitsDefinition _def;
        private IconLoad _icon;
        private UILabel _nameLabel;
        private UIGrid _grid;
        private GameObject _select;

        private List<GearKitsSelectItemArrow> _itemList = new List<GearKitsSelectItemArrow>();

        /// <summary>
        /// Kit id as given to Init; the definition in _def is looked up from it.
        /// </summary>
        private uint _kitsId;
        private uint _num;
        /// <summary>
        /// 1-based index of the chosen arrow, or 0 for none; it is adjusted in RefreshUI and set by
        /// arrow clicks.
        /// </summary>
        private uint _param;
        private GearMapPointDefinition _pointDef;
        private GearMapDefinition _mapDef;

        public byte type {
            get {
                // Returns 0 when no definition was found for the kit id.
                if(_def != null)
                {
                    return _def.type;
                }
                return 0;
            }
        }

        public uint kitsId
        {
            get
            {
                return _kitsId;
            }
        }

        public uint param
        {
            get
            {
                return _param;
            }
        }

        public override void Awake()
        {
            _nameLabel = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            _grid = gameObject.transform.Find("Grid").GetComponent<UIGrid>();
            // Each grid child becomes an arrow; child i stands for direction or jump value i + 1.
            for (int i = 0; i < _grid.transform.childCount; i++)
            {
                HotfixItem item = _grid.transform.GetChild(i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(GearKitsSelectItemArrow).Name);
                _itemList.Add(item.panel as GearKitsSelectItemArrow);
            }
            _select = transform.Find("Select").gameObject;
        }

        public void SetSelect(bool v)
        {
            _select.SetActive(v);
        }

        public void Init(GearMapPointDefinition pointDef, GearMapDefinition mapDef, uint kitsId, uint num, uint param = 1)
        {
            _pointDef = pointDef;
            _mapDef = mapDef;
            SetSelect(false);
            _param = param;
            if (_icon == null)
            {
                _icon = gameObject.transform.Find("Icon").AddComponent<IconLoad>();
            }

            _kitsId = kitsId;
            _num = num;
            _def = GearDefined.GetInstance().GetKitsDef(_kitsId);
          
            RefreshUI();
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
            }
        }

        public override void OnEnable()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnItemClick;
            }
        }

        private void OnItemClick(GameObject go)
        {

            // A click on a greyed arrow only shows a tip and leaves the current choice unchanged.
            for (int i = 0; i < _itemList.Count; i++)
            {
                if (_itemList[i].gameObject == go)
                {
                    if(!_itemList[i].flag)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("该方向无法移动"), 1f);
                        return;
                    }
                }
            }
            // Marks only the clicked arrow and stores its 1-based index: the third child sets
            // _param to 3.
            for (int i = 0; i < _itemList.Count; i++)
            {
                if(_itemList[i].gameObject == go)
                {
                    _param = (uint)i+1;
                    _itemList[i].Select(true);
                }
                else
                {
                    _itemList[i].Select(false);
                }
            }
            if(OnSelect != null)
            {
                OnSelect(gameObject);
            }
        }

        public void RefreshUI()
        {
            if (_def != null)
            {
                _nameLabel.text = _def.name;
                _icon.Init(HotfixAssetChildPath.IconGear, _def.icon);

                if (_def.type == GearKitsDefinition.Direction || _def.type == GearKitsDefinition.Jump)
                {
                    // All arrow children are shown first; unusable ones stay visible but greyed by
                    // SetTex.
                    NGUITools.SetActiveChildren(_grid.gameObject, true);
                    for (int i = 0; i < _itemList.Count; i++)
                    {
                        int index = i + 1;
                        // Arrow i is usable when GetPoint(i + 1) finds a non-empty cell; its icon
                        // comes from IconSub(i).
                        _itemList[i].SetTex(_def.IconSub(i), GetPoint(index) != null);

                        if (!_itemList[i].flag)
                        {
                            // An arrow that was chosen but is unusable gives up the choice, and
                            // the next usable arrow takes it: with _param 1, arrow 1 unusable and
                            // arrow 2 usable, _param ends as 2. A choice already on a usable arrow
                            // stays where it is.
                            if(_param == index)
                            {
                                _param = 0;
                            }
                           
                        }
                        else
                        {
                            if(_param == 0)
                            {
                                _param = (uint)index;
                            }
                          
                        }
                        // Exactly one arrow is marked when one is usable, and none when _param
                        // ended as 0.
                        _itemList[i].Select(_param == index);
                    }
                }
                else
                {
                    // Kits other than Direction and Jump take no direction, so the choice is 0 and
                    // the arrows are hidden.
                    _param = 0;
                    NGUITools.SetActiveChildren(_grid.gameObject, false);
                }
            }
        }

        private GearMapPointDefinition GetPoint(int p)
        {
            // Kit types other than Direction and Jump have no target cell.
            if(_def.type == GearKitsDefinition.Direction)
            {
                return GetDirection(p);
            }
            else if(_def.type == GearKitsDefinition.Jump)
            {
                return GetJump(p);
            }
            return null;
        }

        /// <summary>
        /// 获取锁定方向前后左右四个点
        /// </summary>
        private GearMapPointDefinition GetDirection(int d)
        {
            // boxPos[0] is the row and boxPos[1] the column: 1 is row - 1, 2 is column + 1, 3 is
            // row + 1, 4 is column - 1. From (2, 3), value 2 looks at (2, 4); any other value
            // looks at the point's own cell.
            int r = _pointDef.boxPos[0];
            int c = _pointDef.boxPos[1];
            switch (d)
            {
                case 1:
                    r = _pointDef.boxPos[0] - 1;
                    break;
                case 2:
                    c = _pointDef.boxPos[1] + 1;
                    break;
                case 3:
                    r = _pointDef.boxPos[0] + 1;
                    break;
                case 4:
                    c = _pointDef.boxPos[1] - 1;
                    break;
            }
            GearMapPointDefinition boxDef = _mapDef.GetBox(r, c);
            // A missing cell and a cell of type 0 both count as no target.
            if (boxDef == null || boxDef.type == 0)
            {
                return null;
            }
            return boxDef;
        }

        private GearMapPointDefinition GetJump(int d)
        {
            // Diagonals: 1 is (row - 1, column - 1), 2 is (row - 1, column + 1), 3 is (row + 1,
            // column - 1), 4 is (row + 1, column + 1). From (2, 3), value 4 looks at (3, 4).
            int r = _pointDef.boxPos[0];
            int c = _pointDef.boxPos[1];
            switch (d)
            {
                case 1:
                    r = _pointDef.boxPos[0] - 1;
                    c = _pointDef.boxPos[1] - 1;
                    break;
                case 2:
                    r = _pointDef.boxPos[0] - 1;
                    c = _pointDef.boxPos[1] + 1;
                    break;
                case 3:
                    r = _pointDef.boxPos[0] + 1;
                    c = _pointDef.boxPos[1] - 1;
                    break;
                case 4:
                    r = _pointDef.boxPos[0] + 1;
                    c = _pointDef.boxPos[1] + 1;
                    break;
            }
            Debug.LogWarning("a:" + r.ToString());
            Debug.LogWarning("b:" + c.ToString());
            GearMapPointDefinition boxDef = _mapDef.GetBox(r, c);
            // As with directions, a missing cell or a cell of type 0 gives null, which greys the
            // arrow.
            if (boxDef == null || boxDef.type == 0)
            {
                return null;
            }
            return boxDef;
        }

        public override void Start()
        {

        }
    }
}
