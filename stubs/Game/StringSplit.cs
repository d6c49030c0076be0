// Stand-in for the client's separator constants: kept to what the hot-fix uses.
public static class StringSplit
{
    public const char COMMA = ',';
}
