// Stand-in for the client's ThrowNewState enum: the members the hot-fix names, as the throne handlers' state numbers.
public enum ThrowNewState
{
    DrawResultAndBightResult = 4,
    Fighting = 3
}
