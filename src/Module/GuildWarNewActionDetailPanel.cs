/*
 * Lists the players signed up for the guild war, robots excluded, in a recycled UIWrapContent
 * scroll list. Awake creates the helper and hooks the render callback. Init calls RefreshUI, which
 * filters the manager's sign-in list, resets the scroll and refreshes with the new count. For each
 * row the render callback attaches, once, a HotfixItem hosting a GuildWarNewActionDetailItem, then
 * hands it the entry at that index.
 */
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class GuildWarNewActionDetailPanel : IGameHotFixPanelInterface
    {
        private UIWrapContent _wapContent;
        private UIWrapContentHelper _helper;
        private List<GuildWarNewUserInfo> _list;
        /// <summary>
        /// Collects row indices requested while _list is still null, each one once.
        /// </summary>
        private List<int> tempIndex = new List<int>();
        private UILabel _desLabel;
        public override void Awake()
        {
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _wapContent = transform.Find("UserListPanel/ScrollView/Grid").GetComponent<UIWrapContent>();
            //设置为false 目的为重置及隐藏
            _wapContent.cullContent = false;
            _helper = UIWrapContentHelper.Create(_wapContent);
            _helper.OnRenderEvent = OnRenderWrapContent;
        }

        /// <summary>
        /// Called by the helper for each visible recycled row. An index at or past the list count
        /// hides the row instead of filling it.
        /// </summary>
        private void OnRenderWrapContent(GameObject gameObj, int index, int code)
        {
            if (_list == null)
            {
                // The IndexOf check keeps duplicates out when the same index renders more than
                // once before data arrives.
                if (tempIndex.IndexOf(index) == -1)
                    tempIndex.Add(index);
                return;
            }
            if (index >= _list.Count)
            {
                gameObj.SetActive(false);
                Debugger.Log("超出索引：Index:" + index + " " + _list.Count);
                return;
            }
            Transform tra = gameObj.transform;
            if (tra == null) { return; }
            HotfixItem item = tra.GetComponent<HotfixItem>();
            // Rows are recycled, so the hosted item is created only on a row's first render and
            // reused afterwards.
            if (item == null)
            {
                item = tra.AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(GuildWarNewActionDetailItem).Name);
            }
            GuildWarNewActionDetailItem dataItem = item.panel as GuildWarNewActionDetailItem;
            GuildWarNewUserInfo info = _list[index];
            dataItem.Init(info);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            RefreshUI();
        }
        private void RefreshUI()
        {
            // FindAll builds a new list, and robot ids are removed before the count is given to
            // the helper.
            _list = GuildWarNewManager.signInUsers.FindAll(p =>
            {
                return !ProjectSetting.IsRobot(p.userInfo.userId);

            });
            // The scroll is reset before the refresh so the list starts from its top with the new
            // count.
            _helper.ResetScroll();
            _helper.Refresh(_list.Count, false);
        }

        public override void OnClose(GameObject button = null)
        {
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
    }
}
