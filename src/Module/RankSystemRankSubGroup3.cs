/*
 * Builds a ranking panel that splits a server rank list into fixed top-rank slots and a recycling
 * vertical scroll list, with no row for the current player. Refresh looks up the server-group
 * definition for the requested server and decides whether rankings may be shown yet, and SV3 then
 * fills the slots and list or clears both. Awake must run first, because it attaches the scroll
 * view and builds the slot list that every refresh walks. Row ranks follow the same rules as the
 * other groups: a cap of 9 for REVENGE_TRIAL, RankSystemHelper values for specially processed
 * types, and raw ranks otherwise.
 */
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Rank;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.TimeDate;

namespace Dalnoro.Module
{
    class RankSystemRankSubGroup3 : RankSystemRankSubGroupBase
    {
        public GameObject prefab;
        GameObject topRank;
        System.Collections.Generic.List<RankSystemRankSubTopRankItem> topList = new System.Collections.Generic.List<RankSystemRankSubTopRankItem>();
        HotfixCurrencyLoopScrollView sv1;
        GameObject noRankLabel;
        uint rankType;
        uint curServerid;
        /// <summary>
        /// This flag is set by each Refresh and read by SV3 to decide whether any entries reach the
        /// widgets.
        /// </summary>
        bool show;
        public override void Awake(Transform target)
        {
            transform = target;
            gameObject = target.gameObject;

            //ScrollView1
            sv1 = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            UIGrid grid = sv1.transform.Find("Grid").GetComponent<UIGrid>();
            sv1.GetComponent<UIPanel>().addOrder = 2;
            sv1.ConfigScrollView(prefab, ArrangeDirection.VERTICAL, grid.cellWidth, grid.cellHeight, 0, 1);

            topRank = transform.Find("TopRank").gameObject;

            Transform tg = topRank.transform;
            // Each TopRank child becomes one slot. InitAwake runs before panel is cast, and slot
            // order follows child order.
            for (int i =0;i< tg.childCount;i++)
            {
                HotfixItem bitem = tg.GetChild(i).AddComponent<HotfixItem>();
                bitem.hotfixName = typeof(RankSystemRankSubTopRankItem).Name;
                bitem.InitAwake();
                RankSystemRankSubTopRankItem item = (RankSystemRankSubTopRankItem)bitem.panel;
                topList.Add(item);
            }

            noRankLabel = transform.Find("NoRankLabel").gameObject;
        }

        public override void Refresh(uint ranktype,uint serverid, RankInfoList<RankInfo> rankInfo)
        {
            rankType = ranktype;
            curServerid = serverid;
            TopArenaServerGroupDefinition def = TopArenaDefined.GetInstance().GetServerGroupDefByServer(curServerid);
            // With no group definition the ranking is always shown. Otherwise it is shown only
            // once timeLimit is earlier than the server's local time. For example, a timeLimit
            // still in the future sets show to false.
            show = true;
            if(def != null)
            {
                show = def.timeLimit < TimeManager.GetServerLocalDateTime();
            }
            SV3(rankInfo);
        }

        void SV3(RankInfoList<RankInfo> rankInfo)
        {
            List<RankInfo> top=null;
            List<RankInfo> loop=null;
            // If the data is null or show is false, both parts stay null, which clears every slot
            // and empties the list instead of keeping old contents.
            if (rankInfo != null && rankInfo.list != null && show)
            {
                // Example: 3 slots and 5 entries give top = entries 0–2 and loop = entries 3–4.
                int count =System.Math.Min(topList.Count,rankInfo.list.Count);
                top = rankInfo.list.GetRange(0,count);
                loop = rankInfo.list.GetRange(count, rankInfo.list.Count - count);
            }
            RefreshTopList(top);

            RefreshSV(rankType, loop, sv1);
        }

        void RefreshTopList(List<RankInfo> top)
        {
            // A null top is treated as zero entries, so every slot is reset with a null entry and
            // server 0.
            int count = top == null ? 0 : top.Count;
            for (int i = 0; i < topList.Count; i++)
            {
                if (i<count)
                {
                    topList[i].Init(top[i],curServerid);
                }
                else
                {
                    topList[i].Init(null,0);
                }
            }
        }

        void RefreshSV(uint rankType,List<RankInfo> list,HotfixCurrencyLoopScrollView sv)
        {
            // A null or empty list calls Init(null) on the scroll view.
            if (list != null&&list.Count!=0)
            {
                List<HotfixCurrencyLoopBaseInfo> listdata = new List<HotfixCurrencyLoopBaseInfo>();
                // normalRank is indexed like list and is used only when the type needs special
                // processing.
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
                        // Example: rank 5 stays 5, and rank 12 becomes 9.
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
    }
}
