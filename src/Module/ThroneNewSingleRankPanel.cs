/*
 * Panel showing one throne ranking in a looping scroll view, with a title label and an empty-state
 * object. Init takes the rank type, title and an extra parameter from an optional object array. It
 * then either draws cached data from HotfixRankManager or shows the empty state and requests the
 * list. OnEnable subscribes to the list-arrived events of both rank managers, and OnDisable
 * removes them. Each handler redraws only when the arriving list matches the stored rank type, and
 * for the hotfix manager also the extra parameter.
 */
using UnityEngine;
using Dalnoro.App.ThreeThrone;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.App.Rank;
using Qingame.Sproto;
using System.Collections.Generic;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.ThroneNew;
using Dalnoro;
using Dalnoro.Hotfix;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Activity;

namespace Dalnoro.Module
{
    public class ThroneNewSingleRankPanel : IGameHotFixPanelInterface
    {
        HotfixCurrencyLoopScrollView _sv;
        GameObject perfabItem;
        GameObject empty;
        UILabel titleLabel;
        uint rankType;
        /// <summary>
        /// _exParm keeps its value from a previous Init when a new argument has no int in slot 2.
        /// Its field default of 0 leads to the cached lookup in HotfixRankManager.
        /// </summary>
        int _exParm;

        public override void Awake()
        {
            perfabItem = transform.GetComponent<PrefabMount>().GetGameObject("ThroneSingleRankItem");
            var grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.ConfigScrollView(perfabItem, ArrangeDirection.TOP_TO_BOTTOM, grid.cellWidth, grid.cellHeight);
            titleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();
            empty = transform.Find("empty").gameObject;
        }



        public override void Init(object obj = null, bool isResume = false)
        {
            string title = LangDefined.GetText("王座排名");
            rankType = (uint)ThroneNewManager.curHandler.matchRankType;
            // The expected argument is { uint rankType, string title, int exParm }. Each slot is
            // type-checked on its own, so { 5u } changes only the rank type and keeps the
            // localized default title.
            if (obj is object[])
            {
                object[] objArray = obj as object[];
                if (objArray.Length > 0 && objArray[0] is uint)
                {
                    rankType = System.Convert.ToUInt32(objArray[0]);
                }
                if (objArray.Length > 1 && objArray[1] is string)
                {
                    title = objArray[1] as string;
                }
                if (objArray.Length > 2 && objArray[2] is int)
                {
                    _exParm = System.Convert.ToInt32(objArray[2]);
                }
            }

            titleLabel.text = title;
            // A negative _exParm skips both the cache check and the request. The list is then
            // filled only if a later RankManager event matches the rank type.
            if (_exParm >= 0)
            {
                if (HotfixRankManager.HasRankListData(
                    (RankType)rankType, _exParm))
                {
                    RefreshList(rankType, _exParm);
                }
                else
                {
                    // 获取排行榜信息
                    empty.gameObject.SetActive(true);
                    // The empty state stays visible until OnRankListBack2 receives a list with the
                    // same type and parameter and RefreshList redraws.
                    HotfixRankManager.RequestRankList(
                        (RankType)rankType, _exParm, true);
                }
            }
        }

        void RefreshList(uint rankType, int po)
        {
            RankInfoList<RankInfo> rankInfos;
            // po selects the source. Zero or more reads the hotfix manager's list for that
            // parameter; a negative value reads the RankManager list for the type alone.
            if (po >= 0)
                rankInfos = HotfixRankManager.GetList((RankType)rankType, po).info;
            else
                rankInfos = RankManager.GetRankList<RankInfo>((RankType)rankType);

            var loop = _sv;
            List<HotfixCurrencyLoopBaseInfo> headQualityDatas = new List<HotfixCurrencyLoopBaseInfo>();
            if (rankInfos != null && rankInfos.list != null)
            {
                for (int i = 0; i < rankInfos.list.Count; i++)
                {
                    var info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["info"] = rankInfos.list[i];
                    // Each row also carries _exParm as "pos", which ThroneSingleRankItem passes on
                    // as the position when opening a formation view.
                    info.hotfixExtendedDict["pos"] = _exParm;
                    // Robot entries are overwritten in place with the name, head, border and level
                    // from the handler's robot definition for this position. They also get the
                    // project's title id and an honor id of 0.
                    if (ProjectSetting.IsRobot(rankInfos.list[i].userId))
                    {
                        ThroneRobotDefintion def = ThroneNewManager.curHandler.GetRobotInfo((uint)_exParm, rankInfos.list[i].userId);
                        if (def != null)
                        {
                            rankInfos.list[i].name = def.name;
                            rankInfos.list[i].headImgId = def.headImg;
                            rankInfos.list[i].headBorder = def.headBorder;
                            rankInfos.list[i].level = def.level;
                            rankInfos.list[i].titleId = ProjectDefined.GetInstance().titleId;
                            rankInfos.list[i].honorId = 0;
                        }
                    }
                    headQualityDatas.Add(info);
                }

                loop.gameObject.SetActive(true);
                loop.Init(headQualityDatas);
            }

            // When the fetched list or its inner list is null, the scroll view is left untouched
            // and only the empty state is shown.
            empty.gameObject.SetActive(headQualityDatas.Count == 0);
        }

        public override void OnClose(GameObject button = null)
        {

        }
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            RankManager.OnRankListBack -= OnRankListBack;
            HotfixRankManager.OnRankListBack -= OnRankListBack2;
        }

        public override void OnEnable()
        {
            RankManager.OnRankListBack += OnRankListBack;
            HotfixRankManager.OnRankListBack += OnRankListBack2;
        }

        public override void Start()
        {
        }

        private void OnRankListBack(RankType rankType)
        {
            if ((uint)rankType == this.rankType)
            {
                RefreshList((uint)rankType, -1);
            }
        }

        private void OnRankListBack2(HotfixRankList obj)
        {
            if((uint)obj.info.Type == this.rankType && obj.exParm == _exParm)
            {
                RefreshList(rankType, _exParm);
            }
        }
    }
}
