/*
 * A stand-alone panel listing throne rank rewards in a looping scroll view. The caller passes the
 * reward definitions as the Init argument, and each becomes one ThroneScoreRankAwardItem row.
 */
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Sproto;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module{
    public class ThroneRankAwardPanel : IGameHotFixPanelInterface
    {
        HotfixCurrencyLoopScrollView _sv;
        GameObject perfabItem;

        public override void Awake()
        {
            // The row prefab comes from the PrefabMount by name and the cell size from the
            // authored Grid; both are needed by ConfigScrollView.
            perfabItem = transform.GetComponent<PrefabMount>().GetGameObject("ThroneScoreRankAwardItem");
            UIGrid grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.ConfigScrollView(perfabItem, ArrangeDirection.TOP_TO_BOTTOM, grid.cellWidth, grid.cellHeight, 0, 1);
        }

        private void RefreshList(List<ThreeThroneRankAwardDefintion> deflist)
        {
            // Wraps each definition under "info", the key the reward row reads.
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < deflist.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = deflist[i];
                infos.Add(info);
            }
            _sv.Init(infos);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // obj is expected to be a List<ThreeThroneRankAwardDefintion>; the as cast yields null
            // for any other type.
            var deflist = obj as List<ThreeThroneRankAwardDefintion>;
            RefreshList(deflist);
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }
    }
}
