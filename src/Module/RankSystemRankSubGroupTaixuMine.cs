/*
 * Shows a rank page with three top slots, a recycled scroll list for later entries, an own-player
 * row with a like count, and a pop-up detail panel for top entries. Awake wires everything once,
 * including each slot's detail callback and the click handler on the detail mask. Refresh closes
 * any open detail panel and decides whether the own-player row is visible. SV1 then splits the
 * list between the slots and the scroll view and builds the own-player row last. Clicking a top
 * slot places the detail panel under that slot and fills its four labels from a JSON array stored
 * in the entry's str1.
 */
using System;
using System.Collections;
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
    class RankSystemRankSubGroupTaixuMine : RankSystemRankSubGroupBase
    {
        /// <summary>
        /// Must be assigned before Awake, because ConfigScrollView receives it as the row template.
        /// </summary>
        public GameObject prefab;
        private HotfixCurrencyLoopScrollView sv1;

        private GameObject topRank;

        private GameObject myinfoRoot;
        private UILabel likeNum;

        private RankSystemRankSubItemTaixuMine myItem;

        private uint rankType;
        private uint curServerid;
        
        private UIPanel detailPanel;
        private GameObject detailPanelMask;
        private Transform detailPos;

        private UILabel getNumLabel;
        private UILabel escNumLabel;
        private UILabel saveNumLabel;
        private UILabel awardNumLabel;

        /// <summary>
        /// Set through SetExParm and used only as str1 of the synthesised own row; it stays null
        /// until SetExParm is called.
        /// </summary>
        private string str1Temp;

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
            // 3个
            for (var i = 0; i < 3; i++)
            {
                var hotfixCurrencyLoopBaseItem = topRankScroll.GetChild(i).AddComponent<HotfixItem>();
                hotfixCurrencyLoopBaseItem.hotfixName = typeof(RankSystemRankSubTopRankItemTaixuMine).Name;
                hotfixCurrencyLoopBaseItem.InitAwake();
                var item = hotfixCurrencyLoopBaseItem.panel as RankSystemRankSubTopRankItemTaixuMine;
                // The callback lets a slot open the shared detail panel for its own entry,
                // positioned at that slot.
                item.clickDetailCallback = OnClickTopItemDetail;
                topList.Add(item);
            }

            // my info
            myinfoRoot = transform.Find("MyInfo").gameObject;
            likeNum = transform.Find("MyInfo/Like/LikeNumLabel").GetComponent<UILabel>();
            var myInfoItem = transform.Find("MyInfo/TopArenaItem").AddComponent<HotfixCurrencyLoopBaseItem>();
            myInfoItem.InitWithHotfixName(typeof(RankSystemRankSubItemTaixuMine).Name);
            myItem = myInfoItem.panel as RankSystemRankSubItemTaixuMine;


            // detail panel
            detailPanel = transform.Find("TopRank/TaixuMineDetailPanel").GetComponent<UIPanel>();
            detailPanelMask = detailPanel.transform.Find("Mask").gameObject;
            getNumLabel = detailPanel.transform.Find("Container/getNum").GetComponent<UILabel>();
            escNumLabel = detailPanel.transform.Find("Container/escNum").GetComponent<UILabel>();
            saveNumLabel = detailPanel.transform.Find("Container/saveNum").GetComponent<UILabel>();
            awardNumLabel = detailPanel.transform.Find("Container/awardNum").GetComponent<UILabel>();
            detailPos = detailPanel.transform.Find("Container");

            // The mask covers the page while the panel is open, so clicking anywhere outside the
            // container closes it.
            UIEventListener.Get(detailPanelMask).onClick += OnClickDetailMask;

            UIUtil.UpdatePanelOrder(detailPanel, 4);

        }

        public override void Refresh(uint ranktype, uint serverid, RankInfoList<RankInfo> rankInfo)
        {
            // Closes any detail panel still open from the previous data before the new list is
            // shown.
            detailPanel.gameObject.SetActive(false);
            this.rankType = ranktype;
            this.curServerid = serverid;
            if (rankType == (uint)RankType.RankTypeGrowUpFund || rankType == (uint)RankType.RankTypeZhifuZhanli)
            {
                // For these two rank types, server id 0 or the player's own server shows the row,
                // and any other server hides it; when it is hidden, RefreshMyInfo returns
                // immediately.
                if (curServerid != 0 && curServerid != UserManager.serverId)
                {
                    // 总服排行不显示自己数据
                    myinfoRoot.SetActive(false);
                }
                else
                {
                    myinfoRoot.SetActive(true);
                }
            }
            else
            {
                myinfoRoot.SetActive(true);
            }
            
            SV1(rankInfo);
        }

        /// <summary>
        /// Must be called before Refresh to take effect, because RefreshMyInfo reads str1Temp
        /// during Refresh.
        /// </summary>
        public void SetExParm(string str1)
        {
            str1Temp = str1;
        }

        void SV1(RankInfoList<RankInfo> rankInfo)
        {
            if (rankInfo == null || rankInfo.list == null)
            {
                return;
            }

            // Example: with the 3 slots and 10 entries, entries 0 to 2 fill the slots and entries
            // 3 to 9 go to the scroll view; with 2 entries, the third slot gets a null entry and
            // the rest range is empty.
            var topCount = Math.Min(topList.Count, rankInfo.list.Count);
            var top = rankInfo.list.GetRange(0, topCount);
            RefreshTopList(top);

            var restRanks = rankInfo.list.GetRange(topCount, rankInfo.list.Count - topCount);
            RefreshSV(rankType, restRanks, sv1);

            // Runs after the scroll view is filled. It receives restRanks so that the player's
            // processed rank lines up with the scroll rows.
            RefreshMyInfo(rankInfo, restRanks);
        }

        private List<RankSystemRankSubTopRankItemTaixuMine> topList = new List<RankSystemRankSubTopRankItemTaixuMine>();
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
        /// Returns early when MyInfo is hidden. The player is searched first in the full list and
        /// then in looplist. A match in looplist replaces the earlier one, so a player in the
        /// scroll range is matched to their scroll entry.
        /// </summary>
        private void RefreshMyInfo(RankInfoList<RankInfo> rankInfo, List<RankInfo> looplist)
        {
            if (!myinfoRoot.activeSelf)
                return;
            RankInfo curnum = null;
            if (rankInfo.list.Exists(a=>a.userId == UserManager.roleId))
            {
                curnum = rankInfo.list.Find(a => a.userId == UserManager.roleId);
            }
            // The like count is refreshed on every call, whether or not the player has an entry.
            likeNum.text = RankSystemManager.GetLikeCount().ToString();

            for (var i = 0; i < looplist.Count; ++i)
            {
                if (looplist[i].userId == UserManager.roleId)
                {
                    curnum = looplist[i];
                    break;
                }
            }

            List<uint> realRankList = RankSystemHelper.RankSpecialProcessing(looplist);
            bool isRankNeedSpecialProcessing = RankSystemHelper.IsRankNeedSpecialProcessing(rankType);
            
            // rank comes from the player's entry when found, using the processed rank for scroll
            // list entries when needed. The fallback row sets it from the wrapper's rank.
            uint rank = 0;
            if (curnum != null)
            {
                rank = curnum.rank;
                // IndexOf returns -1 when the player's entry sits in the top slots, so the raw
                // rank is kept; a scroll entry uses its processed rank only when the rank type
                // needs it and the index is within realRankList.
                int myIndex = looplist.IndexOf(curnum);
                if (myIndex >= 0 && isRankNeedSpecialProcessing && myIndex < realRankList.Count)
                {
                    rank = realRankList[myIndex];
                }
            }
            if (curnum == null)
            {
                // Synthesised row for a player with no entry: profile data comes from UserManager,
                // str1 from SetExParm, and score and rank from the wrapper.
                curnum = new RankInfo();
                curnum.userId = UserManager.roleId;
                curnum.headBorder = UserManager.HeadBorderId;
                curnum.headPath = UserManager.headPath;
                curnum.headImgId = UserManager.HeadImgId;
                curnum.name = UserManager.nickname;
                curnum.str1 = str1Temp;
                curnum.score = rankInfo.score;
                curnum.rank = rankInfo.rank;
                curnum.type = (RankType)rankType;
                rank = curnum.rank;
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

        /// <summary>
        /// Places the container 127 units below the clicked slot. str1 must decode to an array of
        /// at least four numbers: element 0 fills getNum, 1 saveNum, 2 escNum, and 3 the award
        /// label formatted by TextUtil.ShowGetNum. A non-array or a shorter array shows 0 in all
        /// four labels.
        /// </summary>
        private void ShowRankTopRankDetail(RankInfo rankInfo, RankSystemRankSubTopRankItemTaixuMine itemPos)
        {
            detailPanel.gameObject.SetActive(true);
            detailPos.transform.localPosition = itemPos.transform.localPosition + new Vector3(0, -127, 0);
            ArrayList al = JsonUtil.jsonDecode(rankInfo.str1) as ArrayList;
            if(al != null && al.Count >= 4)
            {
                // Convert.ToInt64 turns each decoded element into a whole number whatever numeric
                // type the decoder produced; a non-numeric string element throws a
                // FormatException.
                getNumLabel.text = Convert.ToInt64(al[0]).ToString();
                escNumLabel.text = Convert.ToInt64(al[2]).ToString();
                saveNumLabel.text = Convert.ToInt64(al[1]).ToString();
                awardNumLabel.text = TextUtil.ShowGetNum(Convert.ToInt64(al[3])); 
            }
            else
            {
                getNumLabel.text = 0.ToString();
                escNumLabel.text =  0.ToString();
                saveNumLabel.text = 0.ToString();
                awardNumLabel.text = 0.ToString();
            }
        }

        private void OnClickTopItemDetail(RankSystemRankSubTopRankItemTaixuMine item)
        {
            // Passes the slot itself as well as its entry, so the panel can be positioned under
            // the slot that was clicked.
            ShowRankTopRankDetail(item.rankInfo,item);
        }

        private void OnClickDetailMask(GameObject go)
        {
            // Besides Refresh, this mask click is the only place that hides the detail panel.
            detailPanel.gameObject.SetActive(false);
        }


    }
}
