/*
 * Shows the joinable rooms in a looping scroll view, with a cooldown-limited refresh button and a
 * search by numeric id. Init builds the scroll view once and then either asks GearManager for the
 * list or draws the cached one. The server reply comes back through the OnGetRoom event, which
 * fills the list from GearManager.roomList or, for a search, from GearManager.searchRoomList.
 * RefreshUI also starts a per-second tick that counts down the cooldown label and removes itself
 * when the time is up. OnEnable and OnDisable add and remove the same subscriptions, so the
 * handlers only run while the object is active.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Util = Dalnoro.App.Util;
using Dalnoro.App.Gear;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 房间列表（龙之战车）
    /// </summary>
    public class GearRoomList : IGameHotFixItemInterface
    {
        /// <summary>
        /// 子元素
        /// </summary>
        public GameObject GearRoomAddItem;

        /// <summary>
        /// 无
        /// </summary>
        private UILabel _noLabel;
        // 列表
        private HotfixCurrencyLoopScrollView _svList;
        // 刷新
        private UISprite _refreshButton;
        private UILabel _refreshLabel;
        // 查找
        private GameObject _searchButton;
        private UIInput _inputLabel;
        private GameObject _cancelButton;

        public override void Awake()
        {
            // Child widgets are found by fixed names, and the cancel button must sit under
            // InputLabel. A missing child makes GetComponent or gameObject throw here.
            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();

            _refreshButton = transform.Find("RefreshButton").GetComponent<UISprite>();
            _refreshLabel = transform.Find("RefreshLabel").GetComponent<UILabel>();

            _searchButton = transform.Find("SearchButton").gameObject;
            _inputLabel = transform.Find("InputLabel").GetComponent<UIInput>();
            _cancelButton = _inputLabel.transform.Find("CancelButton").gameObject;
        }

        public void Init()
        {
            //第一次创建list滚动页
            if (_svList == null)
            {
                // The null check stops the component from being added twice when Init runs again
                // on reopening. GearRoomAddItem must already be assigned by the owner before this
                // first call.
                _svList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
                _svList.ConfigScrollView(GearRoomAddItem, ArrangeDirection.SINGLE_ROW, 120f, 140f, 0f, 1);
            }

            //如果list为null，向服务器发起请求，请求列表
            if (GearManager.roomList == null)
            {
                // While the request is in flight the empty-list text stays hidden. The reply is
                // drawn by OnGetRoom, whose zero-userId branch calls RefreshUI.
                this._noLabel.gameObject.SetActive(false);
                GearManager.ReqGetRoomInfo();
            }
            else
            {
                RefreshUI();
            }
            // Clears any search text, so a reopened list starts unfiltered.
            _inputLabel.value = string.Empty;
        }

        private void RefreshUI()
        {
            if (GearManager.roomList != null)
            {
                RefreshList(GearManager.roomList);
            }

            // The tick is removed first and only re-added on the cooldown branch, so no countdown
            // stays registered once the cooldown has passed.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            // Seconds since the last list refresh in server-local time; the cast truncates toward
            // zero.
            long intervalSeconds = (long)(TimeManager.GetServerLocalDateTime() - GearManager.refreshRoomTime).TotalSeconds;
            if (intervalSeconds > HotProjectDefined.gearRefreshRoomListCD)
            {
                _refreshLabel.gameObject.SetActive(false);
                _refreshButton.SetGray(false);
                return;
            }

            _refreshLabel.gameObject.SetActive(true);
            _refreshButton.SetGray(true);
            // Remaining time is the cooldown minus elapsed seconds. For example, a cooldown of 30
            // with 12 seconds elapsed shows 18 seconds. Elapsed time equal to the cooldown still
            // counts as cooling and shows 0.
            _refreshLabel.text = TimeUtil.Format((uint)(HotProjectDefined.gearRefreshRoomListCD - intervalSeconds));
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        private void RefreshList(List<GearRoomInfo> roomList)
        {
            // An empty list shows the no-rooms text but still falls through to _svList.Init with
            // an empty list.
            if (roomList.Count <= 0)
            {
                _noLabel.gameObject.SetActive(true);
                _noLabel.text = LangDefined.GetText("暂无可加入房间");
            }
            else
            {
                _noLabel.gameObject.SetActive(false);
            }

            List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < roomList.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo item = new HotfixCurrencyLoopBaseInfo();
                item.hotfixExtendedDict = new Dictionary<string, object>();
                item.hotfixExtendedDict["info"] = roomList[i];
                baseInfos.Add(item);
            }

            _svList.Init(baseInfos);
        }

        /// <summary>
        /// Runs every second while the cooldown is active, using the same test as RefreshUI. On
        /// expiry it ungrays the button, hides the label and unregisters itself.
        /// </summary>
        private void SecondsInvoke()
        {
            long intervalSeconds = (long)(TimeManager.GetServerLocalDateTime() - GearManager.refreshRoomTime).TotalSeconds;
            if (intervalSeconds > HotProjectDefined.gearRefreshRoomListCD)
            {
                _refreshLabel.gameObject.SetActive(false);
                _refreshButton.SetGray(false);
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                return;
            }

            _refreshLabel.text = TimeUtil.Format((uint)(HotProjectDefined.gearRefreshRoomListCD - intervalSeconds));
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            // Removes the countdown tick as well as everything OnEnable added, so a hidden list
            // neither reacts to replies nor keeps ticking.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            GearManager.OnGetRoom -= OnGetRoom;
            UIEventListener.Get(_refreshButton.gameObject).onClick -= OnRefreshClick;
            UIEventListener.Get(_searchButton).onClick -= OnSearchClick;
            UIEventListener.Get(_cancelButton).onClick -= OnCancelSearchClick;
            GearManager.OnLevelOver -= OnLevelOver;
        }

        public override void OnEnable()
        {
            GearManager.OnGetRoom += OnGetRoom;
            UIEventListener.Get(_refreshButton.gameObject).onClick += OnRefreshClick;
            UIEventListener.Get(_searchButton).onClick += OnSearchClick;
            UIEventListener.Get(_cancelButton).onClick += OnCancelSearchClick;
            GearManager.OnLevelOver += OnLevelOver;
        }

        private void OnLevelOver()
        {
            RefreshUI();
        }

        /// <summary>
        /// 点击取消搜索
        /// </summary>
        private void OnCancelSearchClick(GameObject go)
        {
            // Redraws from roomList, which drops the search results from view without sending a
            // new request.
            _inputLabel.value = string.Empty;
            RefreshUI();
        }

        /// <summary>
        /// 点击搜索
        /// </summary>
        private void OnSearchClick(GameObject go)
        {
            uint uid = _inputLabel.value.ToUInt32();
            // An input that yields 0 sends nothing; only a positive value starts a search.
            if (uid > 0)
            {
                GearManager.ReqGetRoomInfo(0, uid);
            }
        }

        /// <summary>
        /// 点击刷新
        /// </summary>
        private void OnRefreshClick(GameObject go)
        {
            // A refresh request goes out only when strictly more than the cooldown has passed;
            // otherwise a tip is shown for one second.
            long intervalSeconds = (long)(TimeManager.GetServerLocalDateTime() - GearManager.refreshRoomTime).TotalSeconds;
            if (intervalSeconds > HotProjectDefined.gearRefreshRoomListCD)
            {
                GearManager.ReqGetRoomInfo(0, 0, true);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("冷却中,无法刷新"), 1f);
            }
        }

        private void OnGetRoom(uint teamStatus, uint userId)
        {
            // Only replies with teamStatus 0 change the list. A nonzero userId is handled as a
            // search reply: it draws searchRoomList, or shows the not-found text and an emptied
            // scroll view when that list is null or empty. A zero userId redraws the full list and
            // the cooldown display.
            if (teamStatus == 0)
            {
                if (userId != 0)
                {
                    if (GearManager.searchRoomList == null || GearManager.searchRoomList.Count <= 0)
                    {
                        _noLabel.gameObject.SetActive(true);
                        _noLabel.text = LangDefined.GetText("未搜索到房间");
                        _svList.Init(null);
                        return;
                    }
                    RefreshList(GearManager.searchRoomList);
                }
                else
                {
                    RefreshUI();
                }
            }
        }

        public override void Start()
        {

        }
    }
}
