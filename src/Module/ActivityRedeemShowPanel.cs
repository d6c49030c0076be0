/*
 * Shows the redeem-code entries as a horizontal carousel. Init reads the entries from the activity
 * redeem-code handler, reuses or creates one pooled item per entry in the grid, hides the extras
 * and puts the grid back at its original position. The left and right buttons move _index and set
 * up a one-cell slide, which RefreshPos plays every frame by lerping from _lastPos. A row of spot
 * sprites mirrors the entry count, and RefreshGray greys the spot at _index. Buttons and spots are
 * shown only when there are at least two entries.
 */
using System.Collections.Generic;
using Qingame;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.App.Misc;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class ActivityRedeemShowPanel : Hotfix.IGameHotFixPanelInterface
    {
        private GameObject _leftBtn;
        private GameObject _rightBtn;

        private GameObject _itemGo;

        private UIGrid _grid;
        private List<HotfixItem> _list;

        private int _count = 0;
        /// <summary>
        /// Zero-based entry in view; the click guards keep it within 0 to _count - 1.
        /// </summary>
        private int _index = 0;

        /// <summary>
        /// Width of one slide step, copied from the grid in Awake.
        /// </summary>
        private float _cellWidth;

        /// <summary>
        /// Start point of the current slide. The click handlers set it to the original position
        /// shifted by _index cells before changing _index.
        /// </summary>
        private Vector3 _lastPos;
        /// <summary>
        /// Slide direction in cells: 1 after a left click moves the grid right, -1 after a right
        /// click moves it left, and 0 after Init keeps it still.
        /// </summary>
        private int _num = 0;

        /// <summary>
        /// Time the current slide began; RefreshPos measures elapsed time from here.
        /// </summary>
        private float _lastTime;

        /// <summary>
        /// Grid position recorded in Awake, where entry 0 is in view.
        /// </summary>
        private Vector3 _orVec3;

        private UIGrid _spotGrid;

        private GameObject _pointGo;

        /// <summary>
        /// Spot sprites, created on demand and reused across Init calls, so this list can be longer
        /// than _count.
        /// </summary>
        private List<UISprite> _uiList;
        public override void Awake()
        {
            _leftBtn = transform.Find("LeftBtn").gameObject;
            _rightBtn = transform.Find("RightBtn").gameObject;
            var mount = transform.GetComponent<PrefabMount>();
            _itemGo = mount.GetGameObject("ActivityRedeemCodeItem");
            _pointGo = mount.GetGameObject("NotifySelectSpot");
            _grid = transform.Find("UIGrid").GetComponent<UIGrid>();
            _list = new List<HotfixItem>();
            _cellWidth = _grid.cellWidth;
            _orVec3 = _grid.transform.localPosition;

            _spotGrid = transform.Find("Select").GetComponent<UIGrid>();
            _uiList = new List<UISprite>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Counters are reset before the data is checked, so a panel reopened with no entries
            // starts from zero.
            _count = 0;
            _index = 0;
            _num = 0;
            _lastTime = Time.time;
            var data = HotfixActivityManager.activityRedeemCodeHandler.GetActivityRedeemCodeData();
            if (data == null || data.GetLeftTimes.Count <= 0)
            {
                return;
            }

            var list = data.GetLeftTimes;
            _count = list.Count;

            for (int i = 0; i < _count; i++)
            {
                HotfixItem script = null;
                // A new item is created only when the pool is shorter than the entry list;
                // otherwise the pooled item at this index is reused.
                if (i >= _list.Count)
                {
                    var item = NGUITools.AddChild(_grid.gameObject, _itemGo);

                    script = item.GetComponent<HotfixItem>();
                    if (script == null)
                    {
                        script = item.AddComponent<HotfixItem>();
                    }
                    // Binds the added HotfixItem to ActivityRedeemCodeItem by type name, which
                    // makes the cast of script.panel below valid.
                    script.InitWithHotfixName(typeof(ActivityRedeemCodeItem).Name);
                    _list.Add(script);
                }
                else
                {
                    script = _list[i];
                }
                script.gameObject.SetActive(true);
                (script.panel as ActivityRedeemCodeItem).Init(list[i]);
            }

            // Pooled items beyond the current count stay alive but hidden. For example, with 5
            // pooled items and 3 entries, items 3 and 4 are hidden.
            for (int i = _count; i < _list.Count; i++)
            {
                _list[i].gameObject.SetActive(false);
            }

            _grid.repositionNow = true;
            // The grid jumps back to its start and _lastPos is set to match, so while _num is 0
            // RefreshPos keeps the grid where it is.
            _lastPos = _grid.transform.localPosition = _orVec3;
            // Removing before adding keeps a single per-frame registration when Init runs again.
            Tick.RemoveFrameInvoke(RefreshPos);
            Tick.AddFrameInvoke(RefreshPos);

            var isState = _count > 1;
            RefreshBtnState(isState);

            RefreshSpState(isState);

            RefreshGray();
        }

        private void RefreshBtnState(bool isState)
        {
            _leftBtn.SetActive(isState);
            _rightBtn.SetActive(isState);
        }

        private void RefreshSpState(bool isState)
        {
            // Every spot is hidden first, so with one entry no spot stays visible.
            NGUITools.SetActiveChildren(_spotGrid.gameObject, false);
            if (!isState)
            {
                return;
            }
            for (int i = 0; i < _count; i++)
            {
                UISprite sp = null;
                if (i >= _uiList.Count)
                {
                    var item = NGUITools.AddChild(_spotGrid.gameObject, _pointGo);
                    sp = item.GetComponent<UISprite>();
                    _uiList.Add(sp);
                }
                else
                {
                    sp = _uiList[i];
                }
                sp.gameObject.SetActive(true);
            }
            _spotGrid.repositionNow = true;
        }

        private void RefreshGray()
        {
            // Loops over every pooled spot, not just _count of them. Only the spot at _index is
            // greyed, which marks the current entry.
            for (int i = 0; i < _uiList.Count; i++)
            {
                if (i == _index)
                {
                    _uiList[i].SetGray(true);
                }
                else
                {
                    _uiList[i].SetGray(false);
                }
            }
        }

        private float t;
        private void RefreshPos()
        {
            // With t scaled by 3, the slide finishes about a third of a second after the click,
            // and Vector3.Lerp clamps there. Example: _lastPos.x 0, _cellWidth 400 and _num -1
            // give a target x of -400; at t = 0.1 the grid is at x -120.
            t = Time.time - _lastTime;
            _grid.transform.localPosition = Vector3.Lerp(_lastPos,
                new Vector3(_lastPos.x + _cellWidth * _num, _lastPos.y, _lastPos.z), t * 3);
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_rightBtn).onClick -= OnRightClick;
            UIEventListener.Get(_leftBtn).onClick -= OnLeftClick;
            Tick.RemoveFrameInvoke(RefreshPos);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_rightBtn).onClick += OnRightClick;
            UIEventListener.Get(_leftBtn).onClick += OnLeftClick;
        }

        private void OnLeftClick(GameObject go)
        {
            if (_index >= 1)
            {
                _num = 1;
                _lastTime = Time.time;
                // Example: with _cellWidth 400 and _index 2, the start is the origin minus 800.
                // _index becomes 1, and _num 1 slides the grid to the origin minus 400, which is
                // entry 1's position.
                _lastPos = new Vector3(_orVec3.x - _index * _cellWidth, _lastPos.y, _lastPos.z);
                _index--;

                RefreshGray();
            }
        }

        private void OnRightClick(GameObject go)
        {
            // Moves forward only while a next entry exists. The slide starts at the current
            // entry's position, so from _index 0 the grid goes from the origin to the origin minus
            // one cell width.
            if (_index < _count - 1)
            {
                _num = -1;
                _lastTime = Time.time;
                _lastPos = new Vector3(_orVec3.x - _index * _cellWidth, _lastPos.y, _lastPos.z);
                _index++;

                RefreshGray();
            }
        }

        public override void Start()
        {
        }
    }
}
