using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Rank;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// The score ranking inside ThroneNewRankSplitPanel and ThroneNewMultiFuncListPanel, one
    /// ThroneScoreRankItem per entry (the RankInfo under "info"). The list is the hot-fix rank
    /// list of rankType with exParm, for the area areaId (0: the player's own), and robots in it
    /// are shown from the robot config of the throne pos.
    /// </summary>
    public class ThroneScoreRankGroup : IGameHotFixItemInterface
    {
        public GameObject perfabItem;

        private HotfixCurrencyLoopScrollView _sv;

        private GameObject empty;

        private uint rankType;

        private int _exParm;

        private int _pos;

        private uint _serverId;

        public override void Awake()
        {
            _sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            Transform emptyTrans = transform.Find("empty");
            if (emptyTrans != null)
            {
                empty = emptyTrans.gameObject;
            }
        }

        /// <summary>
        /// Runs after perfabItem is set, since Awake already ran when the component was added.
        /// The cell size comes from the grid in the prefab.
        /// </summary>
        public void Awake2()
        {
            UIGrid grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _sv.ConfigScrollView(perfabItem, ArrangeDirection.TOP_TO_BOTTOM, grid.cellWidth, grid.cellHeight, 0, 1);
        }

        /// <summary>
        /// Shows the cached list, or asks for it and waits for OnRankListBack.
        /// </summary>
        public void Init(uint rankType, int exParm, int pos, int areaId)
        {
            this.rankType = rankType;
            _exParm = exParm;
            _pos = pos;
            _serverId = GetAreaServer(areaId);
            if (HotfixRankManager.HasRankListData((RankType)rankType, exParm, _serverId))
            {
                RefreshList();
            }
            else
            {
                SetEmpty(true);
                HotfixRankManager.RequestRankList((RankType)rankType, exParm, _serverId, true, true);
            }
        }

        /// <summary>
        /// The server whose ranking stands for the area: the first one the server list gives for
        /// it. 0 (no area, or an area without servers) asks for the player's own.
        /// </summary>
        private static uint GetAreaServer(int areaId)
        {
            if (areaId <= 0)
            {
                return 0;
            }
            foreach (Throne_ServerListInfo serverList in ThroneNewManager.curHandler.throne_ServerListInfos)
            {
                if (serverList.Area == (uint)areaId && serverList.infos.Count > 0)
                {
                    return serverList.infos[0].server;
                }
            }
            return 0;
        }

        private void RefreshList()
        {
            List<HotfixCurrencyLoopBaseInfo> datas = new List<HotfixCurrencyLoopBaseInfo>();
            HotfixRankList rankList = HotfixRankManager.GetList((RankType)rankType, _exParm, _serverId);
            RankInfoList<RankInfo> rankInfos = rankList != null ? rankList.info : null;
            if (rankInfos != null && rankInfos.list != null)
            {
                for (int i = 0; i < rankInfos.list.Count; i++)
                {
                    RankInfo rank = rankInfos.list[i];
                    ThroneNewSingleRankGroup.ApplyRobotConfig(rank, (uint)_pos);
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["info"] = rank;
                    datas.Add(info);
                }
            }
            _sv.Init(datas);
            SetEmpty(datas.Count == 0);
        }

        private void SetEmpty(bool isEmpty)
        {
            if (empty != null)
            {
                empty.SetActive(isEmpty);
            }
        }

        public override void OnEnable()
        {
            HotfixRankManager.OnRankListBack += OnRankListBack;
        }

        public override void OnDisable()
        {
            HotfixRankManager.OnRankListBack -= OnRankListBack;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        private void OnRankListBack(HotfixRankList obj)
        {
            // Only the reply for this type, parameter and server redraws the list.
            if ((uint)obj.info.Type == rankType && obj.exParm == _exParm && obj.serverId == _serverId)
            {
                RefreshList();
            }
        }
    }
}
