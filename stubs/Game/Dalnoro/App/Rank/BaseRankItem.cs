// Stand-in for the client's UI component BaseRankItem: a rank row; it keeps the entry it shows.
using UnityEngine;

namespace Dalnoro.App.Rank
{
    public class BaseRankItem : MonoBehaviour
    {
        public RankInfo Info;

        public void Init(RankInfo info)
        {
            Info = info;
        }
    }
}
