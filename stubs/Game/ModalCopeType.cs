// Stand-in for the client's popup priorities: kept to what the hot-fix uses.
public static class ModalCopeType
{
    public enum Priority
    {
        Now = 10000
    }
}
