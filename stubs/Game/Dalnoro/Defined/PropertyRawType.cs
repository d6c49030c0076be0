// Stand-in for the client's PropertyRawType: holds the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class PropertyRawType
    {
        public static int item;
    }
}
