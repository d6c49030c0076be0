/*
 * Shows the guild's war log in a recycled scroll list. Init asks the manager for the current
 * guild's log at position -1. When OnLog arrives for pos -1, the list is taken from logList and
 * the wrap helper is reset and sized to it. OnRenderWrapContent then fills each visible row with a
 * log item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Guild;

namespace Dalnoro.Module
{
    public class GuildWarNewLogSubPanel : IGameHotFixItemInterface
    {
        UIWrapContent _wapContent;
        UIWrapContentHelper _helper;

        List<GuildWarNewLogInfo> _list;

        public override void Awake()
        {
            _wapContent = transform.Find("ScrollView/Grid").GetComponent<UIWrapContent>();
            // Culling is turned off, so rows are not disabled for being off screen; rows past the
            // end of the list are hidden in OnRenderWrapContent instead.
            _wapContent.cullContent = false;
            _helper = UIWrapContentHelper.Create(_wapContent);
            _helper.OnRenderEvent = OnRenderWrapContent;
        }

        /// <summary>
        /// Row indices rendered before any log list has arrived; each index is recorded once.
        /// </summary>
        List<int> tempIndex = new List<int>();

        private void OnRenderWrapContent(GameObject gameObj, int index, int code)
        {
            if (this._list == null)
            {
                if (tempIndex.IndexOf(index) == -1)
                {
                    tempIndex.Add(index);
                }
                return;
            }

            // Rows beyond the data are hidden and logged. For example, with 3 entries, indices 3
            // and up are turned off.
            if (index >= _list.Count)
            {
                gameObj.SetActive(false);
                Qingame.Utils.Debugger.Log("超出索引：Index:" + index + " " + _list.Count);
            }
            else
            {
                Transform itemTran = gameObj.transform;
                if (itemTran == null)
                {
                    return;
                }

                // A row gets its HotfixItem and log item on its first render only; later renders
                // reuse them.
                HotfixItem item = itemTran.GetComponent<HotfixItem>();
                if (item == null)
                {
                    item = itemTran.AddComponent<HotfixItem>();
                    item.InitWithHotfixName(typeof(GuildWarNewLogItem).Name);
                }
                GuildWarNewLogItem cell = item.panel as GuildWarNewLogItem;

                GuildWarNewLogInfo info = this._list[index];
                cell.Init(info);
            }
        }

        public override void OnDestory()
        {}

        public override void OnDisable()
        {
            GuildWarNewManager.OnLog -= OnLog;
        }

        public override void OnEnable()
        {
            GuildWarNewManager.OnLog += OnLog;
        }

        private void OnLog(uint guildId, int pos)
        {
            // Only the guild-wide log (pos -1), the one Init requests, replaces the list; logs for
            // other positions are ignored.
            if (pos == -1)
            {
                this._list = GuildWarNewManager.logList;
                _helper.ResetScroll();
                _helper.Refresh(_list.Count);
            }
        }

        public override void Start()
        {
            // The list starts out empty until the first log reply arrives.
            _helper.ResetScroll();
            _helper.Refresh(0);
        }

        public void Init()
        {
            GuildWarNewManager.RequestLog(GuildManager.currentGuildInfo.id, -1);
        }
    }
}
