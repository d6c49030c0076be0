/*
 * Builds a ranking panel from a server rank list: the first entries fill fixed top-rank slots, the
 * rest fill a recycling vertical scroll list, and a separate row shows the current player's own
 * entry. Awake must run before Refresh, because it attaches the scroll view, the top slots and the
 * player's row that every later step writes to. Refresh stores the rank type and server id in
 * fields that the helper methods read, sets whether the player's row is visible, and then SV1
 * splits the list and hands each part to its refresher. The rank shown for each entry is capped at
 * 9 for REVENGE_TRIAL, taken from RankSystemHelper for types that need special processing, and
 * otherwise used as the server sent it.
 */
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Rank;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.User;
using Dalnoro.App.Guild;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    class RankSystemRankSubGroup1 : RankSystemRankSubGroupBase
    {
        public GameObject prefab;
        GameObject topRank;
        /// <summary>
        /// One entry per child of the TopRank object, in child order, so the number of children
        /// sets how many leading entries are pulled out of the list.
        /// </summary>
        System.Collections.Generic.List<RankSystemRankSubTopRankItem> topList = new System.Collections.Generic.List<RankSystemRankSubTopRankItem>();
        HotfixCurrencyLoopScrollView sv1;
        GameObject myinfoRoot;
        UILabel likeNum;
        RankSystemRankSubItem myItem;
        /// <summary>
        /// Both fields are written by Refresh and read later by RefreshSV, RefreshTopList and
        /// RefreshMyInfo, so Refresh must set them before SV1 runs.
        /// </summary>
        uint rankType;
        uint curServerid;

        public override void Awake(Transform target)
        {
            transform = target;
            gameObject = target.gameObject;

            //ScrollView1
            sv1= transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            UIGrid grid = sv1.transform.Find("Grid").GetComponent<UIGrid>();
            // The loop scroll view is laid out vertically, with each cell sized to match the Grid
            // child's cell size.
            sv1.GetComponent<UIPanel>().addOrder = 2;
            sv1.ConfigScrollView(prefab, ArrangeDirection.VERTICAL, grid.cellWidth, grid.cellHeight, 0, 1);

            topRank = transform.Find("TopRank").gameObject;
            Transform tg = topRank.transform;
            for (int i =0;i< tg.childCount;i++)
            {
                // InitAwake must run before panel is read, because the cast below expects panel to
                // hold a RankSystemRankSubTopRankItem.
                HotfixItem bitem = tg.GetChild(i).AddComponent<HotfixItem>();
                bitem.hotfixName = typeof(RankSystemRankSubTopRankItem).Name;
                bitem.InitAwake();
                RankSystemRankSubTopRankItem item = (RankSystemRankSubTopRankItem)bitem.panel;
                topList.Add(item);
            }

            myinfoRoot = transform.Find("MyInfo").gameObject;
            likeNum = transform.Find("MyInfo/Like/LikeNumLabel").GetComponent<UILabel>();

            // The player's row uses the same item type as the scroll list rows, so it is drawn the
            // same way and takes the same dictionary keys.
            HotfixCurrencyLoopBaseItem myinfobitem = transform.Find("MyInfo/TopArenaItem").AddComponent<HotfixCurrencyLoopBaseItem>();
            myinfobitem.InitWithHotfixName(typeof(RankSystemRankSubItem).Name);
            myItem = (RankSystemRankSubItem)myinfobitem.panel;
        }

        public override void Refresh(uint ranktype, uint serverid, RankInfoList<RankInfo> rankInfo)
        {
            rankType = ranktype;
            curServerid = serverid;
            //复仇模式和跨服竞技场不显示我的信息，只有自己服务器的才显示,现在自己服的数据只有发给自己，显示本服的话服务器走一下和跨服的同一个接口
            if (rankType == (int)RankType.TOP_ARENA || rankType == (int)RankType.REVENGE_TRIAL)
            {
                // For these two types the player's row appears only when serverid is 0 or the
                // player's own server. For example, a TOP_ARENA list from another server hides the
                // row, and RefreshMyInfo then returns early. All other types always show it.
                if(curServerid == 0|| curServerid == UserManager.serverId)
                {
                    myinfoRoot.SetActive(true);
                }
                else
                {
                    myinfoRoot.SetActive(false);
                }
            }    
            else
            {
                myinfoRoot.SetActive(true);
            }
            // This runs after SetActive because RefreshMyInfo checks activeSelf to decide whether
            // to fill the row.
            SV1(rankInfo);
        }

        void SV1(RankInfoList<RankInfo> rankInfo)
        {
            // A null list returns without touching any widget, so the slots and list keep what
            // they showed before.
            if (rankInfo == null || rankInfo.list == null)
            {
                return;
            }

            // Split example: with 3 slots and 10 entries, count is 3, so entries 0–2 go to the
            // slots and entries 3–9 go to the loop list. With 2 entries, count is 2, the loop list
            // is empty and the third slot is cleared.
            int count =System.Math.Min(topList.Count,rankInfo.list.Count);
            List<RankInfo> top = rankInfo.list.GetRange(0, count);
            RefreshTopList(top);
            List<RankInfo> loop = rankInfo.list.GetRange(count, rankInfo.list.Count - count);
            RefreshSV(rankType, loop, sv1);
            RefreshMyInfo(rankInfo,loop);
        }

        void RefreshTopList(List<RankInfo> top)
        {
            if (top != null)
            {
                for (int i = 0; i < topList.Count; i++)
                {
                    if (i < top.Count)
                    {
                        topList[i].Init(top[i],curServerid);
                    }
                    else
                    {
                        // Slots with no matching entry are reset with a null entry and server 0.
                        topList[i].Init(null,0);
                    }
                }
            }
        }

        void RefreshSV(uint rankType, List<RankInfo> list, HotfixCurrencyLoopScrollView sv)
        {
            // A null or empty list is passed on as Init(null).
            if (list != null && list.Count!=0)
            {
                List<HotfixCurrencyLoopBaseInfo> listdata = new List<HotfixCurrencyLoopBaseInfo>();

                // normalRank runs parallel to list by index and is read only when the type needs
                // special processing.
                List<uint> normalRank = RankSystemHelper.RankSpecialProcessing(list);
                bool isNeedSpecialProcessing = RankSystemHelper.IsRankNeedSpecialProcessing(rankType);

                for (int i = 0; i < list.Count; i++)
                {
                    var _info = new HotfixCurrencyLoopBaseInfo();
                    _info.hotfixExtendedDict = new Dictionary<string, object>();
                    _info.hotfixExtendedDict["RankInfo"] = list[i];
                    // Rows carry the server being viewed, while the player's own row carries
                    // UserManager.serverId.
                    _info.hotfixExtendedDict["ServerId"] = curServerid;
                    //复仇模式
                    if(rankType==(uint)RankType.REVENGE_TRIAL)
                    {
                        // Example: a rank of 4 stays 4, and a rank of 15 is shown as 9.
                        _info.hotfixExtendedDict["Rank"] = (uint)(list[i].rank < 9 ? list[i].rank : 9);
                    }
                    else if(isNeedSpecialProcessing)
                    {
                        _info.hotfixExtendedDict["Rank"] = normalRank[i];
                    }
                    else
                    {
                        _info.hotfixExtendedDict["Rank"] = list[i].rank;
                    }
                   
                    listdata.Add(_info);
                }

                sv.Init(listdata);
            }
            else
            {
                sv.Init(null);
            }
        }

        void RefreshMyInfo(RankInfoList<RankInfo> rankInfo, List<RankInfo> looplist)
        {
            if (!myinfoRoot.activeSelf)
                return;;
            // The first search covers the whole list, top entries included, so a player who sits
            // in a top slot is still found here.
            RankInfo myinfo = rankInfo.list.Find((RankInfo a) => {
                    return a.userId == UserManager.roleId;
                });
            likeNum.text = RankSystemManager.GetLikeCount().ToString();
            
            int fd = 0;
            int curindex = -1;
            // Searching the loop list overrides that result and records the player's index for
            // normalRank. A player found only among the top entries leaves curindex at -1.
            for (; fd < looplist.Count; fd++)
            {
                if (looplist[fd].userId == UserManager.roleId)
                {
                    myinfo = looplist[fd];
                    curindex = fd;
                    break;
                }
            }

            List<uint> normalRank = RankSystemHelper.RankSpecialProcessing(looplist);
            bool isNeedSpecialProcessing = RankSystemHelper.IsRankNeedSpecialProcessing(rankType);

            uint realRank = 0;
            // If the player is in neither list, a placeholder is built from UserManager and the
            // guild, and the list's own score and rank are used as the player's.
            if (myinfo == null)
            {
                myinfo = new RankInfo();
                myinfo.userId = UserManager.roleId;
                myinfo.headBorder = UserManager.HeadBorderId;
                myinfo.headPath = UserManager.headPath;
                myinfo.headImgId = UserManager.HeadImgId;
                myinfo.name = UserManager.nickname;
                //这里要注意一下名稱枚舉
                myinfo.str1 = GuildManager.currentGuildInfo == null ? string.Empty : GuildManager.currentGuildInfo.name;
                myinfo.score = rankInfo.score;
                myinfo.rank = rankInfo.rank;
                myinfo.type = (RankType)rankType;
                realRank =myinfo.rank;
            }
            //复仇模式
            else if (rankType == (uint)RankType.REVENGE_TRIAL)
            {
                realRank = (uint)(myinfo.rank < 9 ? myinfo.rank : 9);
            }
            else if (isNeedSpecialProcessing)
            {
                // When curindex is -1, because the player is in a top slot or absent, the raw rank
                // is used instead of normalRank.
                if (curindex >= 0 && curindex < normalRank.Count && normalRank.Count > 0)
                {
                    realRank = normalRank[curindex];
                }
                else
                {
                    realRank = myinfo.rank;
                }
            }
            else
            {
                realRank = myinfo.rank;
            }
            HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
            info.hotfixExtendedDict = new Dictionary<string, object>();
            info.hotfixExtendedDict["RankInfo"] = myinfo;
            info.hotfixExtendedDict["Rank"] = realRank;
            info.hotfixExtendedDict["ServerId"] = UserManager.serverId;
            // Init stores the data and RefreshUI redraws the row; both are needed to update it.
            myItem.Init(info);
            myItem.RefreshUI();            
        }
    }
}
