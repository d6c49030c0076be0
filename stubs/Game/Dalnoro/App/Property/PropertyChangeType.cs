// Stand-in for the client's PropertyChangeType: holds the fields the hot-fix reads.

namespace Dalnoro.App.Property
{
    public class PropertyChangeType
    {
        public static object get;
    }
}
