/*
 * Draws one node of the TaixuMirage fight map: its position, a selection toggle, a can-select
 * marker, direction arrows toward following nodes, an event-type icon and, for fight events, a
 * boss model. Init binds a TaixuMirageFightPoint and sets the toggle. Init, SetState and
 * SetCanSelect all end in RefreshUI, which derives every visual from the point and two flags.
 * SetArrow is called separately and can aim several arrows while the node is selected, whereas
 * RefreshUI aims at most the first arrow at point.nextPoint. The boss level definition is cached
 * in _levelDef and cleared only by Init.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.TaixuMirage;
using Dalnoro.Enum;
namespace Dalnoro.Module
{
    public class TaixuMirageFightItem : IGameHotFixItemInterface
    {
        #region 字段
        private ToggleButton _toggle;
        private ItemSelector _itemSelector;
        private Transform _arrow;
        /// <summary>
        /// Arrow children are collected once in Awake. Their count caps how many directions
        /// SetArrow can show.
        /// </summary>
        private List<Transform> _arrowList = new List<Transform>();
        private UIModelView _model;
        /// <summary>
        /// Cached level lookup. RefreshUI queries it only while it is null, and Init resets it so
        /// that a newly bound point gets its own lookup.
        /// </summary>
        private LevelDefinition _levelDef;
        public TaixuMirageFightPoint point;
        private ToggleButton _canSelect;
        public ToggleButton canSelect
        {
            get { return _canSelect; }
        }
        /// <summary>
        /// Requests the marker. It only appears when the point is also flagged isNext.
        /// </summary>
        private bool _isShowCanSelect = false;
        #endregion
        #region 方法
        public override void Awake()
        {
            _toggle = transform.Find("State").GetComponent<ToggleButton>();
            _itemSelector = _toggle.transform.Find("Type").AddComponent<ItemSelector>();
            _itemSelector.Init("Item", 0);
            _arrow = transform.Find("Arrow");
            for (int i = 0; i < _arrow.childCount; i++)
            {
                _arrowList.Add(_arrow.GetChild(i));
            }
            _model = _toggle.transform.Find("Model").AddComponent<UIModelView>();
            _canSelect = transform.Find("CanSelect").GetComponent<ToggleButton>();
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }

        public void SetState(bool flag)
        {
            _toggle.selected = flag;
            RefreshUI();
        }

        public void SetCanSelect(bool flag)
        {
            _isShowCanSelect = flag;
            RefreshUI();
        }

        /// <summary>
        /// Must run before SetState, SetCanSelect or SetArrow, because RefreshUI and SetArrow read
        /// point.
        /// </summary>
        public void Init(TaixuMirageFightPoint point, bool flag)
        {
            _levelDef = null;
            this.point = point;
            transform.localPosition = point.pos;
            _toggle.selected = flag;
            // Any earlier marker request is dropped when a new point is bound.
            _isShowCanSelect = false;
            RefreshUI();
        }

        private void RefreshUI()
        {
            // The marker is visible only when both point.isNext and _isShowCanSelect are true.
            if (!point.isNext)
            {
                _canSelect.gameObject.SetActive(false);
            }
            else
            {
                if (_isShowCanSelect)
                {
                    _canSelect.gameObject.SetActive(true);
                    // The marker's toggle is reset to unselected each time it is shown.
                    _canSelect.selected = false;
                }
                else
                {
                    _canSelect.gameObject.SetActive(false);
                }
            }

            // With a single follow-on point, all arrows are hidden and then the first is aimed.
            // Setting Transform.right turns the arrow's local x axis along the vector from this
            // node to the next. For example, pos (0,0) and next pos (100,0) point it along +x.
            if (point.nextPoint != null)
            {
                NGUITools.SetActiveChildren(_arrow.gameObject, false);
                if (_arrowList.Count > 0)
                {
                    var t = _arrowList[0];
                    t.gameObject.SetActive(true);
                    t.right = point.nextPoint.pos - point.pos;
                }
            }
            else
            {
                // With no nextPoint, a selected node keeps whatever arrows SetArrow last set, and
                // an unselected node hides them all.
                if (!_toggle.selected)
                {
                    NGUITools.SetActiveChildren(_arrow.gameObject, false);
                }
            }

            // With no event info, the type icon shows entry 0 only when lv is -1. The method then
            // returns before the event switch.
            if (point.info == null)
            {
                if (point.lv == -1)
                {
                    _itemSelector.gameObject.SetActive(true);
                    _itemSelector.SelectItem(0);
                }
                else
                {
                    _itemSelector.gameObject.SetActive(false);
                }
                return;
            }
            else
            {
                _itemSelector.gameObject.SetActive(true);
                // The event type value is used directly as the selector index.
                _itemSelector.SelectItem((int)point.info.type);
            }

            switch (point.info.type)
            {
                case TaixuMirageEventType.FIGHTINFO:
                    {
                        // idList holds the duplicate id and then the level. With fewer than two
                        // entries the lookup is skipped and the model is left as it was.
                        if (point.info.idList.Count >= 2 && _levelDef == null)
                        {
                            uint duplicateId = (uint)point.info.idList[0];
                            uint level = (uint)point.info.idList[1];
                            _levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(duplicateId, level);
                        }
                        if (_levelDef != null)
                        {
                            var mDef = MonsterDefined.GetInstance().GetMonsterDefinition(_levelDef.bossId);
                            if (mDef != null)
                            {
                                _model.InitNew(mDef.unitId, mDef.rank, 40);
                            }
                        }
                        // State 1 greys the model and hides the type icon, even though the icon
                        // was just shown above.
                        if (point.info.state == 1)
                        {
                            _model.SetGray(true);
                            _itemSelector.gameObject.SetActive(false);
                        }
                        else
                        {
                            _model.SetGray(false);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Acts only while the node is selected. It hides every arrow, then aims one per next
        /// point, up to the number of arrow children. For example, 3 next points and 2 arrows show
        /// 2 arrows.
        /// </summary>
        public void SetArrow(List<TaixuMirageFightPoint> nextList)
        {
            if (_toggle.selected)
            {
                NGUITools.SetActiveChildren(_arrow.gameObject, false);
                // A null list leaves all arrows hidden.
                if (nextList != null)
                {
                    for (int i = 0; i < nextList.Count; i++)
                    {
                        if (i < _arrowList.Count)
                        {
                            var t = _arrowList[i];
                            t.gameObject.SetActive(true);
                            t.right = nextList[i].pos - point.pos;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
