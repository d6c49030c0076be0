// Stand-in for the client's TypeSortingOrder constants: the ones the hot-fix names.
public static class TypeSortingOrder
{
    public const int ORDER_1 = 0;
}
