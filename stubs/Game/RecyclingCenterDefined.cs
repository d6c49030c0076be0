// Stand-in for the client's recycling definitions: which hero ranks may be decomposed.
using System.Collections.Generic;

public class RecyclingCenterDefined
{
    private static RecyclingCenterDefined _instance;

    public readonly HashSet<int> decomposableRanks = new HashSet<int>();

    public static RecyclingCenterDefined GetInstance()
    {
        return _instance ?? (_instance = new RecyclingCenterDefined());
    }

    public bool RankIsDecomposable(int rank)
    {
        return decomposableRanks.Contains(rank);
    }
}
