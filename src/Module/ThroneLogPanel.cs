/*
 * Shows the occupation history of one throne type as a paged loop scroll list. Init clears the
 * cached logs for that type and asks the handler for the first page. Each reply raises
 * CurThroneHistoryBack, which OnLogBack handles by sorting the cached logs by id, highest first,
 * recording the smallest id in _min and appending unseen logs to the view. Before display, every
 * log is split at the handler's daily start and end times. A once-per-second tick requests the
 * next older page below _min when RefreshPerTime's conditions hold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module {
    public class ThroneLogPanel : IGameHotFixPanelInterface {

        public HotfixCurrencyLoopScrollView _sv;
        GameObject itemPrefab;
        
        uint throneType;
        HotfixCurrencyLoopBaseInfo _lastInfo;
        public override void Awake() {
            // The item prefab comes from the PrefabMount under "ThroneLogItem". The grid is read
            // only for its cell size, and the loop scroll view is added to the scroll view object
            // at runtime.
            itemPrefab = transform.GetComponent<PrefabMount>().GetGameObject("ThroneLogItem");
            var table = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _sv = transform.Find("Scroll View").AddComponent<Dalnoro.App.UI.HotfixCurrencyLoopScrollView>();
            _sv.ConfigScrollView(itemPrefab, ArrangeDirection.VERTICAL,table.cellWidth,table.cellHeight,0f, 1,true);//item之间的间距1
            empty = transform.Find("empty").gameObject;
        }
        GameObject empty;

        /// <summary>
        /// count tracks how deeply CalThroneTime is currently nested and is shared by all callers
        /// because it is static; maxCount caps the nesting at 20 calls.
        /// </summary>
        public static int maxCount = 20;
        public static int count = 0;
        /// <summary>
        /// Returns how many seconds between startTime and endTime fall inside the handler's daily
        /// window, stepping back one day per recursive call. dailyStartTime and dailyEndTime are
        /// indexed 0 to 2 as hour, minute and second and are placed on endTime's date. Example with
        /// a 10:00 to 22:00 window and a log from day one 20:00 to day two 12:00: day two counts
        /// 10:00 to 12:00, which is 7200 s. Day one's 22:00 window end is after 20:00, so the
        /// recursive call counts 20:00 to 22:00, giving 14400 in total.
        /// </summary>
        public static long CalThroneTime(BaseThroneNewHandler curHandler, DateTime endTime, DateTime startTime) {
            count++;
            // Past the depth limit a call adds 0 seconds and recursion stops there; every return
            // path below also decrements count, so it reflects only calls still running.
            if (count > maxCount) {
                count--;
                return 0;
            }
            var endTimeDaiy = curHandler.dailyEndTime;
            var startTimeDaiy = curHandler.dailyStartTime;
            var endDatetime = new DateTime(endTime.Year, endTime.Month, endTime.Day, endTimeDaiy[0], endTimeDaiy[1],
                endTimeDaiy[2]);
            var startDateTime = new DateTime(endTime.Year, endTime.Month, endTime.Day, startTimeDaiy[0], startTimeDaiy[1],
                startTimeDaiy[2]);

            if (endTime <= endDatetime && endTime >= startDateTime) {
                //时间在设定的区间内
                var checkDayStartTime = startDateTime;
                //log的起始时间   
                if (startTime > checkDayStartTime) {
                    //在同一天
                    count--;
                    return (long)(endTime - startTime).TotalSeconds;
                }
                else {
                    //起始时间应该在前一天
                    long theTime = 0;
                    //保存上一天的结束时间
                    var preNextDayEndTime = endDatetime.AddDays(-1);
                    ThroneLogData preThronelogData =new ThroneLogData();
                    var preDayCurrentStartTime = checkDayStartTime;
                    var preDayCurrentEndTime = endTime;
                    preThronelogData.startTime = checkDayStartTime.ToTimestamp() - TimeManager.serverTimeZone;
                    preThronelogData.endTime = endTime.ToTimestamp() - TimeManager.serverTimeZone;

                    //计算当前天由此刻到起始时间结束
                    var endtimespan = preDayCurrentEndTime - preDayCurrentStartTime;
                    long preDayCurrentTime = (long)endtimespan.TotalSeconds;
                    theTime += preDayCurrentTime;

                    //如果昨日结束时间大于startTime，继续递归
                    if (preNextDayEndTime > startTime) {
                        var starttime = startTime;
                        var endTime1 = preNextDayEndTime;
                        var preDayTime = CalThroneTime(curHandler, endTime1, starttime);
                        theTime += preDayTime;
                    }

                    count--;
                    return theTime;
                }
            }
            else {
                //当前时间在区间并不匹配
                //公差一天，两个时刻没有重叠区域
                long theTime = 0;
                // The end falls after the window closed, so it is clipped to today's window end
                // and counted again. Otherwise the end lies before today's window opened, and the
                // span is clipped to yesterday's window end.
                if (endTime > endDatetime) {
                    ThroneLogData preThronelogData =new ThroneLogData();
                    var newstartTime = startTime;
                    var endTime1 = endDatetime;
                    theTime += CalThroneTime(curHandler, endTime1, newstartTime);
                }
                else {
                    //计算终止时间是endDatetime的前一天
                   var endDateTime = endDatetime.AddDays(-1);

                    var endTime1 = endDateTime;
                    var newstartTime = startTime;
                    theTime += CalThroneTime(curHandler, endTime1, newstartTime);
                }

                count--;
                return theTime;
            }
        }
        
        /// <summary>
        /// 计算在当前设置的王座起始时间段内的时间
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="data"></param>
        public static void CalShowInfoToAddDataList(List<HotfixCurrencyLoopBaseInfo> dataList, ThroneLogData data) {
            // Follows the same window walk as CalThroneTime but adds display rows instead of
            // seconds. A span inside one window becomes one row. A span reaching back past today's
            // window opening becomes a row from the window start to its end, plus rows for earlier
            // days, added recursively and clipped at each previous window end. With a 10:00 to
            // 22:00 window, a log from 20:00 to the next day's 12:00 yields the rows 10:00 to
            // 12:00 and 20:00 to 22:00, in that order.
            var endTime = TimeUtil.ToServerLocalDateTime(data.endTime);
            var startTime = TimeUtil.ToServerLocalDateTime(data.startTime);
            var endTimeDaiy = ThroneNewManager.curHandler.dailyEndTime;
            var startTimeDaiy = ThroneNewManager.curHandler.dailyStartTime;
            DateTime endDatetime = new DateTime(endTime.Year, endTime.Month, endTime.Day, endTimeDaiy[0], endTimeDaiy[1], endTimeDaiy[2]);
            DateTime startDateTime = new DateTime(endTime.Year, endTime.Month, endTime.Day, startTimeDaiy[0], startTimeDaiy[1], startTimeDaiy[2]);
            
            if (endTime <= endDatetime && endTime >= startDateTime) {
                //时间在设定的区间内
                var checkDayStartTime = startDateTime;//log的起始时间
                if (startTime > checkDayStartTime) {
                    //在同一天
                    AddShowInfoToDataList(dataList, data);
                }
                else {
                    //起始时间应该在前一天
                    //保存下当天结束时间
                    var preNextDayEndTime = endDatetime.AddDays(-1);
                    ThroneLogData preThronelogData =new ThroneLogData();
                    preThronelogData.user = data.user;
                    var preDayCurrentStartTime = checkDayStartTime;
                    var preDayCurrentEndTime = endTime;
                    // Piece times are stored as ToTimestamp of the local DateTime minus
                    // TimeManager.serverTimeZone, the same conversion used for every piece built
                    // in this method.
                    preThronelogData.startTime = checkDayStartTime.ToTimestamp() - TimeManager.serverTimeZone;
                    preThronelogData.endTime = endTime.ToTimestamp() - TimeManager.serverTimeZone  ;
                    preThronelogData.like = data.like;
                    preThronelogData.id = data.id;
                    //计算当前天
                
                    AddShowInfoToDataList(dataList, preThronelogData);
                    //如果昨日结束时间大于startTime，继续递归
                    if (preNextDayEndTime > startTime) {
                        ThroneLogData nextThronelogData =new ThroneLogData();
                        nextThronelogData.user = data.user;
                        // Only the end moves, back to yesterday's window end, so the recursive
                        // call repeats the window check for that earlier day.
                        nextThronelogData.startTime = data.startTime;
                        nextThronelogData.like = data.like;
                        nextThronelogData.endTime = preNextDayEndTime.ToTimestamp() - TimeManager.serverTimeZone;
                        nextThronelogData.id = data.id;
                        CalShowInfoToAddDataList(dataList, nextThronelogData);
                    }
                }
            }
            else {
                // Entries coming from the server are expected to end inside a window; this branch
                // only clips them and retries. The entries built here keep the source id.
                Debug.LogWarning("不应该走到这");
                //当前时间在区间并不匹配
                //公差一天，两个时刻没有重叠区域
                if (endTime > endDatetime) {
                    ThroneLogData preThronelogData =new ThroneLogData();
                    preThronelogData.user = data.user;
                    preThronelogData.startTime = data.startTime;
                    preThronelogData.endTime = endDatetime.ToTimestamp() - TimeManager.serverTimeZone;
                    preThronelogData.like = data.like;
                    preThronelogData.id = data.id;
                    CalShowInfoToAddDataList(dataList, preThronelogData);
                }
                else {
                    ThroneLogData preThronelogData =new ThroneLogData();
                    preThronelogData.user = data.user;
                    preThronelogData.startTime = data.startTime;
                   var endDateTime = endDatetime.AddDays(-1);
                    preThronelogData.endTime = endDateTime.ToTimestamp() - TimeManager.serverTimeZone;
                    preThronelogData.like = data.like;
                    preThronelogData.id = data.id;
                    CalShowInfoToAddDataList(dataList, preThronelogData);
                }
            }
        }
        
        /// <summary>
        /// 添加信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="throneLogData"></param>
        public static void AddShowInfoToDataList(List<HotfixCurrencyLoopBaseInfo> data,ThroneLogData throneLogData) {
            // Wraps a log in the shape ThroneLogItem.Init reads: the log under "info" and its id
            // as uid, so all pieces of one log share a uid.
            HotfixCurrencyLoopBaseInfo loopData = new HotfixCurrencyLoopBaseInfo();
            loopData.hotfixExtendedDict = new Dictionary<string, object>();
            loopData.hotfixExtendedDict["info"] = throneLogData;
            loopData.uid = throneLogData.id;
            data.Add(loopData);
        }
        
        public override void Init(object obj = null, bool isResume = false) {
            // obj must be a boxed uint; unboxing any other type throws InvalidCastException, and
            // null throws NullReferenceException.
            throneType = (uint)obj;
            // Starting lastMin at uint.MaxValue lets the first RefreshPerTime comparison with any
            // lower _min pass.
            lastMin =uint.MaxValue;
            if (ThroneNewManager.curHandler.Thronedic.TryGetValue(throneType, out var _throneLogs)) {
                if (_throneLogs.Count > 0) {
                    // With the cache cleared, RefreshList(true) shows an empty list, so the first
                    // reply fills an empty view.
                    _throneLogs.Clear();
                }
            }
            _min = 0;
           
            RefreshList(true);
            // Requests the newest page, starting at 0, of Throne_historyNum logs; the reply
            // reaches OnLogBack only while the subscription made in OnEnable is active.
            ThroneNewManager.curHandler.ReqThroneCurHistory(throneType,0,ThroneNewManager.curHandler.Throne_historyNum);
        }

        void CheckMinLog(List<ThroneLogData> values) {
            // Finds the smallest id while scanning from the end; the only caller passes a
            // non-empty list, so the uint.MaxValue set here is always overwritten. After LogSort
            // the smallest id is the last element, so ids 40, 35, 21 give 21.
            _min =uint.MaxValue;
            uint min = 0;
            for (int i = values.Count - 1; i >= 0; i--) {
                if (i == values.Count - 1) {
                    min = values[i].id;
                }
                else {
                    if (values[i].id < min) {
                        min = values[i].id;
                    }
                }
            }
            _min = min;
        }

        /// <summary>
        /// Sorts by id in descending order: ids 3, 7, 5 become 7, 5, 3.
        /// </summary>
        int LogSort(ThroneLogData x, ThroneLogData y) {
            if (x.id < y.id) {
                return 1;
            }
            if (x.id > y.id) {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        void RefreshList(bool isRefrresh = false) {
            // With isRefrresh set, the view is rebuilt from every cached log. Otherwise only logs
            // whose id is not yet a uid in _sv.datasList are split and added, so a reply that
            // repeats earlier logs adds no duplicate rows. With no cache entry for the throne
            // type, the view is reset with a null list and the empty marker is shown.
            if (ThroneNewManager.curHandler.Thronedic.TryGetValue(throneType, out var values)) {
                string aa = "";
                if (isRefrresh) {
                    List<HotfixCurrencyLoopBaseInfo> _dataList = new List<HotfixCurrencyLoopBaseInfo>();
                    values.Sort(LogSort);
    
                    for (int i = 0; i < values.Count; i++) {
                        aa = aa + " " + values[i].id.ToString();
                        CalShowInfoToAddDataList(_dataList, values[i]);
                    }
                    _sv.Init(_dataList,0,false);
                    empty.SetActive(_dataList.Count == 0);
                }
                else {
                    List<HotfixCurrencyLoopBaseInfo> _dataList = new List<HotfixCurrencyLoopBaseInfo>();
                    var alldata = _sv.datasList;
                    values.Sort(LogSort);
                    for (int i = 0; i < values.Count; i++) {
                        aa = aa + " " + values[i].id.ToString();
                        if ((alldata == null || alldata.FindIndex((HotfixCurrencyLoopBaseInfo p) => p.uid == values[i].id) == -1)) {
                            CalShowInfoToAddDataList(_dataList, values[i]);
                        }
                    }
                    // Once the view holds rows, new rows go straight into datasList; an unset or
                    // empty list is initialized instead.
                    if (alldata == null || alldata.Count==0) {
                        _sv.Init(_dataList, 0,false);
                    }
                    else {
                        _sv.datasList.AddRange(_dataList);
                    }
                    // On this path the empty marker follows the cached log count, while the
                    // rebuild path uses the number of rows produced.
                    empty.SetActive(values.Count == 0);
                }
            }
            else {
                _sv.Init(null, -1, false);
                empty.SetActive(true);
            }
        }

        public uint _min;

        public uint lastMin = 0;
        public override void OnClose(GameObject button = null) {
            
        }

        /// <summary>
        /// OnDisable undoes the subscription and the tick. It also clears datasList, so after
        /// re-enabling, the next reply rebuilds the rows through the empty-list path.
        /// </summary>
        public override void OnEnable() {
            ThroneNewManager.CurThroneHistoryBack+=OnLogBack;
            Tick.AddSecondsInvoke(RefreshPerTime);
        }

        public override void OnDisable() {
            if (_sv.datasList != null) {
                _sv.datasList.Clear();
            }

            ThroneNewManager.CurThroneHistoryBack-=OnLogBack;
            Tick.RemoveSecondsInvoke(RefreshPerTime);
        }

        /// <summary>
        /// Runs once per second through Tick. No request is made while dragging, when _min is 0 or
        /// 1 (this keeps _min - 1 at 1 or more), when the list holds one row or fewer, when
        /// GetItem(_min) returns null, or when this _min was already requested. Example: with ids
        /// 40 to 21 loaded, _min is 21. Once GetItem(21) is non-null, the page starting at 20 is
        /// requested and lastMin becomes 21, so later ticks wait until a reply lowers _min.
        /// </summary>
        public void RefreshPerTime() {
            if (_sv.scrollView.isDragging) {
                return;
            }

            if (_min > 1) {
                if (_sv.datasList != null && _sv.datasList.Count > 1 && _sv.GetItem(_min) != null &&
                    lastMin != _min) {
                    lastMin = _min;
                    ThroneNewManager.curHandler.ReqThroneCurHistory(throneType, _min - 1,
                        ThroneNewManager.curHandler.Throne_historyNum);
                }
            }
        }

        public override void OnDestory() {
            
        }

        public override void Start() {
            
        }
        
        /// <summary>
        /// Handles each history reply: re-sorts the cached logs, sets _min (0 when there are none)
        /// and appends unseen logs through RefreshList(false).
        /// </summary>
        public void OnLogBack() {
            if (ThroneNewManager.curHandler.Thronedic.TryGetValue(throneType, out var values)) {
                if (values.Count > 0) {
                    values.Sort(LogSort);
                    CheckMinLog(values);
                }
                else {
                    _min = 0;
                }
                
                RefreshList();
            }
            else {
                _min = 0;
                RefreshList();
            }
        }
    }
}
