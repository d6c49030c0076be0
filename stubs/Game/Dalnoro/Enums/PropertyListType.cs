// Stand-in for the client's PropertyListType: named constants.

namespace Dalnoro.Enums
{
    public static class PropertyListType
    {
        public const int ITEM = 1;
    }
}
