/*
 * Runs a carousel of monster slots driven by a continuous drag value. Awake records each prefab
 * slot's position, scale and alpha as keyframes and pushes its item into a pool. ShowDoors rounds
 * the drag value to a centre index and keeps a window of up to five indices, two on each side. It
 * recycles items that leave the window, then pulls items for newly visible indices and feeds them
 * uids from info. UpdateItemPos places each shown item between the two keyframe slots around its
 * fractional position and sets its draw order by distance from the centre. Init must be called
 * before ShowDoors, because the window and the lookups read info.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.MonsterIntrude;
using Dalnoro.App.UI;

using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Sproto;
using Dalnoro.App.Cache;
using UI = Dalnoro.App.UI.UIManager;

namespace Dalnoro.Module
{
    internal class MonsterIntudeMonsterGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Keyframe alpha per slot, in child order; doorPosList and doorScaleList hold the matching
        /// position and scale.
        /// </summary>
        public List<float> doorAlpahas = new List<float>();

        public List<Vector3> doorPosList = new List<Vector3>();

        public List<Vector3> doorScaleList = new List<Vector3>();

        private List<MonsterIntrudeMonsterShowItem> _doorList = new List<MonsterIntrudeMonsterShowItem>();

        /// <summary>
        /// Free items. Awake fills it with every slot item, so the slot count caps how many indices
        /// can show at once.
        /// </summary>
        private Stack<MonsterIntrudeMonsterShowItem> _doorsPool = new Stack<MonsterIntrudeMonsterShowItem>();

        /// <summary>
        /// Maps a data index to the item showing it; kept in step with _showdoors, which is the
        /// list UpdateItemPos iterates.
        /// </summary>
        private Dictionary<int, MonsterIntrudeMonsterShowItem> _showdoorDic = new Dictionary<int, MonsterIntrudeMonsterShowItem>();

        private List<MonsterIntrudeMonsterShowItem> _showdoors = new List<MonsterIntrudeMonsterShowItem>();

        /// <summary>
        /// In loop mode indices are not clamped and are wrapped into info by GetLoopIndex.
        /// </summary>
        public bool isLoop;
        
        /// <summary>
        /// Stored by reference from Init, not copied.
        /// </summary>
        private List<uint> info;
        
        private int curShowIndex;

        public int CurShowIndex => curShowIndex;

        /// <summary>
        /// Returns 0 when there is no data; in loop mode the centre index is wrapped, e.g. index 4
        /// with 3 uids gives info[1].
        /// </summary>
        public uint GetCurUid()
        {
            if (info == null || info.Count == 0)
            {
                return 0;
            }

            if (isLoop)
            {
                return info[GetLoopIndex(curShowIndex, info.Count)];
            }
            else
            {
                // Returns 0 when the centre index is at or past the end of info.
                if (curShowIndex >= 0 && curShowIndex >= info.Count)
                {
                    return 0;
                }
                return info[curShowIndex];
            }
        }

        public void Init(List<uint> dataids)
        {
            info = dataids;
        }

        public override void Awake()
        {
            HotfixItem item;
            var des = transform.Find("Items");
            for (int i = 0; i  < des.childCount; i++)
            {
                var child = des.GetChild(i);
                // Slot i gets panel order 6 - i, so earlier children draw on top until
                // UpdateItemPos reorders them.
                UIUtil.UpdatePanelOrder(child.GetComponent<UIPanel>(), 6-i);
                item = child.Find("MonsterIntrudeMonsterShowItem").AddComponent<HotfixItem>();
                item.InitWithHotfixName("MonsterIntrudeMonsterShowItem");
                var widget = item.GetComponent<UIWidget>();
                // The prefab's initial alpha, local position and scale of each slot become its
                // keyframe, so the slot layout in the prefab defines the carousel track.
                doorAlpahas.Add(widget.alpha);
                doorPosList.Add(item.transform.localPosition);
                doorScaleList.Add(item.transform.localScale);
                _doorsPool.Push(item.panel as MonsterIntrudeMonsterShowItem);
                _doorList.Add(item.panel as MonsterIntrudeMonsterShowItem);
                item.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns null and logs an error when the pool is empty; callers skip that index.
        /// </summary>
        public MonsterIntrudeMonsterShowItem GetItem()
        {
            if (_doorsPool.Count == 0)
            {
                Debug.LogError("没有可用对象");
                return null;
            }
            return _doorsPool.Pop();
        }


        public void ShowDoors(float dragValue)
        {
            //round 取整 修正你移动到一半 停下的情况 
            curShowIndex = Mathf.FloorToInt(dragValue + 0.5f);
            // Without looping, the centre is clamped to [0, info.Count - 1], e.g. drag 7.2 with 5
            // uids gives 4.
            if (!isLoop)
            {
                if (curShowIndex < 0)
                {
                    curShowIndex = 0;
                }
                if (curShowIndex >= info.Count)
                {
                    curShowIndex = info.Count - 1;
                }
            }

            int minShowIndex;
            int maxShowIndex;

            if (isLoop)
            {
                // In loop mode the window is always five indices wide and may go negative, e.g.
                // centre 0 gives -2..2.
                minShowIndex = curShowIndex - 2;
                maxShowIndex = curShowIndex + 2;
            }
            else
            {
                // Without looping the window is cut at the data edges, e.g. centre 0 with 5 uids
                // gives 0..2.
                minShowIndex = Mathf.Max(curShowIndex - 2, 0);
                maxShowIndex = Mathf.Min(curShowIndex + 2, info.Count - 1);
            }
            
            // Recycling first returns out-of-window items to the pool so CheckAndShow can reuse
            // them for the new indices.
            RecycleItem(minShowIndex, maxShowIndex);
            CheckAndShow(minShowIndex, maxShowIndex);

            UpdateItemPos(dragValue, minShowIndex, minShowIndex);
        }

        /// <summary>
        /// Interpolates each shown item along the keyframe slots. With 5 slots signalWidth is 0.25,
        /// and an item whose index equals dragValue maps to 0.5, then sign 2 and f 0, so it sits
        /// exactly on slot 2. An item 0.5 ahead maps to 0.625, then sign 2 and f 0.5, halfway
        /// between slots 2 and 3.
        /// </summary>
        public void UpdateItemPos(float dragValue, int minShowIndex, int maxShowIndex)
        {
            int count = doorPosList.Count;
            float signalWidth = 1.0f / (count - 1);
            foreach (var door in _showdoors)
            {
                // Items whose index is outside [0, info.Count) are hidden instead of placed.
                if (door.DataIndex >= 0 && door.DataIndex < info.Count)
                {
                    door.gameObject.SetActive(true);
                    //大树桩拖拽坐标 -->[0,1]
                    float doordragValue = (door.DataIndex - dragValue) * signalWidth + 0.5f;
                    // Clamping inside (0, 1) keeps far-off items on the end segments rather than
                    // indexing past the keyframe lists.
                    doordragValue = Mathf.Max(0.001f, doordragValue);
                    doordragValue = Mathf.Min(0.999f, doordragValue);
                    int sign = Mathf.FloorToInt(doordragValue / signalWidth);
                    float f = 0;
                    if (sign < 0)
                    {
                        f = doordragValue % signalWidth * (count - 1) - 1;
                        door.transform.localPosition = (1 - f) * doorPosList[sign + 1] +
                                                       f * doorPosList[sign + 2];
                        door.transform.localScale = (1 - f) * doorScaleList[sign + 1] +
                                                    f * doorScaleList[sign + 2];
                        float alpha = (1 - f) * doorAlpahas[sign + 1] + f * doorAlpahas[sign + 2];
                        alpha = Mathf.Clamp(alpha, 0.01f, 1);
                        door.SetAlpha(alpha);
                    }
                    else if (sign < count - 1)
                    {
                        // f is the fraction within the segment, scaled back to [0, 1) by
                        // multiplying by count - 1; position, scale and alpha are blended linearly
                        // with it.
                        f = doordragValue % signalWidth * (count - 1);
                        door.transform.localPosition =
                            (1 - f) * doorPosList[sign] + f * doorPosList[sign + 1];
                        door.transform.localScale = (1 - f) * doorScaleList[sign] + f * doorScaleList[sign + 1];
                        float alpha = (1 - f) * doorAlpahas[sign] + f * doorAlpahas[sign + 1];
                        // Alpha is floored at 0.01 so an item is never fully transparent.
                        alpha = Mathf.Clamp(alpha, 0.01f, 1);
                        door.SetAlpha(alpha);
                    }
                    else
                    {
                        f = doordragValue % signalWidth * (count - 1) + 1;
                        door.transform.localPosition = doorPosList[count - 1];
                        door.transform.localScale = doorScaleList[count - 1];
                        float alpha = doorAlpahas[count - 1];
                        alpha = Mathf.Clamp(alpha, 0.01f, 1);
                        door.SetAlpha(alpha);
                    }

                    // Near-zero scale is replaced with a uniform 0.01.
                    if (door.transform.localScale.x < 0.001f)
                    {
                        door.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                    }

                    // Draw order falls by 2 per step from the centre: the centre gets 10,
                    // neighbours 8, two away 6.
                    UIUtil.UpdatePanelOrder(door.transform.parent.GetComponent<UIPanel>(),
                        (5 - Mathf.Abs(curShowIndex - door.DataIndex)) * 2);
                }
                else
                {
                    door.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift unvisited entries; each removed item is
        /// deactivated, pooled and dropped from both the list and the dictionary.
        /// </summary>
        public void RecycleItem(int minShowIndex, int maxShowIndex)
        {
            for (int i = _showdoors.Count - 1; i >= 0; i--)
            {
                if (_showdoors[i].DataIndex < minShowIndex ||
                    _showdoors[i].DataIndex > maxShowIndex)
                {
                    _doorsPool.Push(_showdoors[i]);
                    _showdoors[i].gameObject.SetActive(false);
                    _showdoorDic.Remove(_showdoors[i].DataIndex);
                    _showdoors.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// For each index in the window, reuses the item already mapped to it or takes one from the
        /// pool, then pushes the wrapped uid to its SubPanel.
        /// </summary>
        public void CheckAndShow(int minShowIndex, int maxShowIndex)
        {
            for (int i = minShowIndex; i <= maxShowIndex; ++i)
            {
                MonsterIntrudeMonsterShowItem item;
                if (_showdoorDic.TryGetValue(i, out item))
                {
                    if (item == null)
                    {
                        Debug.LogError("字典返回为空");

                        item = GetItem();
                        if (item == null)
                        {
                            continue;
                        }

                        item.gameObject.SetActive(true);

                        _showdoorDic.Add(i, item);
                        _showdoors.Add(item);
                        item.SetIndex(i);
                    }

                    // Guards GetLoopIndex, which needs a non-zero count.
                    if (info.Count > 0)
                    {
                        var uid = info[GetLoopIndex(i, info.Count)];
                        item.dataUid = uid;
                        item.SubPanel.showData(uid);
                    }
                }
                else
                {
                    // A new index takes a pooled item, is registered in both collections and is
                    // stamped with its index before receiving data.
                    item = GetItem();
                    if (item == null)
                    {
                        continue;
                    }

                    item.gameObject.SetActive(true);

                    _showdoorDic.Add(i, item);
                    _showdoors.Add(item);
                    item.SetIndex(i);
                    if (info.Count > 0)
                    {
                        var uid = info[GetLoopIndex(i, info.Count)];
                        item.dataUid = uid;
                        item.SubPanel.showData(uid);
                    }
                }
                
                // Only the item at the centre index is marked selected; all others are deselected.
                item.SubPanel.SetSelect(i == CurShowIndex);
            }
        }

        /// <summary>
        /// Wraps any index into [0,count). Example: index -1 with count 3 gives 2. A negative exact
        /// multiple such as -3 gives 0. count must not be 0.
        /// </summary>
        public int GetLoopIndex(int index, int count)
        {
            if (index < 0)
            {
                return (index % count + count) % count;
            }
            return index % count;
        }
        public override void OnDestory()
        { }

        public override void OnDisable()
        { }

        public override void OnEnable()
        { }
        public override void Start()
        { }

    }
}
