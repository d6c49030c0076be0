using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Rank;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// The ranking of one throne inside ThroneNewMatchPanel, as ThroneNewSingleRankPanel shows it:
    /// the hot-fix rank list of rankType for the throne pos, one ThroneSingleRankItem per entry,
    /// which reads the RankInfo under "info" and the throne under "pos".
    /// </summary>
    public class ThroneNewSingleRankGroup : IGameHotFixItemInterface
    {
        public GameObject perfabItem;

        private HotfixCurrencyLoopScrollView _sv;

        private GameObject empty;

        private uint rankType;

        private int _pos;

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
        /// Runs after perfabItem is set; the cell size comes from the grid in the prefab.
        /// </summary>
        public void InitSv()
        {
            UIGrid grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _sv.ConfigScrollView(perfabItem, ArrangeDirection.TOP_TO_BOTTOM, grid.cellWidth, grid.cellHeight);
        }

        /// <summary>
        /// Shows the cached list, or asks for it and waits for OnRankListBack.
        /// </summary>
        public void Init(uint rankType, int pos)
        {
            this.rankType = rankType;
            _pos = pos;
            if (HotfixRankManager.HasRankListData((RankType)rankType, pos))
            {
                RefreshList();
            }
            else
            {
                SetEmpty(true);
                HotfixRankManager.RequestRankList((RankType)rankType, pos, true);
            }
        }

        private void RefreshList()
        {
            List<HotfixCurrencyLoopBaseInfo> datas = new List<HotfixCurrencyLoopBaseInfo>();
            HotfixRankList rankList = HotfixRankManager.GetList((RankType)rankType, _pos);
            RankInfoList<RankInfo> rankInfos = rankList != null ? rankList.info : null;
            if (rankInfos != null && rankInfos.list != null)
            {
                for (int i = 0; i < rankInfos.list.Count; i++)
                {
                    RankInfo rank = rankInfos.list[i];
                    ApplyRobotConfig(rank, (uint)_pos);
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["info"] = rank;
                    info.hotfixExtendedDict["pos"] = _pos;
                    datas.Add(info);
                }
            }
            _sv.Init(datas);
            SetEmpty(datas.Count == 0);
        }

        // A robot's row takes its name, head, level and title from the throne robot config for that throne.
        internal static void ApplyRobotConfig(RankInfo rank, uint pos)
        {
            if (!ProjectSetting.IsRobot(rank.userId))
            {
                return;
            }
            ThroneRobotDefintion def = ThroneNewManager.curHandler.GetRobotInfo(pos, rank.userId);
            if (def != null)
            {
                rank.name = def.name;
                rank.headImgId = def.headImg;
                rank.headBorder = def.headBorder;
                rank.level = def.level;
                rank.titleId = ProjectDefined.GetInstance().titleId;
                rank.honorId = 0;
            }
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
            // Replies for another rank type or another throne leave this list alone.
            if ((uint)obj.info.Type == rankType && obj.exParm == _pos)
            {
                RefreshList();
            }
        }
    }
}
