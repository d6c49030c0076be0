/*
 * Shows a paged log list for one throne type, newest first, and loads older pages as the user
 * reaches the oldest loaded entry. Init empties the cached logs for the type, draws an empty list
 * and requests the first page. Each server reply arrives through OnLogBack, which sorts the cache
 * by descending id, records the smallest id in _min and appends entries not yet shown. A
 * once-per-second tick then requests the page below _min while the list is idle, and lastMin stops
 * the same page from being requested twice. Awake must run before Awake2, and perfabItem must be
 * set before Awake2.
 */
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.Util;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.ThreeThrone;

namespace Dalnoro.Module
{
    public class ThroneLogGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Item template for the loop scroll view; Awake2 passes it to ConfigScrollView, so it must
        /// be assigned before then.
        /// </summary>
        public GameObject perfabItem;
        uint throneType;
        public HotfixCurrencyLoopScrollView _sv;
        HotfixCurrencyLoopBaseInfo _lastInfo;
        public GameObject empty;
        /// <summary>
        /// Smallest id already used for a paging request; Init resets it to uint.MaxValue so the
        /// first check in RefreshPerTime always differs from _min.
        /// </summary>
        public uint lastMin;
        /// <summary>
        /// Smallest log id in the cache after the latest reply, or 0 when the cache is empty; a
        /// value of 0 or 1 stops further paging.
        /// </summary>
        public uint _min;

        public override void Awake()
        {
            this._sv = this.transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            this.empty = this.transform.Find("empty").gameObject;
        }

        public void Awake2()
        {
            UIGrid tempGrid = this.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            // Cell width and height are taken from the grid under the scroll view, so loop items
            // keep the layout's spacing.
            this._sv.ConfigScrollView(this.perfabItem, ArrangeDirection.Vertical, tempGrid.cellWidth, tempGrid.cellHeight, 0f, 1, true);
        }

        public void Init(int pos)
        {
            throneType = (uint)pos;
            lastMin = uint.MaxValue;
            if (ThroneNewManager.curHandler.Thronedic.TryGetValue(throneType, out var datas) && datas.Count > 0)
            {
                // Clearing the shared cache keeps entries from an earlier visit from being merged
                // into the new list.
                datas.Clear();
            }
            this._min = 0;
            this.RefreshList(isRefrresh: true);
            // The first page starts at 0; its reply is handled by OnLogBack.
            ThroneNewManager.curHandler.ReqThroneCurHistory(throneType, 0, ThroneNewManager.curHandler.Throne_historyNum);
        }

        void CheckMinLog(List<ThroneLogData> values)
        {
            // Finds the smallest id in the list, for example ids 9, 7, 5 give 5; an empty list
            // leaves _min at 0 rather than uint.MaxValue.
            this._min = uint.MaxValue;
            uint tempIndex = 0;
            for (int i = values.Count - 1; i >= 0; --i)
            {
                if (i == values.Count - 1)
                {
                    tempIndex = values[i].id;
                }
                else
                {
                    if (values[i].id < tempIndex)
                    {
                        tempIndex = values[i].id;
                    }
                }
            }
            this._min = tempIndex;
        }

        /// <summary>
        /// Orders by descending id: with x.id 3 and y.id 5 it returns 1, so x sorts after y.
        /// </summary>
        int LogSort(ThroneLogData x,ThroneLogData y)
        {
            if(x.id <y.id)
            {
                return 1;
            }
            else if (x.id > y.id)
            {
                return -1;
            }
            return 0;
        }

        void RefreshList(bool isRefrresh = false)
        {
            string aa = "";
            if (ThroneNewManager.curHandler.Thronedic.TryGetValue(throneType, out var datas))
            {
                // A full refresh rebuilds every row; otherwise only logs whose id is not yet shown
                // are appended.
                if (isRefrresh == true)
                {
                    List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
                    datas.Sort(LogSort);
                    for (int i = 0; i < datas.Count; ++i)
                    {
                        aa = aa + " " + datas[i].id.ToString();
                        ThroneLogPanel.CalShowInfoToAddDataList(infos, datas[i]);
                    }
                    this._sv.Init(infos, 0);

                    this.empty.SetActive(infos.Count == 0);
                }
                else
                {
                    List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
                    List<HotfixCurrencyLoopBaseInfo> allTemp = this._sv.datasList;
                    datas.Sort(LogSort);
                    for (int i = 0; i < datas.Count; ++i)
                    {
                        aa = aa + " " + datas[i].id.ToString();
                        // Shown rows are matched by their uid against the log id, so a reply that
                        // repeats an id already on screen adds nothing.
                        int exist = allTemp != null ? allTemp.FindIndex(p => p.uid == datas[i].id) : -1;
                        if (exist == -1)
                        {
                            ThroneLogPanel.CalShowInfoToAddDataList(infos, datas[i]);
                        }
                    }
                    if(allTemp==null || allTemp.Count==0)
                    {
                        _sv.Init(infos, 0);
                    }
                    else
                    {
                        // Adding to the existing list leaves the rows already shown in place
                        // instead of re-initialising the view.
                        this._sv.datasList.AddRange(infos);
                    }
                    this.empty.SetActive(datas.Count == 0);
                }
            }
            else
            {
                // With no cache entry for this type, the view is cleared and the empty marker
                // shown.
                this._sv.Init(null, -1);
                this.empty.SetActive(true);
            }
         }

        public override void OnDestory()
        {
          
        }

        public override void Start()
        {
            
        }

        public override void OnDisable()
        {
            if (this._sv.datasList != null)
            {
                // Clearing the shown rows lets the next visit start from an empty list.
                this._sv.datasList.Clear();
            }
            ThroneNewManager.CurThroneHistoryBack -= OnLogBack;
            Tick.RemoveSecondsInvoke(RefreshPerTime);
        }

        public override void OnEnable()
        {
            ThroneNewManager.CurThroneHistoryBack += OnLogBack;
            Tick.AddSecondsInvoke(RefreshPerTime);
        }

        public void RefreshPerTime()
        {
            // No paging while the user drags, so rows are not added mid-gesture.
            if (this._sv.scrollView.isDragging)
            {
                return;
            }
            // The request uses _min - 1, and _min is a uint, so 0 would wrap; for example _min 40
            // requests from 39.
            if (this._min > 1)
            {
                if (this._sv.datasList != null && this._sv.datasList.Count > 1 && this._sv.GetItem(this._min) != null)
                {
                    // Only one request per distinct _min; the next request waits until a reply
                    // lowers _min.
                    if (this.lastMin != this._min)
                    {
                        this.lastMin = this._min;
                        ThroneNewManager.curHandler.ReqThroneCurHistory(throneType, this._min - 1, ThroneNewManager.curHandler.Throne_historyNum);
                    }
                }
            }
            
        }

        public void OnLogBack()
        {
            if (ThroneNewManager.curHandler.Thronedic.TryGetValue(throneType, out var datas) && datas.Count > 0)
            {
                // Sorting first puts the cache in descending order for both CheckMinLog and the
                // list refresh.
                datas.Sort(LogSort);
                this.CheckMinLog(datas);
            }
            else
            {
                this._min = 0;
            }
            this.RefreshList();
        }
    }
}
