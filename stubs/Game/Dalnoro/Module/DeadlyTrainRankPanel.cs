// Stand-in for the client's DeadlyTrainRankPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: RefreshRank (src's patch replaces it whole); RefreshOwnRank (drawing).
using System.Collections.Generic;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DeadlyTrainRankPanel : BasePanel
    {
        private List<Dalnoro.Module.DeadlyTrainRankItem> _itemList;
        private UIGrid _rankGrid;
        private UIScrollView _rankScrollView;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void RefreshOwnRank(RankInfoList<RankInfo> rankInfoList)
        {
        }

        public void RefreshRank(RankType type)
        {
        }

        public GameObject DeadlyTrainRankItem;
    }
}
