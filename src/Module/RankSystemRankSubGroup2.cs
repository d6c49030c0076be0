/*
 * Builds a ranking panel in which the whole server list goes into one recycling vertical scroll
 * list, with a column title chosen by rank type and a row for the current player's own entry.
 * Awake attaches the scroll view, the title label and the player's row, so it must run before
 * Refresh. Refresh stores the rank type and server id in fields, sets whether the player's row is
 * visible, and then SV2 fills the title, the list and the player's row in that order. Each row's
 * rank is capped at 9 for REVENGE_TRIAL, taken from RankSystemHelper when the type needs special
 * processing, and otherwise shown as sent. Rows are marked NotLike whenever the inherited
 * canClickLike flag is false.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Rank;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.App.Guild;

namespace Dalnoro.Module
{
    class RankSystemRankSubGroup2 : RankSystemRankSubGroupBase
    {
        public GameObject prefab;
        HotfixCurrencyLoopScrollView sv1;
        GameObject titleRoot;
        UILabel scoreTitle;
        GameObject myinfoRoot;
        UILabel likeNum;
        RankSystemRankSubItem myItem;
        /// <summary>
        /// Both fields are set by Refresh and read by RefreshSV and RefreshMyInfo.
        /// </summary>
        uint rankType;
        uint curServerid;

        public override void Awake(Transform target)
        {
            transform = target;
            gameObject = target.gameObject;

            //ScrollView1
            sv1 = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            UIGrid grid = sv1.transform.Find("Grid").GetComponent<UIGrid>();
            sv1.GetComponent<UIPanel>().addOrder = 2;
            // The vertical loop list is sized from the Grid child's cell width and height.
            sv1.ConfigScrollView(prefab, ArrangeDirection.VERTICAL, grid.cellWidth, grid.cellHeight, 0, 1);

            titleRoot = transform.Find("Title").gameObject;
            scoreTitle = transform.Find("Title/ScoreLabel").GetComponent<UILabel>();

            myinfoRoot = transform.Find("MyInfo").gameObject;
            likeNum = transform.Find("MyInfo/Like/LikeNumLabel").GetComponent<UILabel>();
            // The player's row reuses the list's item type, so it reads the same RankInfo, Rank
            // and ServerId keys.
            HotfixCurrencyLoopBaseItem myinfobitem = transform.Find("MyInfo/TopArenaItem").AddComponent<HotfixCurrencyLoopBaseItem>();
            myinfobitem.InitWithHotfixName(typeof(RankSystemRankSubItem).Name);
            myItem = (RankSystemRankSubItem)myinfobitem.panel;
        }

        public override void Refresh(uint ranktype, uint serverid, RankInfoList<RankInfo> rankInfo)
        {
            rankType = ranktype;
            curServerid = serverid;
            //复仇模式和跨服竞技场不显示我的信息，只有自己服务器的才显示,现在自己服的数据只有发给自己，显示本服的话服务器走一下和跨服的同一个接口
            if (rankType == (int)RankType.TOP_ARENA || rankType==(int)RankType.REVENGE_TRIAL)
            {
                // For TOP_ARENA and REVENGE_TRIAL the row is shown only when serverid is 0 or the
                // player's own server. All other types show it.
                if(curServerid == 0 || curServerid == UserManager.serverId)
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
            // This follows SetActive because RefreshMyInfo returns early when the row is inactive.
            SV2(rankInfo);
        }

        void SV2(RankInfoList<RankInfo> rankInfo)
        {
            // The title is set before the null check, so it updates to match the rank type even
            // when no list arrives.
            scoreTitle.text = RankSystemHelper.TypeToTitleScoreName(rankType);
            if (rankInfo == null || rankInfo.list == null)
            {
                return;
            }
            // There are no top slots here, so the same full list feeds both the scroll view and
            // the player lookup.
            RefreshSV(rankType, rankInfo.list, sv1);
            RefreshMyInfo(rankInfo, rankInfo.list);
        }

        void RefreshSV(uint rankType, List<RankInfo> list, HotfixCurrencyLoopScrollView sv)
        {
            if (list != null&&list.Count!=0)
            {
                List<HotfixCurrencyLoopBaseInfo> listdata = new List<HotfixCurrencyLoopBaseInfo>();
                // normalRank matches list by index and is read only when isNeedSpecialProcessing
                // is true.
                List<uint> normalRank = RankSystemHelper.RankSpecialProcessing(list);
                bool isNeedSpecialProcessing = RankSystemHelper.IsRankNeedSpecialProcessing(rankType);

                for (int i = 0; i < list.Count; i++)
                {
                    var _info = new HotfixCurrencyLoopBaseInfo();
                    _info.hotfixExtendedDict = new Dictionary<string, object>();
                    _info.hotfixExtendedDict["RankInfo"] = list[i];
                    _info.hotfixExtendedDict["ServerId"] = curServerid;
                    //复仇模式
                    if (rankType==(uint)RankType.REVENGE_TRIAL)
                    {
                        // Example: rank 7 shows as 7, and rank 20 shows as 9.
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
                    // The NotLike key is added only when canClickLike is false, so rows for
                    // likeable lists do not have the key at all.
                    if (!canClickLike)
                    {
                        _info.hotfixExtendedDict["NotLike"] = 1;
                    }
                    listdata.Add(_info);
                }

                sv.Init(listdata);
            }
            else
            {
                // A null or empty list clears the scroll view through Init(null).
                sv.Init(null);
            }
        }

        void RefreshMyInfo(RankInfoList<RankInfo> rankInfo, List<RankInfo> looplist)
        {
            if (!myinfoRoot.activeSelf)
                return;
            RankInfo myinfo = null;

            likeNum.text = RankSystemManager.GetLikeCount().ToString();
            // In the scan branch below, fd ends at the player's index in looplist, and the
            // special-processing branch reads normalRank at that index.
            int fd = 0;
            //如果是跨服竞技场，myinfo用返回的，因为前20外的人的数据估计是空的
            if (rankType == (int)RankType.TOP_ARENA || rankType == (int)RankType.REVENGE_TRIAL)
            {
                myinfo = rankInfo.list.Find((RankInfo a) => {
                    return a.userId == UserManager.roleId;
                });
            }
            else
            {
                for (; fd < looplist.Count; fd++)
                {
                    if (looplist[fd].userId == UserManager.roleId)
                    {
                        myinfo = looplist[fd];
                        break;
                    }
                }
            }

            List<uint> normalRank = RankSystemHelper.RankSpecialProcessing(looplist);
            bool isNeedSpecialProcessing = RankSystemHelper.IsRankNeedSpecialProcessing(rankType);
            uint realRank = 0;
            // If the player was not found, a placeholder is filled from UserManager and the
            // current guild, and its score and rank come from the list-level fields. That rank is
            // shown as is.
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
                realRank = myinfo.rank;
            }
            //复仇模式
            else if (rankType == (uint)RankType.REVENGE_TRIAL)
            {
                realRank = (uint)(myinfo.rank < 9 ? myinfo.rank : 9);
            }
            else if (isNeedSpecialProcessing)
            {
                // normalRank is parallel to looplist, so fd picks the player's processed rank.
                realRank = normalRank[fd];
            }
            else
            {
                realRank = myinfo.rank;
            }
            HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
            info.hotfixExtendedDict = new Dictionary<string, object>();
            info.hotfixExtendedDict["RankInfo"] = myinfo;
            info.hotfixExtendedDict["Rank"] = realRank;
            // The player's row always carries the player's own server id, even when another
            // server's list is shown.
            info.hotfixExtendedDict["ServerId"] = UserManager.serverId;
            myItem.Init(info);
            myItem.RefreshUI();

        }
    }
}
