/*
 * Fills one rank page with three parts: a fixed row of top-rank slots found under TopRank, a
 * vertically recycled scroll list for the remaining entries, and an own-player row under MyInfo.
 * Awake must run first, because it attaches the hotfix components, caches the slot panels in
 * topList and configures the scroll view with the grid's cell size. Refresh stores the rank type
 * and server id in fields, which the later steps read instead of parameters. SV1 then splits the
 * incoming list so that the first topList.Count entries go to the slots and the rest go to the
 * scroll view. Each scroll row is a dictionary holding RankInfo, ServerId and the displayed Rank.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Guild;
using Dalnoro.App.Rank;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Enums;


namespace Dalnoro.Module
{
    class RankSystemRankSubGroup4 : RankSystemRankSubGroupBase
    {
        /// <summary>
        /// Must be assigned before Awake, because ConfigScrollView receives it as the row template.
        /// </summary>
        public GameObject prefab;
        private HotfixCurrencyLoopScrollView sv1;

        private GameObject topRank;
        private GameObject myinfoRoot;

        private RankSystemRankSubItem4 myItem;

        private uint rankType;
        private uint curServerid;
        
        public override void Awake(Transform target)
        {
            this.transform = target;
            this.gameObject = target.gameObject;

            // main content  进度排行
            sv1 = target.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            var grid = sv1.transform.Find("Grid").GetComponent<UIGrid>();
            sv1.GetComponent<UIPanel>().addOrder = 2;
            sv1.ConfigScrollView(prefab, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight);

            // top rank
            topRank = transform.Find("TopRank").gameObject;
            var topRankScroll = topRank.transform;
            // One slot is created per child of TopRank, so the hierarchy decides how many top
            // entries are shown, and SV1 splits the list by topList.Count.
            for (var i = 0; i < topRankScroll.childCount; i++)
            {
                var hotfixCurrencyLoopBaseItem = topRankScroll.GetChild(i).AddComponent<HotfixItem>();
                hotfixCurrencyLoopBaseItem.hotfixName = typeof(RankSystemRankSubTopRankItem4).Name;
                hotfixCurrencyLoopBaseItem.InitAwake();
                var item = hotfixCurrencyLoopBaseItem.panel as RankSystemRankSubTopRankItem4;
                // topList keeps child order, so child 0 receives the first rank entry.
                topList.Add(item);
            }

            // my info
            myinfoRoot = transform.Find("MyInfo").gameObject;
            var myInfoItem = transform.Find("MyInfo/TeamRankItem").AddComponent<HotfixCurrencyLoopBaseItem>();
            myInfoItem.InitWithHotfixName(typeof(RankSystemRankSubItem4).Name);
            myItem = myInfoItem.panel as RankSystemRankSubItem4;
        }

        /// <summary>
        /// The values are kept in fields because RefreshTopList and RefreshSV read curServerid, and
        /// RefreshMyInfo reads rankType.
        /// </summary>
        public override void Refresh(uint ranktype, uint serverid, RankInfoList<RankInfo> rankInfo)
        {
            this.rankType = ranktype;
            this.curServerid = serverid;

            SV1(rankInfo);
        }

        void SV1(RankInfoList<RankInfo> rankInfo)
        {
            // A null wrapper or a null list returns without touching the slots or the scroll view,
            // so whatever they showed before stays on screen.
            if (rankInfo == null || rankInfo.list == null)
            {
                return;
            }

            // Example: with 3 slots and 10 entries, entries 0 to 2 fill the slots and the
            // remaining 7 go to the scroll view; with 2 entries, topCount is 2 and the rest range
            // is empty.
            var topCount = Math.Min(topList.Count, rankInfo.list.Count);
            var top = rankInfo.list.GetRange(0, topCount);
            RefreshTopList(top);

            var restRanks = rankInfo.list.GetRange(topCount, rankInfo.list.Count - topCount);
            RefreshSV(rankType, restRanks, sv1);
        }

        private List<RankSystemRankSubTopRankItem4> topList = new List<RankSystemRankSubTopRankItem4>();
        private void RefreshTopList(List<RankInfo> top)
        {
            if (top != null)
            {
                // Every slot is initialised. Slots beyond the available entries get a null entry
                // and server id 0 instead of being skipped.
                for (int i = 0; i < topList.Count; ++i)
                {
                    if (i < top.Count)
                    {
                        topList[i].Init(top[i], curServerid);
                    }
                    else
                    {
                        topList[i].Init(null, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one info object per remaining entry and passes the whole list to the scroll view
        /// in one call. A null or empty list calls Init(null).
        /// </summary>
        private void RefreshSV(uint rankType, List<RankInfo> list, HotfixCurrencyLoopScrollView sv)
        {
            if (list != null && list.Count > 0)
            {
                List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
                // realRankList is indexed with the same i as list, so it must be computed from
                // this exact list.
                List<uint> realRankList = RankSystemHelper.RankSpecialProcessing(list);
                bool isRankNeedSpecialProcessing = RankSystemHelper.IsRankNeedSpecialProcessing(rankType);
                for (int i = 0; i < list.Count; i++)
                {
                    var info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["RankInfo"] = list[i];
                    info.hotfixExtendedDict["ServerId"] = curServerid;
                    // GrowUpFund is checked before special processing and caps the shown rank:
                    // rank 4 stays 4, while rank 12 becomes 9.
                    if (rankType == (uint) RankType.RankTypeGrowUpFund)
                    {
                        info.hotfixExtendedDict["Rank"] = (uint) (list[i].rank < 9 ? list[i].rank : 9);
                    }
                    else if (isRankNeedSpecialProcessing)
                    {
                        info.hotfixExtendedDict["Rank"] = realRankList[i];
                    }
                    else
                    {
                        info.hotfixExtendedDict["Rank"] = list[i].rank;
                    }
                    infos.Add(info);
                }
                sv.Init(infos);
            }
            else
            {
                sv.Init(null);
            }
        }

        /// <summary>
        /// Returns early when MyInfo is inactive. For GrowUpFund and ZhifuZhanli the player is
        /// searched in the whole list; otherwise only looplist is searched, and index keeps the
        /// match position so the processed rank can be read from realRankList.
        /// </summary>
        private void RefreshMyInfo(RankInfoList<RankInfo> rankInfo, List<RankInfo> looplist)
        {
            if (!myinfoRoot.activeSelf)
                return;
            RankInfo curnum = null;
            int index = 0;
            if (rankType == (uint)RankType.RankTypeGrowUpFund ||
                rankType == (uint)RankType.RankTypeZhifuZhanli)
            {
                curnum = rankInfo.list.Find(a => a.userId == UserManager.roleId);
            }
            else
            {
                for (; index < looplist.Count; ++index)
                {
                    if (looplist[index].userId == UserManager.roleId)
                    {
                        curnum = looplist[index];
                        break;
                    }
                }
            }

            List<uint> realRankList = RankSystemHelper.RankSpecialProcessing(looplist);
            bool isRankNeedSpecialProcessing = RankSystemHelper.IsRankNeedSpecialProcessing(rankType);

            uint rank = 0;
            // When the player has no entry, a row is built from UserManager data, the current
            // guild name (empty without a guild) and the wrapper's own score and rank.
            if (curnum == null)
            {
                curnum = new RankInfo();
                curnum.userId = UserManager.roleId;
                curnum.headBorder = UserManager.HeadBorderId;
                curnum.headPath = UserManager.headPath;
                curnum.headImgId = UserManager.HeadImgId;
                curnum.name = UserManager.nickname;
                curnum.str1 = GuildManager.currentGuildInfo == null ? string.Empty : GuildManager.currentGuildInfo.name;
                curnum.score = rankInfo.score;
                curnum.rank = rankInfo.rank;
                curnum.type = (RankType)rankType;
                rank = curnum.rank;
            }
            else
            {
                if (rankType == (uint)RankType.RankTypeGrowUpFund)
                {
                    rank = (uint) (curnum.rank < 9 ? curnum.rank : 9);
                }
                else if (isRankNeedSpecialProcessing)
                {
                    rank = realRankList[index];
                }
                else
                {
                    rank = curnum.rank;
                }
            }

            var myInfo = new HotfixCurrencyLoopBaseInfo();
            myInfo.hotfixExtendedDict = new Dictionary<string, object>();
            myInfo.hotfixExtendedDict["RankInfo"] = curnum;
            myInfo.hotfixExtendedDict["Rank"] = rank;
            // Scroll rows carry curServerid, but this row always carries the player's own server
            // id.
            myInfo.hotfixExtendedDict["ServerId"] = UserManager.serverId;

            myItem.Init(myInfo);
            myItem.RefreshUI();
        }

    }
}
