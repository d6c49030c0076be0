// Stand-in for the client's PropertySource: where a gain came from, as the hot-fix names it.
namespace Dalnoro.App.Property
{
    public class PropertySource
    {
        public enum ReceiveAwardType
        {
            // The client's number isn't known (src shows none); 2 keeps it apart from the other
            // title types src passes to ShowItemList (0, 1).
            SelfOpen = 2,
        }
    }
}
