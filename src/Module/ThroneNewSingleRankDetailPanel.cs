/*
 * Panel that lists score-speed definitions as rank-range rows in a looping scroll view. Awake
 * takes the row prefab from the PrefabMount, reuses the grid's cell size for the loop view and
 * sets it to run top to bottom. Init expects a List<ThroneScoreSpeedDefintion> and hands it to
 * RefreshList. RefreshList wraps each definition in a loop info under the "info" key, the key
 * ThroneSingleRankDetailItem reads.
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
    public class ThroneNewSingleRankDetailPanel : IGameHotFixPanelInterface
    {
        HotfixCurrencyLoopScrollView _sv;

        GameObject perfabItem;

        public override void Awake()
        {
            perfabItem = transform.GetComponent<PrefabMount>().GetGameObject("ThroneSingleRankDetailItem");
            var grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.ConfigScrollView(perfabItem, ArrangeDirection.TOP_TO_BOTTOM, grid.cellWidth, grid.cellHeight);
        }

        void RefreshList(List<ThroneScoreSpeedDefintion> deflist)
        {
            // Rows keep the order of the given list, and an empty list gives an empty scroll view.
            List<HotfixCurrencyLoopBaseInfo> headQualityDatas = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < deflist.Count; i++)
            {
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = deflist[i];
                headQualityDatas.Add(info);
            }
            _sv.Init(headQualityDatas);
        }


        public override void Init(object obj = null, bool isResume = false)
        {
            // The as cast yields null for any other argument type, and RefreshList then reads
            // Count from it, so callers must pass the list itself.
            List<ThroneScoreSpeedDefintion> deflist = obj as List<ThroneScoreSpeedDefintion>;
            RefreshList(deflist);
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

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }



    }
}
