// Stand-in for the client's PropertyChangeType: holds the fields the hot-fix reads.

namespace Dalnoro.App.Property
{
    public class PropertyChangeType
    {
        // The client's number isn't known (src shows none); 4 keeps it apart from the other title
        // types src passes to ShowItemList (0 to 3).
        public const byte get = 4;
    }
}
