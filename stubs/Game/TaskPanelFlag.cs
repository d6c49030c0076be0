// Stand-in for the client's TaskPanelFlag constants: the ones the hot-fix names.
public static class TaskPanelFlag
{
    public const int Daily = 0;
    public const int Welk = 1;
    public const int Achieve = 2;
}
