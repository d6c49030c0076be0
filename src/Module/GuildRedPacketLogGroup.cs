/*
 * Shows the guild red-packet log in a one-column scroll view. If the handler holds no log yet,
 * Init asks the server for it and exits. The list is then built by OnLogBack when the handler
 * raises OnLogListBack, which is subscribed only while the group is enabled. InitSv must run
 * before Init.
 */
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildRedPacketLogGroup : IGameHotFixItemInterface
    {
        public GameObject GuildRedPacketLogItem;
        private UILabel _noLabel;
        private HotfixCurrencyLoopScrollView _logSv;

        public override void Awake()
        {
            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();
        }

        public void InitSv()
        {
            _logSv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            GuildRedPacketLogItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(GuildRedPacketLogItem).Name;

            UIGrid targetGrid = _logSv.transform.Find("Grid").GetComponent<UIGrid>();
            if (targetGrid != null)
            {
                // One row per line is used even when a grid is found, whatever the grid's
                // maxPerLine setting.
                _logSv.ConfigScrollView(GuildRedPacketLogItem, ArrangeDirection.Vertical, targetGrid.cellWidth, targetGrid.cellHeight, 0, 1, false);
            }
            else
            {
                // Fallback cell size of 100x75 is used when the Grid has no UIGrid.
                _logSv.ConfigScrollView(GuildRedPacketLogItem, ArrangeDirection.Vertical, 100f, 75f, 0, 1, false);
            }

            _logSv.immediatelyNum = 10;
            _logSv.isImmediately = true;
        }

        public void Init()
        {
            if (!HotfixGuildManager.redPackeHandler.IsLog())
            {
                // The empty label stays hidden while the request is pending, so "no records" does
                // not flash before the reply arrives.
                _noLabel.gameObject.SetActive(false);
                HotfixGuildManager.redPackeHandler.ReqGetLogList();
                return;
            }

            RefreshList();
        }

        private void RefreshList()
        {
            List<GuildRedPackeLog> listInfo = HotfixGuildManager.redPackeHandler.logList;
            List<HotfixCurrencyLoopBaseInfo> infoList = new List<HotfixCurrencyLoopBaseInfo>();
            // Log entries are shown in the handler's order, with no filtering or sorting.
            for (int i = 0; i < listInfo.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = listInfo[i];
                infoList.Add(info);
            }
            _logSv.Init(infoList);
            _noLabel.gameObject.SetActive(infoList.Count <= 0);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            HotfixGuildManager.redPackeHandler.OnLogListBack -= OnLogBack;
        }

        public override void OnEnable()
        {
            HotfixGuildManager.redPackeHandler.OnLogListBack += OnLogBack;
        }

        private void OnLogBack()
        {
            RefreshList();
        }

        public override void Start()
        {
        }
    }
}
