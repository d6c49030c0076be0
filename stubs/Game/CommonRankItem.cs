// Stand-in for the client's CommonRankItem: a rank row whose rank group shows a RankInfo's rank.
using Dalnoro.App.Rank;
using Dalnoro.Mount;
using UnityEngine;

public class CommonRankItem : MonoBehaviour
{
    private RankGroup _rankGroup;

    public virtual void Awake()
    {
        _rankGroup = transform.Find("RankGroup").GetComponent<RankGroup>();
    }

    public void ShowRank(RankInfo info)
    {
        if (info != null && _rankGroup != null)
        {
            _rankGroup.Init(info.rank);
        }
    }
}
