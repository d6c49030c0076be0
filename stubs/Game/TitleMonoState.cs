// Stand-in for the client's TitleMonoState: named states of a title effect, passed where an int is taken.
public static class TitleMonoState
{
    public const int Suit = 0;
}
