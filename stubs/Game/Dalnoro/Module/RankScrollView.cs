// Stand-in for the client's RankScrollView: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class RankScrollView : LoopScrollView<BaseRankItem, RankInfo>
    {
    }
}
