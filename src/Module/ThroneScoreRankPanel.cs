/*
 * Shows a score ranking list, pinning the player's own row on top when they appear in it. Init
 * reads a rank type, an optional title and an optional extra parameter from its argument; the
 * extra parameter routes lookups to HotfixRankManager instead of RankManager. Cached data is shown
 * at once; otherwise the empty hint appears and a request goes out, and the matching rank-list
 * callback later calls RefreshList. RefreshList switches between two scroll views and backgrounds
 * depending on whether the player is found.
 */
using System;
using Dalnoro.App.Rank;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Sproto;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    class ThroneScoreRankPanel : IGameHotFixPanelInterface
    {
        HotfixCurrencyLoopScrollView _sv;
        HotfixCurrencyLoopScrollView _sv2;
        ThroneScoreRankItem selfItem;
        GameObject perfabItem; //积分预制也
        GameObject empty; //暂无排行
        GameObject svBg;
        GameObject svBg2;
        UILabel titleLabel;

        /// <summary>
        /// rankType and _exParm are kept so the callbacks can tell whether a returned list belongs
        /// to this panel.
        /// </summary>
        uint rankType;
        int _exParm;

        public override void Awake()
        {
            perfabItem = transform.GetComponent<PrefabMount>().GetGameObject("ThroneScoreRankItem");
            UIGrid grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.ConfigScrollView(perfabItem, ArrangeDirection.TOP_TO_BOTTOM, grid.cellWidth, grid.cellHeight, 0, 1);
            // The second view is configured with the first Grid's cell size and the same row
            // prefab.
            _sv2= transform.Find("Scroll View2").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv2.ConfigScrollView(perfabItem, ArrangeDirection.TOP_TO_BOTTOM, grid.cellWidth, grid.cellHeight, 0, 1);
            titleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();
            empty = transform.Find("empty").gameObject; //暂无排行
            // The self row is hosted by a loop item component, so it runs the same
            // ThroneScoreRankItem code as the list rows.
            var hotfixCurrencyLoopBaseItem = transform.Find("SelfRankItem").AddComponent<HotfixCurrencyLoopBaseItem>();
            hotfixCurrencyLoopBaseItem.InitWithHotfixName(nameof(ThroneScoreRankItem));
            selfItem = hotfixCurrencyLoopBaseItem.panel as ThroneScoreRankItem;
            svBg =  transform.Find("Bg/SvBg").gameObject;
            svBg2 = transform.Find("Bg/SvBg2").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // -1 means no extra parameter, which routes to RankManager.
            _exParm = -1;

            //判断文本类型
            string txt = LangDefined.GetText("积分排名");
            // A null argument uses the current handler's rank type, and a uint is the rank type
            // itself. An object[] holds [0] the rank type as uint, [1] a title string and [2] an
            // extra int; for example {(uint)t, "Title", 2} shows Title and reads HotfixRankManager
            // for (t, 2). Entries of another type are ignored, so rankType can keep its value from
            // an earlier Init.
            if (obj == null)
            {
                rankType = ThroneNewManager.curHandler.RankType;
            }
            else
            {
                if(obj is uint)
                {
                    rankType = Convert.ToUInt32(obj); 
                }
                if (obj is object[] objlist)
                {
                    if (objlist[0] is uint)
                    {
                        rankType = Convert.ToUInt32(objlist[0]);
                    }
                    if (objlist.Length >= 2 && objlist[1] is string)
                    {
                        txt = objlist[1] as string;
                    }

                    if (objlist.Length >= 3 && objlist[2] is int)
                    {
                        _exParm = Convert.ToInt32(objlist[2]); 
                    }
                }
            }


            titleLabel.text = txt;
            // Both branches show the empty hint while a request is pending; RefreshList sets it
            // again once data arrives.
            if (_exParm >= 0)
            {
                if (HotfixRankManager.HasRankListData((RankType)rankType, _exParm))
                {
                    RefreshList(rankType, _exParm);
                }
                else
                {
                    empty.gameObject.SetActive(true);
                    HotfixRankManager.RequestRankList((RankType)rankType,_exParm);
                }
            }
            else
            {
                if (RankManager.HasRankListData((RankType)rankType))
                {
                    RefreshList(rankType, -1);
                }
                else
                {
                    empty.gameObject.SetActive(true);
                    RankManager.RequestRankList((RankType)rankType);
                }
            }
        }

        /// <summary>
        /// Scans the list for the first entry whose userId equals the player's roleId. With a
        /// match, rows go into _sv2 under the second background and the self row is filled; without
        /// one, rows go into _sv and the self row is hidden. The unused view is deactivated here,
        /// and the chosen one is activated once its rows are built.
        /// </summary>
        private void RefreshList(uint rankType,int parm1)
        {
            HotfixCurrencyLoopScrollView curSv;
            RankInfoList<RankInfo> infoList;
            if (parm1 >= 0)
            {
                infoList = HotfixRankManager.GetList((RankType)rankType, parm1).info;
            }
            else
            {
                infoList = RankManager.GetRankList<RankInfo>((RankType)rankType);
            }
            RankInfo selfInfo = null;
            for (int i = 0; i < infoList.list.Count; i++)
            {
                if (infoList.list[i].userId == UserManager.roleId)
                {
                    selfInfo = infoList.list[i];
                    break;
                }
            }
           
            if (selfInfo != null)
            {
                curSv = _sv2;
                svBg.SetActive(false);
                svBg2.SetActive(true);
                _sv.gameObject.SetActive(false);
                selfItem.gameObject.SetActive(true);
                HotfixCurrencyLoopBaseInfo selfHotfixCurrencyLoopBaseInfo = new HotfixCurrencyLoopBaseInfo();
                selfHotfixCurrencyLoopBaseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                selfHotfixCurrencyLoopBaseInfo.hotfixExtendedDict["info"] = selfInfo;
                selfItem.Init(selfHotfixCurrencyLoopBaseInfo);
                selfItem.RefreshUI();
            }
            else
            {
                curSv = _sv;
                svBg.SetActive(true);
                svBg2.SetActive(false);
                _sv2.gameObject.SetActive(false);
                selfItem.gameObject.SetActive(false);
            }
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            if (infoList != null && infoList.list != null)
            {
                for (int i = 0; i < infoList.list.Count; i++)
                {

                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["info"] = infoList.list[i];
                    infos.Add(info);

                }
                curSv.gameObject.SetActive(true);
                curSv.Init(infos);
            }
            // The hint follows the row count, so a list with zero entries keeps it visible.
            empty.gameObject.SetActive(infos.Count == 0);
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void OnEnable()
        {
            // Subscribed only while enabled, so a reply that arrives while the panel is disabled
            // is not shown; the next Init checks the cached data again instead.
            RankManager.OnRankListBack += OnRankListBack;
            HotfixRankManager.OnRankListBack += OnRankListBack2;
        }

        public override void OnDisable()
        {
            RankManager.OnRankListBack -= OnRankListBack;
            HotfixRankManager.OnRankListBack -= OnRankListBack2;
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }
        private void OnRankListBack(RankType rankType)
        {
            // RankManager replies are matched on rank type alone and refresh the list from
            // RankManager.
            if ((uint)rankType == this.rankType)
            {
                RefreshList((uint)rankType, -1);
            }
        }
        
        private void OnRankListBack2(HotfixRankList obj)
        {
            // Hotfix replies must match both the rank type and the extra parameter, so lists for
            // other pages of the same type are ignored.
            if((uint)obj.info.Type == this.rankType)
            {
                if(obj.exParm == _exParm)
                {
                    RefreshList(rankType, _exParm);
                }
            }
        }
    }
}
