// Stand-in for the client's novice reward order: takeable first, taken last.
using Dalnoro.App.Activity;

public static class NoviceInfoSort
{
    private static int Rank(NoviceInfo info)
    {
        return info.CanGetAward ? 0 : info.hasGetAward ? 2 : 1;
    }

    public static int OnCustomerSort(NoviceInfo a, NoviceInfo b)
    {
        return Rank(a).CompareTo(Rank(b));
    }
}
