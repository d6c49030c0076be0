/*
 * Shows two Immortal Array score leaderboards side by side, for the LEFT and RIGHT rank types,
 * each with its own loop scroll view and a label for the player's own rank. Init uses
 * ImmortalArrayManager.data.joinState to mark which side the player joined, then draws each board
 * from RankManager's cached data or requests it. Replies come back through
 * RankManager.OnRankListBack, which this panel listens to only between OnEnable and OnDisable, and
 * OnRankListback redraws only the side whose rank type arrived. Both boards share the
 * ImmortalArrayScoreRankItem prefab, whose cells read the "rankInfo" key that RefreshList writes.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ImmortalArrayScoreRankPanel : IGameHotFixPanelInterface
    {
        private HotfixCurrencyLoopScrollView _rankSv;
        private HotfixCurrencyLoopScrollView _rankSv2;
        private UILabel rankLabel1;
        private UILabel rankLabel2;
        private GameObject rankItemPerfab;
        private Transform select1;
        private Transform select2;
        public override void Awake()
        {
            maskClickClose = false;
            rankItemPerfab = transform.GetComponent<PrefabMount>().GetGameObject("ImmortalArrayScoreRankItem");
            _rankSv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            var rankGrid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _rankSv.ConfigScrollView(rankItemPerfab, ArrangeDirection.HORIZONTAL, rankGrid.cellWidth,
                rankGrid.cellHeight, autoSiblingIndex: true);
            
            _rankSv2 = transform.Find("Scroll View2").AddComponent<HotfixCurrencyLoopScrollView>();
            var rankGrid2 = transform.Find("Scroll View2/Grid").GetComponent<UIGrid>();
            _rankSv2.ConfigScrollView(rankItemPerfab, ArrangeDirection.HORIZONTAL, rankGrid2.cellWidth,
                rankGrid2.cellHeight, autoSiblingIndex: true);

            rankLabel1 = transform.Find("rankLabel1").GetComponent<UILabel>();
            rankLabel2 = transform.Find("rankLabel2").GetComponent<UILabel>();

            select1 = transform.Find("select1");
            select2 = transform.Find("select2");
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // joinState 1 shows the left selection mark and rank label, 2 shows the right ones,
            // and any other value hides all four. RefreshSelfRank still writes a hidden label.
            if (ImmortalArrayManager.data.joinState == 1)
            {
                select1.gameObject.SetActive(true);
                select2.gameObject.SetActive(false);
                
                rankLabel1.gameObject.SetActive(true);
                rankLabel2.gameObject.SetActive(false);
            } else if (ImmortalArrayManager.data.joinState == 2)
            {
                select1.gameObject.SetActive(false);
                select2.gameObject.SetActive(true);
                
                rankLabel1.gameObject.SetActive(false);
                rankLabel2.gameObject.SetActive(true);
            }
            else
            {
                select1.gameObject.SetActive(false);
                select2.gameObject.SetActive(false);
                
                rankLabel1.gameObject.SetActive(false);
                rankLabel2.gameObject.SetActive(false);
            }
            
            // Cached data is drawn at once; otherwise a request is sent and the board stays as it
            // was until OnRankListback handles the reply.
            if (RankManager.HasRankListData(RankType.IMMORTAL_ARRAY_PRERATE_LEFT))
            {
                var rankList = RankManager.GetRankList<RankInfo>(RankType.IMMORTAL_ARRAY_PRERATE_LEFT);
                RefreshSelfRank(rankList, rankLabel1);
                RefreshList(rankList, _rankSv);
            }
            else
            {
                RankManager.RequestRankList(RankType.IMMORTAL_ARRAY_PRERATE_LEFT);
            }
            
            if (RankManager.HasRankListData(RankType.IMMORTAL_ARRAY_PRERATE_RIGHT))
            {
                var rankList = RankManager.GetRankList<RankInfo>(RankType.IMMORTAL_ARRAY_PRERATE_RIGHT);
                RefreshSelfRank(rankList, rankLabel2);
                RefreshList(rankList, _rankSv2);
            }
            else
            {
                RankManager.RequestRankList(RankType.IMMORTAL_ARRAY_PRERATE_RIGHT);
            }
        }

        private static void RefreshList(RankInfoList<RankInfo> rankList, HotfixCurrencyLoopScrollView sv)
        {
            var infos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < rankList.list.Count; i++)
            {
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["rankInfo"] = rankList.list[i];
                infos.Add(info);
            }
            sv.Init(infos,-1);
        }

        /// <summary>
        /// Finds the player's entry by comparing userId with UserManager.roleId and copies its rank
        /// into rankList.rank, which changes the list object RankManager handed out. If no entry
        /// matches, rankList.rank keeps the value it already had.
        /// </summary>
        private static void RefreshSelfRank(RankInfoList<RankInfo> rankList, UILabel selfRankLabel)
        {
            for (int i = 0; i < rankList.list.Count; i++)
            {
                if (rankList.list[i].userId==UserManager.roleId)
                {
                    rankList.rank = rankList.list[i].rank;
                }
            }

            // Rank 0 counts as unranked. An own entry at rank 7 gives the localized "我的排名:{0}"
            // text filled with 7, while 0 gives the localized "未上榜" text.
            if (rankList.rank!=0)
            {
                selfRankLabel.text = string.Format(LangDefined.GetText("我的排名:{0}"), rankList.rank);
            }
            else
            {
                selfRankLabel.text = LangDefined.GetText("未上榜");
            }
        }


        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable stops a disabled panel from
            // redrawing, so this panel does not handle a reply that arrives while it is disabled.
            RankManager.OnRankListBack += OnRankListback;
        }

        public override void OnDisable()
        {
            RankManager.OnRankListBack -= OnRankListback;

        }

        private void OnRankListback(RankType obj)
        {
            // Rank types other than the two boards are ignored.
            if (obj == RankType.IMMORTAL_ARRAY_PRERATE_LEFT)
            {
                var rankList = RankManager.GetRankList<RankInfo>(RankType.IMMORTAL_ARRAY_PRERATE_LEFT);
                RefreshSelfRank(rankList, rankLabel1);
                RefreshList(rankList, _rankSv);
            }else if (obj == RankType.IMMORTAL_ARRAY_PRERATE_RIGHT)
            {
                var rankList = RankManager.GetRankList<RankInfo>(RankType.IMMORTAL_ARRAY_PRERATE_RIGHT);
                RefreshSelfRank(rankList, rankLabel2);
                RefreshList(rankList, _rankSv2);
            }
        }
    }
}
