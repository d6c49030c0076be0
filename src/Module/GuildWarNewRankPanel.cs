/*
 * Shows the guild-war ranking, with the first three guilds in fixed slots, every later guild in a
 * recycling scroll list, and a separate row for the player's own guild. Awake must run first,
 * because it wires the three top slots, the own-guild row and the scroll view. Init either draws
 * rank data that is already cached or asks RankManager for it. While the panel is enabled, a
 * rank-list response comes back through RankManager_OnRankListBack. That handler re-reads the
 * cache and calls Init(RankInfoList), which builds one row descriptor per entry and spreads the
 * rows over the slots, the list and the own-guild row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewRankPanel : IGameHotFixPanelInterface
    {

        /// <summary>
        /// Holds only the entries after the third one; the first three go to the fixed slots in
        /// _items.
        /// </summary>
        private HotfixCurrencyLoopScrollView sv;

        /// <summary>
        /// The fixed top-three slots, added in order RankItem1, RankItem2, RankItem3, so index 0
        /// shows the first entry.
        /// </summary>
        private List<GuildWarNewRankItem> _items = new List<GuildWarNewRankItem>();

        /// <summary>
        /// Row for the player's own guild, which is shown even when that guild is not in the
        /// received list.
        /// </summary>
        private GuildWarNewRankItem _myItem;
        public override void Awake()
        {
            _myItem = transform.Find("GuildWarSubPanel/MyInfo/TopArenaItem").AddComponent<HotfixCurrencyLoopBaseItem>().InitWithHotfixName(typeof(GuildWarNewRankItem).Name).panel as GuildWarNewRankItem;

            for (int i = 1; i <= 3; i++)
            {
                // Each slot's Root object gets a loop item bound to the GuildWarNewRankItem hotfix
                // type, so it takes the same row descriptor as the scroll-list cells.
                _items.Add(transform.Find("GuildWarSubPanel/TopRank/RankItem" + i + "/Root").AddComponent<HotfixCurrencyLoopBaseItem>().InitWithHotfixName(typeof(GuildWarNewRankItem).Name).panel as GuildWarNewRankItem);
            }


            var prefabMount = transform.GetComponent<PrefabMount>();

            sv = transform.Find("GuildWarSubPanel/Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();

            var uiGrid = sv.transform.Find("Grid").GetComponent<UIGrid>();

            

            sv.GetComponent<UIPanel>().addOrder = 3;

            

            // Cell size comes from the scene's UIGrid; a maxPerLine of 0 is turned into a single
            // column, because the loop view needs at least one cell per line.
            sv.ConfigScrollView(prefabMount.GetGameObject("GuildWarNewRankItem"), ArrangeDirection.vertical, uiGrid.cellWidth, uiGrid.cellHeight, 0, uiGrid.maxPerLine == 0 ? 1 : uiGrid.maxPerLine, true);
        }

      

       

        /// <summary>
        /// If no cached list exists yet, only a request is sent here; drawing happens later, when
        /// OnRankListBack fires and RankManager_OnRankListBack calls RefreshRankInfo.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            if (RankManager.HasRankListData(RankType.GuildWerRank))
            {
                RefreshRankInfo();
            }
            else
            {
                RankManager.RequestRankList(RankType.GuildWerRank);
            }
        }

        private void RefreshRankInfo()
        {
            var info = RankManager.GetRankList<RankInfo>(RankType.GuildWerRank);

            Init(info);
        }

        /// <summary>
        /// Turns each entry into a descriptor whose dictionary holds the entry under "RankInfo" and
        /// a display rank under "Rank"; the row items read these two keys. Empty lists clear all
        /// three top slots and hide the scroll view.
        /// </summary>
        public void Init(RankInfoList<RankInfo> rankInfo)
        {

            var rankType = RankType.GuildWerRank;

            RankInfo my = null;
            uint myRank = 0;
            var baseInfos = new List<HotfixCurrencyLoopBaseInfo>();

            // Called on the list before any descriptor is built, so every row, the top slots and
            // the own-guild match all work from the list as it stands after this call.
            RankSystemHelper.RankSpecialProcessing(rankInfo.list);
               
            var isSpecialRank = RankSystemHelper.IsRankNeedSpecialProcessing(rankType);
            for (int i = 0; i < rankInfo.list.Count; i++)
            {
                var item = rankInfo.list[i];

                var baseInfo = new HotfixCurrencyLoopBaseInfo();
                baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                baseInfo.hotfixExtendedDict["RankInfo"] = item;

                if (rankType == RankType.PlayerPVP)
                {
                    baseInfo.hotfixExtendedDict["Rank"] = (uint)(rankInfo.list[i].rank >= 9 ? 9 : rankInfo.list[i].rank);

                    
                }
                else if (isSpecialRank)
                {
                    baseInfo.hotfixExtendedDict["Rank"] = item;
                }
                else
                {
                    baseInfo.hotfixExtendedDict["Rank"] = item.rank;
                }
                

                // The own guild is found by comparing each entry's userId with the current guild's
                // id; with no guild, nothing matches and myRank stays 0.
                if (GuildManager.currentGuildInfo != null && item.userId == GuildManager.currentGuildInfo.id)
                {
                    my = item;
                    // Unboxes whatever was stored under "Rank" into a uint, so the own-guild row
                    // shows the same rank value as that guild's row in the list.
                    myRank = (uint)baseInfo.hotfixExtendedDict["Rank"];
                }

                baseInfos.Add(baseInfo);
            }

            // Slots past the end of the list are cleared. For example, with two entries, slots 0
            // and 1 are filled and slot 2 is cleared.
            for (int i = 0; i < _items.Count; i++)
            {
                if (i < baseInfos.Count)
                {
                    _items[i].Init(baseInfos[i]);
                    _items[i].RefreshUI();
                }
                else
                {
                    _items[i].Clear();
                }
            }

            if (baseInfos.Count > 3)
            {
                sv.gameObject.SetActive(true);

                // Skips the three entries already shown on top. For example, 10 entries give
                // GetRange(3, 7), so the list shows entries 4 to 10; this works because there is
                // exactly one descriptor per list entry.
                sv.Init(baseInfos.GetRange(3, rankInfo.list.Count - 3));
            }
            else
            {
                sv.gameObject.SetActive(false);
            }
            


            if (my == null && GuildManager.currentGuildInfo != null)
            {
                my = new RankInfo();
                my.userId = GuildManager.currentGuildInfo.id;
                my.name = GuildManager.currentGuildInfo.name;
                my.rank = 0;
                my.headImgId = GuildManager.currentGuildInfo.guildIcon;
                my.level = GuildManager.currentGuildInfo.level;
                // Score and count are filled only when a fight status exists; otherwise they keep
                // the RankInfo defaults.
                if (GuildWarNewManager.myFightStatus != null)
                {
                    my.score = GuildWarNewManager.myFightStatus.attackScore;
                    my.param1 = GuildWarNewManager.myFightStatus.num;
                }

                string leaderserverid;
                // The server id is read from the guild's passHotData under "LeaderServerId"; if
                // that key is absent, serverId is left unset.
                if(GuildManager.currentGuildInfo.passHotData.TryGetValue("LeaderServerId",out leaderserverid))
                {
                    my.serverId = leaderserverid.ToUInt32();
                }
            }
            

            if (my != null)
            {
                _myItem.gameObject.SetActive(true);
                var baseInfo = new HotfixCurrencyLoopBaseInfo();
                baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                baseInfo.hotfixExtendedDict["RankInfo"] = my;
                baseInfo.hotfixExtendedDict["Rank"] = myRank;

                _myItem.Init(baseInfo);
                _myItem.RefreshUI();
            }
            else
            {
                _myItem.gameObject.SetActive(false);
            }
            

        }

        public override void OnClose(GameObject button = null)
        {
            
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            // The response handler is attached only while the panel is enabled, so responses that
            // arrive while it is hidden do not redraw it.
            RankManager.OnRankListBack -= RankManager_OnRankListBack;
        }

        public override void OnEnable()
        {
            RankManager.OnRankListBack += RankManager_OnRankListBack;
        }

        /// <summary>
        /// The rank type of the response is ignored, so any rank-list response causes a redraw from
        /// the guild-war cache.
        /// </summary>
        private void RankManager_OnRankListBack(RankType obj)
        {
            RefreshRankInfo();
        }

        public override void Start()
        {
        }

        
    }
}
