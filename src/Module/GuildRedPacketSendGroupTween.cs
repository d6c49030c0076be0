/*
 * Moves a row of pooled carousel items horizontally by shifting their shared parent. It scales
 * each item down by its distance from the panel center. The item that comes within a set distance
 * of the center is reported as selected through OnSelectChange. SetData must run before Init, and
 * Init needs items whose indices are already set. Dragging moves the row directly. Releasing a
 * drag, or an arrow press through InitTween, animates the row so that the chosen index sits at the
 * center.
 */
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildRedPacketSendGroupTween : IGameHotFixItemInterface
    {
        public Action<int> OnSelectChange;
        public float maxSpeed = 40;
        private Transform _group;
        private List<GuildRedPacketSendItem> _itemList;
        private GameObject _move;
        private float _size;
        private float _minSize;
        private Coroutine _coroutine;
        private int _num;
        private float _interval;
        private int _minDecide;
        private UIPanel _panel;
        public int selectIndex = 0;
        public bool isLeft { get { return selectIndex < _num - 1; } }
        public bool isRight { get { return selectIndex > 0; } }
        public override void Awake()
        {
            _move = transform.Find("Move").gameObject;
        }
        public void SetData(UIPanel panel, Transform group, List<GuildRedPacketSendItem> itemList, int interval, float minSize, int changeSizeNum, int minDecide)
        {
            _panel = panel;
            _group = group;
            _itemList = itemList;
            _minSize = minSize;
            // Scale drop per unit of distance, chosen so the minimum is reached after
            // changeSizeNum spacings. With 185, 0.7 and 2 this is 0.3 / 370 ≈ 0.00081. An item 185
            // units from center therefore scales to 0.85, and from 370 units on it stays at 0.7.
            _size = (1 - minSize) / (interval * changeSizeNum);
            _interval = interval;
            _minDecide = minDecide;
        }
        public void Init(int index, int num)
        {
            _num = num;
            // Items are laid out at index times spacing. Those with index -1 are left where they
            // are.
            for (int i = 0; i < _itemList.Count; i++)
            {
                var item = _itemList[i];
                if (item.index != -1)
                {
                    item.transform.localPosition = new Vector3(item.index * _interval, 0, 0);
                }
            }
            // Clearing selectIndex lets RefreshUI report whichever item sits near the center once
            // the row is placed so that index lands at x 0. If no item is reported, index is
            // selected and announced anyway.
            selectIndex = -1;
            _group.transform.localPosition = new Vector3(-index * _interval, 0, 0);
            RefreshUI();
            if (selectIndex == -1)
            {
                selectIndex = index;
                if (OnSelectChange != null)
                {
                    OnSelectChange(selectIndex);
                }
            }
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            UIEventListener.Get(_move).onDrag -= OnMoveDrag;
            UIEventListener.Get(_move).onDragEnd -= OnDragEnd;
            StopCoroutineInvoke();
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_move).onDrag += OnMoveDrag;
            UIEventListener.Get(_move).onDragEnd += OnDragEnd;
        }
        private void StopCoroutineInvoke()
        {
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
        }
        private void OnDragEnd(GameObject go)
        {
            // Releasing a drag snaps to the last item that entered the center window.
            var index = selectIndex;
            ToSelect(index);
        }
        private void ToSelect(int index)
        {
            StopCoroutineInvoke();
            float toX = -index * _interval;
            _coroutine = Tick.StartCoroutineInvoke(MoveTo(toX));
        }
        private IEnumerator MoveTo(float move)
        {
            var moveSpeed = 20f;
            // Moves 20 units per frame and snaps once within 20 of the target. Example: from -185
            // to -370, count is 9, and the row snaps to -370 on the ninth step after reaching
            // -365.
            int count = (int)Math.Abs((move - _group.localPosition.x) / moveSpeed);
            for (var i = 0; i <= count; i++)
            {
                var localPos = _group.localPosition;
                if (move > localPos.x)
                {
                    localPos.x = localPos.x + moveSpeed;
                }
                else
                {
                    localPos.x = localPos.x - moveSpeed;
                }
                if (Math.Abs(move - localPos.x) <= moveSpeed)
                {
                    localPos.x = move;
                    _group.localPosition = localPos;
                    // Calling RefreshUI on every step lets the selection change as items pass the
                    // center during the animation.
                    RefreshUI();
                    break;
                }
                _group.localPosition = localPos;
                RefreshUI();
                yield return null;
            }
            yield break;
        }
        private void OnMoveDrag(GameObject go, Vector2 delta)
        {
            StopCoroutineInvoke();
            // Stops any running snap first. Rightward delta is capped at maxSpeed per drag event.
            _group.transform.localPosition += new Vector3(Math.Min(delta.x, maxSpeed), 0, 0);
            RefreshUI();
        }
        private void RefreshUI()
        {
            for (var i = 0; i < _itemList.Count; i++)
            {
                var item = _itemList[i];
                if (item.index != -1)
                {
                    // Distance is measured in panel space, so it reflects the row's offset rather
                    // than the item's local position.
                    var pos = _panel.transform.InverseTransformPoint(item.transform.position);
                    var scale = 1f;
                    scale = 1f - (System.Math.Abs(pos.x) * _size);
                    if (scale < _minSize)
                    {
                        scale = _minSize;
                    }
                    item.transform.localScale = new Vector3(scale, scale, scale);
                    // With minDecide 100, an item closer than 100 units to the center becomes
                    // selected. The callback fires only when the index changes.
                    if (pos.x > -_minDecide && pos.x < _minDecide)
                    {
                        if (selectIndex != item.index)
                        {
                            selectIndex = item.index;
                            if (OnSelectChange != null)
                            {
                                OnSelectChange(selectIndex);
                            }
                        }
                    }
                }
            }
        }
        public override void Start()
        {
        }

        public void InitTween(bool v)
        {
            var index = 0;
            if (v)
            {
                index = selectIndex + 1;
            }
            else
            {
                index = selectIndex - 1;
            }
            // Steps past either end are ignored, so the arrows do nothing at the ends.
            if (index >= _num)
            {
                return;
            }
            if (index < 0)
            {
                return;
            }
            ToSelect(index);
        }
    }
}
