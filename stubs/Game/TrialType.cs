// Stand-in for the client's TrialType constants: the ones the hot-fix names.
public static class TrialType
{
    public const int KuanDai = 0;
}
