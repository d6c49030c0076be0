// Stand-in for the client's enum IncreaseWay: how a gain was made, as the hot-fix names it.
namespace Dalnoro.Enums
{
    public enum IncreaseWay
    {
        // The client's number isn't known (src shows none); 3 keeps it apart from the other title
        // types src passes to ShowItemList (0, 1, 2).
        QuickButler = 3,
    }
}
