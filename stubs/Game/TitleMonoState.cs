// Stand-in for the client's TitleMonoState enum: the members the hot-fix names.
public enum TitleMonoState
{
    Suit
}
