// Stand-in for the client's ThrowNewState enum: the members the hot-fix names.
public enum ThrowNewState
{
    DrawResultAndBightResult,
    Fighting
}
