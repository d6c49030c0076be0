using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.ThroneNew;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// The score rate bands of one throne inside ThroneNewMatchPanel, as
    /// ThroneNewSingleRankDetailPanel lists them: one ThroneSingleRankDetailItem per
    /// ThroneScoreSpeedDefintion, under "info".
    /// </summary>
    public class ThroneNewSingleRankDetailGroup : IGameHotFixItemInterface
    {
        public GameObject perfabItem;

        private HotfixCurrencyLoopScrollView _sv;

        public override void Awake()
        {
            _sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
        }

        /// <summary>
        /// Runs after perfabItem is set; the cell size comes from the grid in the prefab.
        /// </summary>
        public void InitSv()
        {
            UIGrid grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _sv.ConfigScrollView(perfabItem, ArrangeDirection.TOP_TO_BOTTOM, grid.cellWidth, grid.cellHeight);
        }

        public void Init(int pos)
        {
            List<ThroneScoreSpeedDefintion> deflist = ThroneNewManager.curHandler.GetScoreSpeedDefine((uint)pos);
            List<HotfixCurrencyLoopBaseInfo> datas = new List<HotfixCurrencyLoopBaseInfo>();
            if (deflist != null)
            {
                for (int i = 0; i < deflist.Count; i++)
                {
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["info"] = deflist[i];
                    datas.Add(info);
                }
            }
            _sv.Init(datas);
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
