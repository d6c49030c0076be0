/*
 * Slide-out friend list for the homeworld screen. Awake wires a looping scroll view that spawns
 * HomeworldFriendListItem rows and fixes panel orders so the list draws over the group panel. A
 * toggle button slides the list in or out with a position tween. Opening it rebuilds the rows from
 * FriendsManager, sorted by house like count. A full-screen mask, active only while the list is
 * open, closes it when clicked.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Friends;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using hot;

namespace Dalnoro.Module
{
    public class HomeworldFriendGroup : IGameHotFixItemInterface
    {
        public GameObject listSwithButton;
        public ToggleButton swithButtonState;
        public HotfixCurrencyLoopScrollView friendSv;
        public TweenPosition tweenPos;

        GameObject clickCloseMask = null;

        public override void Awake()
        {
            // The row prefab is looked up by the row class name on this object's PrefabMount.
            GameObject rightPrefab = this.transform.GetComponent<PrefabMount>().GetGameObject(typeof(HomeworldFriendListItem).Name);
            listSwithButton = transform.Find("RightAnchor/Container/FriendListButton").gameObject;
            swithButtonState = listSwithButton.GetComponent<ToggleButton>();
            friendSv = transform.Find("RightAnchor/Container/FriendListSv").GetOrAddHComponent<HotfixCurrencyLoopScrollView>();
            var grid = transform.Find("RightAnchor/Container/FriendListSv/Grid").GetComponent<UIGrid>();
            // Cell sizes are read from the grid in the prefab so the loop view matches its layout.
            friendSv.ConfigScrollView(rightPrefab, ArrangeDirection.LEFT, grid.cellWidth, grid.cellHeight, indexSpace: 2, count: 1);
            tweenPos = transform.Find("RightAnchor/Container").GetComponent<TweenPosition>();

            var modelPanel = transform.GetComponent<UIPanel>();
            var pageSelectListPanel = friendSv.GetComponent<UIPanel>();
            clickCloseMask = transform.Find("Mask").gameObject;
            // The list panel gets 13, one above this panel's 12, so the rows render on top.
            UIUtil.UpdatePanelOrder(modelPanel, 12);
            UIUtil.UpdatePanelOrder(pageSelectListPanel, 13);
        }

        #region 好友列表
        /// <summary>
        /// Copies the friends into a new list before sorting, so FriendsManager's own list order is
        /// left unchanged. Each friend is wrapped under the key "info", which
        /// HomeworldFriendListItem.Init reads back.
        /// </summary>
        public void RefreshFriendList()
        {
            var myFriendInfos = FriendsManager.myFriendsList;
            List<MyFriendInfo> friendList = new List<MyFriendInfo>();
            foreach (var item in myFriendInfos)
            {
                friendList.Add(item);
            }

            friendList.Sort(SortFirend);

            List<HotfixCurrencyLoopBaseInfo> datas = new List<HotfixCurrencyLoopBaseInfo>();

            foreach (var item in friendList)
            {
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = item;
                datas.Add(info);
            }
            // The first call initializes the view; later calls replace its data through
            // ChangeListNoInit.
            if (friendSv.datasList != null)
                friendSv.ChangeListNoInit(datas, null);
            else
                friendSv.Init(datas);
        }
        /// <summary>
        /// Sorts in descending order of house like count. Example: likes of 3, 10 and 7 order as
        /// 10, 7, 3.
        /// </summary>
        private int SortFirend(MyFriendInfo x, MyFriendInfo y)
        {
            var a = HotMyFriendInfo.GetHouseLike(x);
            var b = HotMyFriendInfo.GetHouseLike(y);
            if (a > b)
                return -1;
            else if (b > a)
                return 1;
            return 0;
        }
        #endregion

        #region 列表的打开关闭
        /// <summary>
        /// The tween's start is the closed position and its end the open one. Without animation,
        /// the tween is snapped and then disabled so it cannot keep playing; with animation, it
        /// plays toward the target. The button state and the mask follow isOpen either way.
        /// </summary>
        public void SetOpen(bool isOpen, bool playAnim = false)
        {
            if (playAnim == false)
            {
                if (isOpen == false)
                {
                    tweenPos.ResetToStart();
                    tweenPos.enabled = false;
                }
                else
                {
                    tweenPos.ResetToEnd();
                    tweenPos.enabled = false;
                }
            }
            else
            {
                if (isOpen)
                    tweenPos.PlayForward();
                else
                    tweenPos.PlayReverse();
            }
            swithButtonState.selected = isOpen;
            clickCloseMask.SetActive(isOpen);
        }
        #endregion
        public override void Start()
        {
        }
        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            UIEventListener.Get(listSwithButton).onClick += OnClickSwith;
            UIEventListener.Get(clickCloseMask).onClick += OnClickMask;
        }
        public override void OnDisable()
        {
            UIEventListener.Get(listSwithButton).onClick -= OnClickSwith;
            UIEventListener.Get(clickCloseMask).onClick -= OnClickMask;
        }
        void OnClickMask(GameObject go)
        {
            SetOpen(false, true);
        }
        void OnClickSwith(GameObject go)
        {
            // The toggle's selected state decides the direction. SetOpen flips it before the
            // check, so the list is refreshed only when opening.
            SetOpen(!swithButtonState.selected, true);
            if (swithButtonState.selected == true)
            {
                RefreshFriendList();
            }
        }
    }
}
