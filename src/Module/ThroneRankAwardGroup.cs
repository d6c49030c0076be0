/*
 * Fills a looping scroll view with throne rank reward rows. Awake adds the scroll view; the owner
 * then sets perfabItem and calls Awake2 to configure it. Init and InitDay choose a reward list by
 * comparing the current handler by reference with known manager instances. RefreshList wraps each
 * definition for the rows.
 */
using Dalnoro.App.ThroneNew;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using System.Collections.Generic;

namespace Dalnoro.Module{
    public class ThroneRankAwardGroup : IGameHotFixItemInterface
    {
        HotfixCurrencyLoopScrollView _sv;
        public UnityEngine.GameObject perfabItem;

        public override void Awake()
        {
            _sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
        }

        public void Awake2()
        {

            // The cell size is read from the authored Grid so the loop view spaces rows like the
            // layout; perfabItem must already be assigned here.
            UIGrid grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _sv.ConfigScrollView(perfabItem, ArrangeDirection.TOP_TO_BOTTOM, grid.cellWidth, grid.cellHeight, 0, 1);
        }

        public void Init(int pos)
        {
            List<ThreeThroneRankAwardDefintion> deflist;
            // The all-server and split-server managers use fixed tables from ThreeThroneDefined.
            // Any other handler asks the current six-throne handler for the list at pos.
            if(ThroneNewManager.curHandler == ThroneNewManager.AllServerManager)
            {
                deflist = ThreeThroneDefined.GetInstance().rankAwardList;
                RefreshList(deflist);
            }
            else if(ThroneNewManager.curHandler == ThroneNewManager.SplitServerManager)
            {
                deflist = ThreeThroneDefined.GetInstance().rankAwardAreaList;
                RefreshList(deflist);
            }
            else
            {
                RefreshList(ThroneNewManager.curSixThroneHandler.GetRankAward(pos));
            }
            
        }

        public void InitDay(int pos)
        {
            // Only the split-server manager and the six-throne handler are covered. For any other
            // handler the scroll view keeps its previous rows.
            if (ThroneNewManager.curHandler == ThroneNewManager.SplitServerManager)
            {
                var deflist = ThreeThroneDefined.GetInstance().rankDayAwardAreaList;
                RefreshList(deflist);
            }
            else if (ThroneNewManager.curHandler == ThroneNewManager.curSixThroneHandler)
            {
                // This branch relies on curSixThroneHandler being a SixThroneNewAreaHandler, whose
                // GetRankDayAward supplies the rows for pos.
                var curAreaHandler = (SixThroneNewAreaHandler)ThroneNewManager.curSixThroneHandler;
                RefreshList(curAreaHandler.GetRankDayAward(pos));
            }
        }

        private void RefreshList(List<ThreeThroneRankAwardDefintion> deflist)
        {
            // Each definition is stored under the "info" key, which ThroneScoreRankAwardItem.Init
            // reads back. An empty list yields an empty view.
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

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
