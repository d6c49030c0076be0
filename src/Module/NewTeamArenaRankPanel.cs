/*
 * Shows the team arena ranking list together with the player's own rank. Awake turns the mounted
 * RankItem prefab into a loop-list item hosting NewTeamArenaRankItem and sizes the scroll view
 * from the grid's cell width and height. Init uses cached ranking data when present and otherwise
 * requests it. Either way Refresh reads the list from RankManager, and the rank-list event,
 * subscribed only while the panel is enabled, runs it again when data for this rank type arrives.
 */
using Hotfix.src.ScriptAssets.Defined;
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Qingame.Sproto;
using Dalnoro.App.Rank;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Arena;

namespace Dalnoro.Module
{
    public class NewTeamArenaRankPanel : IGameHotFixPanelInterface
    {
        private GameObject _itemPrefab;

        private GameObject rankRoot;
        private GameObject noRank;
        private HotfixCurrencyLoopScrollView rankSV;

        private NewTeamArenaMyRankItem myRank;

        public override void Awake()
        {
            rankRoot = transform.Find("Rank").gameObject;
            noRank = transform.Find("NoRankLabel").gameObject;

            var prefabMount = transform.GetComponent<PrefabMount>();
            _itemPrefab = prefabMount.GetGameObject("RankItem");
            // Every cloned row gets this component with the hotfix name set, so the loop view
            // creates a NewTeamArenaRankItem for each row.
            _itemPrefab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = nameof(NewTeamArenaRankItem);

            rankSV = rankRoot.transform.Find("RankSV").AddComponent<HotfixCurrencyLoopScrollView>();
            var rankGrid = rankSV.transform.Find("Grid").GetComponent<UIGrid>();
            rankSV.ConfigScrollView(_itemPrefab, ArrangeDirection.Down, rankGrid.cellWidth, rankGrid.cellHeight, 0f, 1, false);

            myRank = transform.Find("MyRankItem").AddComponent<HotfixItem>().InitWithHotfixName(nameof(NewTeamArenaMyRankItem)).panel as NewTeamArenaMyRankItem;

            Dalnoro.App.UI.UIUtil.UpdatePanelOrder(rankSV.GetComponent<UIPanel>(), 1);

            maskClickClose = false;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            myRank.Init();

            if (RankManager.HasRankListData(RankType.MASTER_NEW_FRIEND_TEAM_ARENA))
            {
                Refresh();
            }
            else
            {
                // No refresh here; the list is filled once RankManager raises OnRankListBack for
                // this rank type, handled below.
                RankManager.RequestRankList(RankType.MASTER_NEW_FRIEND_TEAM_ARENA, true, true);
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnEnable()
        {


            RankManager.OnRankListBack += RankManager_OnRankListBack;
        }

        public override void OnDisable()
        {


            RankManager.OnRankListBack -= RankManager_OnRankListBack;
        }

        private void RankManager_OnRankListBack(RankType type)
        {
            // The event fires for every rank type, so responses for other rankings are ignored.
            if (type == RankType.MASTER_NEW_FRIEND_TEAM_ARENA)
            {
                Refresh();
            }
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        private void Refresh()
        {
            var infos = RankManager.GetRankList<RankInfo>(RankType.MASTER_NEW_FRIEND_TEAM_ARENA);

            // The no-rank label is shown for a missing response, a missing list or an empty list
            // alike.
            noRank.SetActive(infos == null || infos.list == null || infos.list.Count == 0);

            RefreshList(infos != null ? infos.list : null, rankSV);
        }

        /// <summary>
        /// Wraps each rank entry in a HotfixCurrencyLoopBaseInfo under the key "Info", the key
        /// NewTeamArenaRankItem.Init reads back; a null or empty list initialises the view with
        /// null instead.
        /// </summary>
        private void RefreshList<T>(List<T> infos, HotfixCurrencyLoopScrollView sv, int index = -1)
        {
            if (infos == null || infos.Count == 0)
            {
                sv.Init(null);

                return;
            }

            var count = 0;
            var loopInfos = new List<HotfixCurrencyLoopBaseInfo>();
            for (; count < infos.Count; count++)
            {
                var c = new HotfixCurrencyLoopBaseInfo();
                c.hotfixExtendedDict = new Dictionary<string, object>();
                c.hotfixExtendedDict["Info"] = infos[count];
                loopInfos.Add(c);
            }

            sv.Init(loopInfos);
        }
    }
}
