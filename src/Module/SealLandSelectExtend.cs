/*
 * Runs a 3D carousel of tabs. The children of Group lie on a ring that turns around y when
 * dragged, when snapped to a tab, and when stepped one tab at a time. RefreshUI maps each ring
 * child onto its tab's target: the child's world x and its depth set the target's x, y offset,
 * scale and draw order. The ring angle then decides which tab is selected. SetData must run before
 * Init, drags or steps, because the tab count and angle per tab come from it. ToSelect turns a tab
 * index into a ring angle, then snaps at once or starts MoveTo, which turns 3 degrees per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public partial class SealLandSelectExtend : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        /// -- Start
        private Transform _group;
        private GameObject _move;
        private TabBar _tabBar;
        public float maxSpeed = 20;
        /// <summary>
        /// Scale lost per unit of depth, derived in SetData.
        /// </summary>
        private float _size = 0f;
        /// <summary>
        /// Absolute z of the first Group child that is off centre, taken as the ring radius.
        /// </summary>
        private float _maxZ = 0f;
        private Coroutine _coroutine;
        private int _num;
        private float _onceR;
        /// <summary>
        /// Half the radius. Each full step of depth moves a tab one layer in draw order.
        /// </summary>
        private float _depthZ;
        /// <summary>
        /// Bounds, in degrees within one tab's slice, that decide when the ring angle selects a
        /// neighbouring tab.
        /// </summary>
        private int _minR;
        private int _maxR;
        private float _itemY;
        private int _itemAddOrder;
        private float _deviationY;
        private float _angleOffset;

        public Action OnRefreshUI;

        List<Transform> _itemList = new List<Transform>();

        private UIPanel _panel;

        public override void Awake()
        {
            _group = transform.Find("Group");
            for (int i = 0; i < _group.childCount; i++)
            {
                var tf = _group.GetChild(i);
                // Keeps looking until a child with non-zero z is found, so a child at the centre
                // does not set the radius.
                if (_maxZ == 0f)
                {
                    _maxZ = Math.Abs(tf.position.z);
                }
                _itemList.Add(tf);
            }
            _move = transform.Find("Move").gameObject;
            _depthZ = _maxZ / 2f;
        }

        public void SetData(UIPanel panel, TabBar tabBar, float minSize, int minR, int maxR, float deviationY = 0f, int itemAddOrder = 0, float angleOffset = 0f)
        {
            _panel = panel;
            // Spreads the scale drop over the full depth of 2 × _maxZ. With minSize 0.6 and _maxZ
            // 5 this gives 0.04, so the nearest child (z -5) keeps scale 1 and the farthest (z +5)
            // gets 0.6.
            _size = (1f - minSize) / (_maxZ * 2);
            _tabBar = tabBar;
            _num = _tabBar.items.Count;
            // Tab 0's local y is the base that the depth offset is added to.
            _itemY = _tabBar.items[0].target.transform.localPosition.y;
            _itemAddOrder = itemAddOrder;
            // Angle per tab; six tabs give 60 degrees.
            _onceR = 360f / _num;
            _minR = minR;
            _maxR = maxR;
            _deviationY = deviationY;
            _angleOffset = angleOffset;
        }

        public void Init()
        {
            ToSelect(_tabBar.SelectIndex, int.MinValue);
        }

        public void RefreshUI()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                TabBar.TabButton tab = _tabBar.GetTabItem(i);
                if (tab != null)
                {
                    var pos = tab.target.transform.position;
                    var itemPos = _itemList[i].position;
                    pos.x = itemPos.x;
                    // Depth is measured from the near edge, so it runs from 0 to 2 × _maxZ for
                    // children on the ring.
                    float z = _maxZ + itemPos.z;
                    float size = 1 - z * _size;
                    tab.target.transform.position = pos;
                    var p = tab.target.transform.localPosition;
                    p.y = _itemY + z * _deviationY;
                    tab.target.transform.localPosition = p;
                    tab.target.transform.localScale = new Vector3(size, size, size);

                    //修改层级

                    var panel = tab.target.GetComponent<UIPanel>();
                    if (panel == null)
                    {
                        var widgetDepths = ClassPrivateTool.GetPrivateField(tab.target.GetComponent<GeneCreateGroupItem>(), "_dict") as Dictionary<UIWidget, int>;
                        //面板层级比较密集，所以每个单位差值先固定为100，500为基础偏移，避免和其他层级冲突
                        int add = 500 - ((int)(z / _depthZ)) * 100;

                        foreach (var item in widgetDepths)
                        {
                            item.Key.depth = item.Value + add;
                        }
                    }
                    else
                    {
                        //每个单位差值固定为2，10为基础偏移，避免和其他层级冲突
                        int add = 10 - ((int)(z / _depthZ)) * 2;
                        panel.addOrder = _itemAddOrder + add;

                        int depth = _panel.sortingOrder + panel.addOrder;

                        // sortingOrder is written only when it changes.
                        if (depth != panel.sortingOrder)
                        {
                            panel.sortingOrder = depth;
                        }

                        // Model and resource views inside the tab re-apply the new panel order
                        // through their private handlers.
                        UIModelView mv = tab.target.GetComponentInChildren<UIModelView>();
                        if (mv != null &&mv.unit!= null)
                        {
                            ClassPrivateTool.CallPrivateMethod(mv, "OnUIPanelOrderChange");
                        }

                        UIUnitResView res = tab.target.GetComponentInChildren<UIUnitResView>();
                        if (res != null)
                        {
                            ClassPrivateTool.CallPrivateMethod(res, "OnUIPanelOrderChange");
                        }
                    }

                    // Brings the ring angle, minus the offset, into 0 to 360; -30 becomes 330.
                    float angle = ((_group.eulerAngles.y - _angleOffset) % 360f + 360f) % 360f;
                    float sliceAngle = angle % _onceR;
                    int tabIndex = (int)(angle / _onceR);
                    // Near the start of a slice, the slice's own tab wins; near its end, the next
                    // slice's tab wins; in between, the selection is kept. With 6 tabs, minR 10
                    // and maxR 50: an angle of 125 selects tab (6-2)%6 = 4, and 170 selects
                    // (6-3)%6 = 3. Ring slots run opposite to tab order.
                    if (sliceAngle <= _minR)
                    {
                        tabIndex = (_num - tabIndex) % _num;
                    }
                    else if (sliceAngle >= _maxR)
                    {
                        tabIndex++;
                        tabIndex = (_num - tabIndex) % _num;
                    }
                    else
                    {
                        tabIndex = _tabBar.SelectIndex;
                    }
                    // The same selection is worked out and assigned on every pass of the loop, so
                    // it happens once per tab.
                    _tabBar.SelectIndex = tabIndex;
                }
            }
            OnRefreshUI?.Invoke();
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(_move).onDrag -= OnMoveDrag;
            UIEventListener.Get(_move).onDragEnd -= onDragEnd;
            StopCoroutineInvoke();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_move).onDrag += OnMoveDrag;
            UIEventListener.Get(_move).onDragEnd += onDragEnd;
        }

        private void StopCoroutineInvoke()
        {
            if (_coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
        }

        public void onDragEnd(GameObject go)
        {
            // After a drag, the ring snaps the shortest way to whichever tab RefreshUI last
            // selected.
            int key = _tabBar.SelectIndex;
            ToSelect(key, 0);
        }

        private void ToSelect(int index, int fixedF)
        {
            StopCoroutineInvoke();
            // Turns a tab index into a reversed ring slot; with 6 tabs, 2 becomes 4, that is 240
            // degrees plus the offset. A negative index from InitTween, such as -1, becomes
            // (6+1)%6 = 1, the same slot as tab 5.
            index = (_num - index) % _num;

            float move = index * _onceR + _angleOffset;
            float dis = 0f;

            bool clockwise = true;
            // fixedF 0 takes the shorter way round. From 350 to 10 the direct distance is 340, so
            // the direction flips and the ring turns positive through 0.
            if (fixedF == 0)
            {
                if (move > _group.eulerAngles.y)
                {
                    dis = move - _group.eulerAngles.y;
                }
                else if (move < _group.eulerAngles.y)
                {
                    dis = _group.eulerAngles.y - move;
                    clockwise = false;
                }
                if (dis > 180f)
                {
                    clockwise = !clockwise;
                }
            }
            else
            {
                // int.MinValue snaps instantly, with no animation. Otherwise 1 turns positive and
                // -1 turns negative.
                if (fixedF == int.MinValue)
                {
                    _group.transform.localRotation = Quaternion.Euler(new Vector3(0f, move, 0f));
                    RefreshUI();
                    return;
                }
                clockwise = fixedF == 1;
            }
            _coroutine = Qingame.Utils.Tick.StartCoroutineInvoke(MoveTo(move, clockwise));
        }

        private IEnumerator MoveTo(float move, bool clockwise)
        {
            float moveR = 3;
            // Allows 121 steps of 3 degrees, a little over a full turn, so any target is reached.
            int count = (int)(360 / moveR);
            for (int i = 0; i <= count; i++)
            {
                if (clockwise)
                {
                    _group.transform.Rotate(new Vector3(0f, moveR, 0f));
                }
                else
                {
                    _group.transform.Rotate(new Vector3(0f, -moveR, 0f));
                }
                float d = Math.Abs(_group.eulerAngles.y - move);
                // Finishes within one step of the target on either side of the 0/360 wrap, then
                // snaps exactly onto it.
                if (d <= moveR || (360f - d) <= moveR)
                {
                    _group.transform.localRotation = Quaternion.Euler(new Vector3(0f, move, 0f));
                    RefreshUI();
                    break;
                }
                else
                {
                    RefreshUI();
                }
                yield return null;
            }
        }

        public void OnMoveDrag(GameObject go, Vector2 delta)
        {
            StopCoroutineInvoke();
            if (delta.x > 0)
            {
                // A drag turns the ring opposite to the pointer, by a fifth of the pixel delta,
                // capped at maxSpeed degrees: a delta of 50 gives 10 degrees, and 200 is capped at
                // 20.
                _group.transform.Rotate(new Vector3(0f, -Math.Min(delta.x / 5, maxSpeed), 0f));
            }
            else
            {
                _group.transform.Rotate(new Vector3(0f, Math.Min((-delta.x / 5), maxSpeed), 0f));
            }
            RefreshUI();
        }

        public override void Start()
        {

        }

        public void InitTween(bool v)
        {
            int toSelect = 0;
            int fixedF = 0;
            if (v)
            {
                // true steps to the next tab, turning negative; false steps to the previous tab,
                // turning positive.
                fixedF = -1;
                toSelect = _tabBar.SelectIndex + 1;
            }
            else
            {
                fixedF = 1;
                toSelect = _tabBar.SelectIndex - 1;
            }
            // Wraps stepping past the last tab to 0. C# % keeps the sign, so stepping back from 0
            // leaves -1, which ToSelect maps to the last tab.
            toSelect = toSelect % _num;
            ToSelect(toSelect, fixedF);
        }
        /// -- End
    }
}
