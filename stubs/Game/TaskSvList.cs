// Stand-in for the client's task list order: takeable first, taken last, then by id.
using Dalnoro.App.Quest;

public static class TaskSvList
{
    private static int Rank(QuestInfo info)
    {
        return info.CanGetAward ? 0 : info.hasGetAward ? 2 : 1;
    }

    public static int OnCustomerSort(QuestInfo a, QuestInfo b)
    {
        int byState = Rank(a).CompareTo(Rank(b));
        return byState != 0 ? byState : a.Id.CompareTo(b.Id);
    }
}
